namespace ObviTec.UI.Commands
{
    /// <summary>
    /// Set of actions that can be taken from the initial action sheet.
    /// </summary>
    public enum BookmarkActions
    {
        /// <summary>
        /// Connect, Edit and Delete act on the selected bookmark.
        /// </summary>
        Cancel, Connect, Edit, Delete
    }
}
