namespace ObviTec.UI.ViewModels
{
    using System.Windows.Input;

    /// <summary>
    /// Add page view model: the new bookmark is saved with the create command.
    /// </summary>
    public class AddBookmarkPageViewModel : UpdateBookmarkPageViewModelBase
    {
        #region Constructor

        public AddBookmarkPageViewModel(ICommand createBookmarkCommand)
        {
            UpdateBookmark = createBookmarkCommand;
        }

        #endregion
    }
}
