/*
 * Reports the host as reachable whenever Android's connectivity service has an active, connected
 * network, and passes the messaging service and bridge factory on to ConnectionManagerBase.
 */
using Android.App;
using Android.Content;
using Android.Net;
using ObviTec.BridgeLoader;
using ObviTec.Data.Services;
using ObviTec.Services;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// Connection manager whose host is reachable while the device has a connected network.
    /// </summary>
    public class AndroidConnectionManager : ConnectionManagerBase
    {
        public AndroidConnectionManager(IMessagingService messagingService, IBridgeFactory bridgeFactory)
            : base(messagingService, bridgeFactory)
        {
        }

        public override bool IsHostReachable
        {
            get
            {
                // The service is fetched on every read, so the answer reflects the network at that
                // moment rather than when the manager was built.
                var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                // ActiveNetworkInfo is null with no active network, so the null check has to come
                // before IsConnected; the host itself is never contacted.
                var activeNetwork = connectivityManager.ActiveNetworkInfo;
                return activeNetwork != null && activeNetwork.IsConnected;
            }
        }
    }
}
