using ObviTec.BridgeLoader;
using ObviTec.Data.Messages;
using ObviTec.Data.Services;
using ObviTec.UI.Commands;
using Xamarin.Forms;

namespace ObviTec.UI.Views
{
    /// <summary>
    /// Web view for the server's page; the platform's web view client asks it about each link.
    /// </summary>
    public class CalvefenWebView : WebView
    {
        /// <summary>
        /// Returns false for a bridge link, which goes to the bridge instead of being loaded.
        /// </summary>
        public bool HandleWebRequest(string url)
        {
            if (!ShouldHandleRequest(url))
            {
                return true;
            }

            Resolver.Resolve<IMessagingService>().Send(new WebToNativeBridgeRequest { Url = url });
            return false;
        }

        public bool ShouldHandleRequest(string url)
        {
            return Resolver.Resolve<IBridgeFactory>().ShouldHandleRequest(url);
        }

        /// <summary>
        /// A page that fails to load stops the navigation with its address and the error.
        /// </summary>
        public void OnLoadError(string url, string description)
        {
            Resolver.Resolve<WebViewStopNavigationCommand>().Command.Execute(string.Format("{0}\n{1}", url, description));
        }
    }
}
