/*
 * Declares the current bookmark, host reachability, server URL validation, and connecting to a
 * given bookmark's server.
 */
using ObviTec.UI.Models;
namespace ObviTec.Services
{
    public interface IConnectionManager
    {
        BookmarkModel Current { get; }

        bool IsHostReachable { get; }

        bool IsServerUrlValid(string url);

        void ConnectToServer(BookmarkModel bookmark);
    }
}
