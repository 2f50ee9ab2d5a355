/*
 * Connects the Android WebView's callbacks to the CalvefenWebView element. Link navigation is
 * offered to the element first. Resource requests go to the registered handlers and then to the
 * element's offline check. Load errors go back to the element with a message. A history clear
 * requested through ClearHistory waits until the next page finishes loading.
 */
using Android.Graphics;
using Android.Net;
using Android.Util;
using Android.Webkit;
using ObviTec.Data.Services;
using ObviTec.Droid.Core.Services;
using ObviTec.UI.Views;

namespace ObviTec.Droid.Core.Controls
{
    public class CalvefenWebViewClient : WebViewClient
    {
        private readonly CalvefenWebView _view;
        /// <summary>
        /// One-shot flag: ClearHistory sets it, and the next OnPageFinished clears the WebView
        /// history and resets it.
        /// </summary>
        private bool _clearHistoryOnPageFinished;

        public CalvefenWebViewClient(CalvefenWebView view)
        {
            _view = view;
        }
        
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
        {
            // The result is inverted. When HandleWebRequest returns true, this returns false and
            // the WebView loads the URL itself. When it returns false, the navigation is
            // cancelled.
            var shouldOverride = !_view.HandleWebRequest(url);
            Log.Info("CalvefenWebViewClient", "ShouldOverrideUrlLoading: [{0}] {1}", url, shouldOverride);
            return shouldOverride;
        }

        public void ClearHistory()
        {
            _clearHistoryOnPageFinished = true;
        }

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            if (_clearHistoryOnPageFinished)
            {
                view.ClearHistory();
                _clearHistoryOnPageFinished = false;
            }
            
            base.OnPageFinished(view, url);
        }

        public override WebResourceResponse ShouldInterceptRequest(Android.Webkit.WebView view, string url)
        {
            Log.Info("CalvefenWebViewClient", "Web resource request: {0}", url);
            // Resolved on every request. Handlers are tried in registry order, and the first one
            // whose ShouldHandleRequest matches supplies the response. A null response from it
            // lets the WebView load the URL normally.
            var handlerRegistry = Resolver.Resolve<IWebRequestHandlerRegistry>();
            foreach (var handler in handlerRegistry)
            {
                if (handler.ShouldHandleRequest(url))
                {
                    return handler.GetResponse(url);
                }
            }

            // Offline handling
            if (_view.ShouldHandleRequest(url))
            {
                // Stops the load so nothing is fetched while the view handles the request itself;
                // on the UI thread, since WebView methods may not be called from this one.
                view.Post(() => view.StopLoading());
                return null;
            }

            return base.ShouldInterceptRequest(view, url);
        }

        public override void OnReceivedError(Android.Webkit.WebView view, ClientError errorCode, string description, string failingUrl)
        {
            var errorMessage = "";
            // Only timeouts get a fixed message. Every other error passes the WebView's own
            // description through to the element.
            if (errorCode == ClientError.Timeout)
            {
                errorMessage = "The request timed out.";
            }
            else
            {
                errorMessage = description;
            }
            
            _view.OnLoadError(failingUrl, errorMessage);

            base.OnReceivedError(view, errorCode, description, failingUrl);
        }
    }
}
