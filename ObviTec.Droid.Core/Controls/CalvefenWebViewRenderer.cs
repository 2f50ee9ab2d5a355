/*
 * Renders CalvefenWebView on Android. Once an element is attached, it configures the native
 * WebView (JavaScript on, no cache, software layer) and installs CalvefenWebViewClient. It also
 * subscribes to messages that load a blank page, evaluate script, move through history and toggle
 * the soft keyboard. Size, orientation and scroll changes travel the other way, as bridge requests
 * sent through IBridgeRequestDispatcher. Subscriptions are keyed on this renderer and removed in
 * Dispose. The back key and the go-back message both end in OnBackButton.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.App;
using ObviTec.Data.Messages;
using ObviTec.Data.Messages.ViewPort;
using ObviTec.Data.Models.ViewPort;
using ObviTec.Data.Services;
using ObviTec.Services;
using ObviTec.UI.Messages;
using ObviTec.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Convert = System.Convert;

[assembly: ExportRenderer(typeof(CalvefenWebView), typeof(ObviTec.Droid.Core.Controls.CalvefenWebViewRenderer))]

namespace ObviTec.Droid.Core.Controls
{
    public class CalvefenWebViewRenderer : WebViewRenderer
    {
        private IMessagingService _messagingService;
        
        private CalvefenWebView _view;
        private CalvefenWebViewClient _webViewClient;

        private IMessagingService MessagingService
        {
            get
            {
                // Resolved on first access and cached, so the later Unsubscribe calls reach the
                // same service instance that Subscribe used.
                _messagingService = _messagingService ?? Resolver.Resolve<IMessagingService>();
                return _messagingService;
            }
        }        
                
        /// <summary>
        /// These are the renderer's own measured size, which is what the page receives in each
        /// resize request.
        /// </summary>
        private int WebViewWidth
        {
            get { return Width; }
        }

        private int WebViewHeight
        {
            get { return Height; }
        }
        
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            
            // Null when the new element is absent or is not a CalvefenWebView. In that case
            // nothing is configured and no messages are subscribed.
            _view = e.NewElement as CalvefenWebView;
            if (_view != null)
            {
                // Required for alpha to be respected
                SetLayerType(LayerType.Software, null);
               
                Control.Settings.JavaScriptEnabled = true;
                // NoCache makes the WebView fetch every resource again instead of reading its
                // cache.
                Control.Settings.CacheMode = CacheModes.NoCache;
                // Routes the native control's key events to OnKeyDown, so the back key walks the
                // WebView history.
                Control.KeyPress += OnKeyPress;
                // Every scroll notifies the page with an empty request. The dispatcher is resolved
                // each time.
                Control.ScrollChange += (sender, args) => Resolver.Resolve<IBridgeRequestDispatcher>().Send<ScrollEventBridgeRequest>();
                
                // Web client
                _webViewClient = new CalvefenWebViewClient(_view);
                // Kept in a field so the connection-success handler can ask it to clear history.
                Control.SetWebViewClient(_webViewClient);
                Control.SetWebChromeClient(new WebChromeClient());
                
                SubscribeToMessages();
                
                Log.Info("CalvefenWebViewRenderer", "WebView created.");
            }
        }

        protected override void OnVisibilityChanged(Android.Views.View changedView, [GeneratedEnum] ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            // Focus is requested each time the view becomes visible, so key presses, including
            // back, reach the WebView.
            if (visibility == ViewStates.Visible)
            {
                Control.RequestFocus();
            }
        }
        
        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            Log.Info("CalvefenWebViewRenderer", "Configuration changed");
            // Only Landscape maps to "landscape". Every other orientation value, including
            // undefined, is sent as "portrait".
            Resolver.Resolve<IBridgeRequestDispatcher>().Send<OrientationEventBridgeRequest>(new OrientationEventModel
            {
                Orientation = newConfig.Orientation == Orientation.Landscape ? "landscape" : "portrait"
            });
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            SendResize();
        }

        /// <summary>
        /// The page hears its size once connected and whenever the web view's size changes.
        /// </summary>
        private void SendResize()
        {
            Resolver.Resolve<IBridgeRequestDispatcher>().Send<ResizeEventBridgeRequest>(new ResizeEventModel { Width = WebViewWidth, Height = WebViewHeight });
        }
        
        private void OnKeyPress(object sender, KeyEventArgs e) 
        { 
            // Starts unhandled, so key-up and other actions fall through to the WebView. Only
            // key-down is offered to OnKeyDown, and its result decides.
            e.Handled = false; 
            if (e.Event.Action == KeyEventActions.Down) 
            { 
                e.Handled = this.OnKeyDown(e.KeyCode, e.Event); 
            } 
        } 
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs only on explicit disposal. It removes every subscription keyed on this
                // renderer.
                UnsubscribeFromMessages();
            }

            base.Dispose(disposing);
        }
        
        private void SubscribeToMessages()
        {
            MessagingService.Subscribe<ConnectToServerMessage>(this, (message) =>
            {
                // Replaces the current page with a blank one as soon as a connection starts.
                Control.LoadUrl("about:blank");
            });

            // Connected to server
            MessagingService.Subscribe<OnConnectToServerSuccessMessage>(this, (message) =>
            {
                // Null until an CalvefenWebView element has been attached.
                if (_webViewClient != null)
                {
                    // The clear is deferred until the next page finishes loading. After that, back
                    // navigation can't return to pages loaded before the connection.
                    _webViewClient.ClearHistory();
                }
                SendResize();
            });

            MessagingService.Subscribe<EvaluateJavascriptBridgeRequest>(this, (message) =>
            {
                // No callback is passed, so the script's result is discarded.
                Control.EvaluateJavascript(message.Javascript, null);
            });

            MessagingService.Subscribe<WebViewGoBackMessage>(this, (message) =>
            {
                OnBackButton();
            });

            MessagingService.Subscribe<WebViewGoForwardMessage>(this, (message) =>
            {
                // Does nothing when there is no forward entry.
                if (Control.CanGoForward())
                {
                    Control.GoForward();
                }
            });

            // The soft keyboard comes up when an input of the page takes focus only while this is
            // on.
            MessagingService.Subscribe<ShowKeyboardOnFocusMessage>(this, (message) =>
            {
                ((Activity)Context).Window.SetSoftInputMode(message.IsEnabled ? SoftInput.StateVisible : SoftInput.StateAlwaysHidden);
            });
        }
        
        private void UnsubscribeFromMessages()
        {
            MessagingService.Unsubscribe<ConnectToServerMessage>(this);
            MessagingService.Unsubscribe<OnConnectToServerSuccessMessage>(this);
            MessagingService.Unsubscribe<EvaluateJavascriptBridgeRequest>(this);
            MessagingService.Unsubscribe<WebViewGoBackMessage>(this);
            MessagingService.Unsubscribe<WebViewGoForwardMessage>(this);
            MessagingService.Unsubscribe<ShowKeyboardOnFocusMessage>(this);
        }
        
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            var eventConsumed = false;
            
            // Back is reported as consumed even when the WebView has no page to go back to.
            if (keyCode == Keycode.Back)
            {
                OnBackButton();
                eventConsumed = true;
            }
                
            return eventConsumed;
        }
        
        private void OnBackButton()
        {
            // The message path can run while there is no native control, so this guard returns
            // before touching it.
            if (Control == null)
            {
                return;
            }
            
            if (Control.CanGoBack())
            {
                Control.GoBack();
            }
        }
    }
}
