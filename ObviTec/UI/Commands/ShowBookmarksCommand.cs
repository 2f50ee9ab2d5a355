/*
 * Requests the bookmarks page through a NavigateToPageMessage. The navigation service resolves the
 * "BookmarksPage" name within the views namespace, and the model decides whether the page shows a
 * back button.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Data.Models.ServerList;
    using ObviTec.Data.Services;
    using ObviTec.UI.Messages;

    using Xamarin.Forms;

    public class ShowBookmarksCommand : CommandBase
    {
        public ShowBookmarksCommand(IMessagingService messagingService)
        {
            this.Command = new Command<ShowServerListModel>(
                (model) =>
                    {
                        messagingService.Send(new NavigateToPageMessage
                                                  {
                                                      Target = "BookmarksPage",
                                                      ShowBackButton = model.ShowBackButton
                                                  });
                    });
        }
    }
}
