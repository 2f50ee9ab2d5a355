/*
 * Builds a command that takes a bookmark and falls back to the stored default when it is given
 * null. If neither gives a bookmark, it sends a ConnectToServerMessage with a null bookmark and
 * stops. Otherwise it stamps LastAccessed with the local time, saves the bookmark in place by
 * passing the same object as both the old and new value, and hands it to the connection manager.
 */
namespace ObviTec.UI.Commands
{
    using System;

    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public class ConnectToServerCommand : CommandBase
    {
        public ConnectToServerCommand(
            IAppSettings appSettings,
            IMessagingService messagingService,
            IConnectionManager connectionManager)
        {
            Command = new Command<BookmarkModel>(bookmark =>
                {
                    if (bookmark == null)
                    {
                        bookmark = appSettings.GetDefaultBookmark();
                    }

                    if (bookmark == null)
                    {
                        messagingService.Send(new ConnectToServerMessage { Bookmark = null });
                        return;
                    }

                    bookmark.LastAccessed = DateTime.Now;
                    appSettings.UpdateBookmark(bookmark, bookmark);

                    connectionManager.ConnectToServer(bookmark);
                });
        }
    }
}
