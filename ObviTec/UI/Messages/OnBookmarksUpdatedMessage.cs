namespace ObviTec.UI.Messages
{
    /// <summary>
    /// Sent after a bookmark is created, edited or deleted so lists can reload.
    /// </summary>
    public class OnBookmarksUpdatedMessage
    {
    }
}
