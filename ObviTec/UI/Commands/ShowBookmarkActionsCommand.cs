/*
 * Shows an action sheet titled with the bookmark's name, offering Connect, Edit and Delete plus
 * Cancel, and broadcasts OnBookmarkActionMessage with the bookmark and the chosen action.
 */
namespace ObviTec.UI.Commands
{
    using System;
    using System.Collections.Generic;

    using ObviTec.Data.Models.ServerList;
    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public class ShowBookmarkActionsCommand : CommandBase
    {
        public ShowBookmarkActionsCommand(INavigationService navigationService, IMessagingService messagingService)
        {
            this.Command = new Command<BookmarkModel>(
                async (bookmark) =>
                    {
                        // Cancel is given as the cancel entry, so dismissing the sheet also yields
                        // BookmarkActions.Cancel. A message is therefore sent on every outcome,
                        // and listeners must handle Cancel.
                        var result = await navigationService.DisplayActionSheet(
                                         bookmark.Name,
                                         new KeyValuePair<string, BookmarkActions>("Cancel", BookmarkActions.Cancel),
                                         null,
                                         new KeyValuePair<string, BookmarkActions>("Connect", BookmarkActions.Connect),
                                         new KeyValuePair<string, BookmarkActions>("Edit", BookmarkActions.Edit),
                                         new KeyValuePair<string, BookmarkActions>("Delete", BookmarkActions.Delete));
                        messagingService.Send(new OnBookmarkActionMessage { Bookmark = bookmark, BookmarkAction = result });
                    });
        }
    }
}
