/*
 * Handler that claims URLs and supplies WebView resource responses for them.
 */
using Android.Webkit;

namespace ObviTec.Droid.Core.Services
{
    public interface IWebRequestHandler
    {
        bool ShouldHandleRequest(string url);

        WebResourceResponse GetResponse(string url);
    }
}
