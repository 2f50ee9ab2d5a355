// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android), which can't be had
// here: Forms.Init puts the phone's services into Device.PlatformServices and DependencyService,
// and the platform shows the app's pages. It sends Appearing and Disappearing, sets
// IsPlatformEnabled, creates the renderers registered with ExportRenderer for the elements of a
// shown page, raises Forms.ViewInitialized, and holds alerts and action sheets until the user
// chooses a button.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms
{
	/// <summary>
	/// The attribute's first argument becomes ElementType and its second RendererType, which is the
	/// order Platform.RendererType reads them in.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
			ElementType = handler;
			RendererType = target;
		}

		internal Type ElementType { get; }
		internal Type RendererType { get; }
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public static class Forms
	{
		public static event EventHandler<ViewInitializedEventArgs> ViewInitialized;

		public static Context Context { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			Device.PlatformServices = new PlatformServices();
			DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
		}

		internal static void OnViewInitialized(VisualElement view, AView nativeView)
		{
			ViewInitialized?.Invoke(view, new ViewInitializedEventArgs { View = view, NativeView = nativeView });
		}

		class SystemResourcesProvider : ISystemResourcesProvider
		{
			/// <summary>
			/// This stub gives an empty dictionary, so Device.Styles keys find no values, unlike
			/// Xamarin.Forms, whose Android provider fills them with styles.
			/// </summary>
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		class PlatformServices : IPlatformServices
		{
			public bool IsInvokeRequired => !Phone.IsMainThread;
			public string RuntimePlatform => Device.Android;
			/// <summary>
			/// This stub always reports Light, where Xamarin.Forms follows the phone's night-mode
			/// setting.
			/// </summary>
			public OSAppTheme RequestedTheme => OSAppTheme.Light;

			public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);
			public Ticker CreateTicker() => new PhoneTicker();
			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
			public string GetHash(string input) => GetMD5Hash(input);
			public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
			public Color GetNamedColor(string name) => Color.Default;
			/// <summary>
			/// This stub gives an empty size request without measuring anything, where
			/// Xamarin.Forms measures the element's native view.
			/// </summary>
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
			/// <summary>
			/// This stub ignores the cancellation token, which Xamarin.Forms passes on to its HTTP
			/// request.
			/// </summary>
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri);
			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The phone stand-in has no isolated storage.");
			/// <summary>
			/// This stub only writes a log line, where Xamarin.Forms starts an activity to view the
			/// URI.
			/// </summary>
			public void OpenUriAction(Uri uri) => global::Android.Util.Log.Info("ActivityManager", "START " + uri);
			public void QuitApplication() => ((Activity)Context).Finish();

			/// <summary>
			/// This stub ignores targetElementType and useOldSizes and uses fixed sizes, where
			/// Xamarin.Forms' Android version takes both into account.
			/// </summary>
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size)
				{
					case NamedSize.Micro: return 10;
					case NamedSize.Small: return 14;
					case NamedSize.Large: return 22;
					default: return 18;
				}
			}

			public void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				Timer timer = null;
				timer = new Timer(_ => Phone.Post(() =>
				{
					if (!callback())
					{
						timer.Dispose();
					}
				}), null, interval, interval);
			}
		}

		class PhoneTicker : Ticker
		{
			Timer _timer;

			protected override void EnableTimer() => _timer = new Timer(_ => Phone.Post(() => SendSignals()), null, 16, 16);
			protected override void DisableTimer() => _timer?.Dispose();
		}
	}

	public class ViewInitializedEventArgs : EventArgs
	{
		public VisualElement View { get; internal set; }
		public AView NativeView { get; internal set; }
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public interface IVisualElementRenderer : IDisposable
	{
		VisualElement Element { get; }
		AView View { get; }
		void SetElement(VisualElement element);
	}

	public abstract class VisualElementRenderer<TElement> : FrameLayout, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer() : base(Forms.Context)
		{
		}

		public TElement Element { get; private set; }
		VisualElement IVisualElementRenderer.Element => Element;
		public AView View => this;

		public void SetElement(VisualElement element)
		{
			var oldElement = Element;
			if (oldElement != null)
			{
				oldElement.PropertyChanged -= OnElementPropertyChanged;
			}
			Element = (TElement)element;
			Element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			AddView(control);
		}
	}

	/// <summary>
	/// Shows the element's Source in an Android web view.
	/// </summary>
	public class WebViewRenderer : ViewRenderer<WebView, AWebView>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
		{
			base.OnElementChanged(e);
			if (Control == null)
			{
				SetNativeControl(new AWebView(Context));
			}
			Load();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == WebView.SourceProperty.PropertyName)
			{
				Load();
			}
		}

		void Load()
		{
			// Only a UrlWebViewSource is loaded here; Xamarin.Forms' renderer also loads HTML
			// sources.
			var url = (Element.Source as UrlWebViewSource)?.Url;
			if (!string.IsNullOrEmpty(url))
			{
				Control.LoadUrl(url);
			}
		}
	}

	public class FormsApplicationActivity : Activity
	{
		Platform _platform;

		protected void LoadApplication(Application application)
		{
			Application.SetCurrentApplication(application);
			_platform = new Platform(this, application);
		}

		public override void OnBackPressed()
		{
			if (_platform != null && _platform.SendBackButtonPressed())
			{
				return;
			}
			base.OnBackPressed();
		}

		public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			_platform?.OnConfigurationChanged(newConfig);
		}

		protected override void OnDestroy()
		{
			_platform?.Dispose();
			base.OnDestroy();
		}
	}

	/// <summary>
	/// An alert or action sheet waiting for the user's button.
	/// </summary>
	public class Dialog
	{
		readonly Action<string> _choose;

		internal Dialog(string title, string message, IEnumerable<string> buttons, Action<string> choose)
		{
			Title = title;
			Message = message;
			Buttons = buttons.Where(b => b != null).ToList();
			_choose = choose;
		}

		public string Title { get; }
		public string Message { get; }
		public IReadOnlyList<string> Buttons { get; }

		/// <summary>
		/// Null dismisses the dialog, as the back key does.
		/// </summary>
		public void Choose(string button)
		{
			Platform.Current._dialogs.Remove(this);
			_choose(button);
		}
	}

	/// <summary>
	/// Shows the application's pages: the top modal page, else the current page of the main page.
	/// </summary>
	public class Platform : IDisposable
	{
		static Dictionary<Type, Type> _renderers;

		readonly Activity _activity;
		readonly Application _application;
		readonly Page _root;
		readonly Dictionary<Page, FrameLayout> _pageViews = new Dictionary<Page, FrameLayout>();
		readonly Dictionary<Page, List<IVisualElementRenderer>> _pageRenderers = new Dictionary<Page, List<IVisualElementRenderer>>();
		internal readonly List<Dialog> _dialogs = new List<Dialog>();

		public static Platform Current { get; private set; }
		public Page CurrentPage { get; private set; }
		public Dialog Dialog => _dialogs.FirstOrDefault();

		internal Platform(Activity activity, Application application)
		{
			Current = this;
			_activity = activity;
			_application = application;
			_root = application.MainPage;
			_root.IsPlatformEnabled = true;

			// This stub only queues alerts and action sheets as Dialog objects until Choose is
			// called, where Xamarin.Forms shows an Android dialog at once.
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) =>
				_dialogs.Add(new Dialog(args.Title, args.Message, new[] { args.Accept, args.Cancel }, button => args.SetResult(button != null && button == args.Accept))));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) =>
				_dialogs.Add(new Dialog(args.Title, null, args.Buttons.Concat(new[] { args.Destruction, args.Cancel }), args.SetResult)));

			application.ModalPushed += OnNavigated;
			application.ModalPopped += OnNavigated;
			if (_root is NavigationPage navigationPage)
			{
				navigationPage.Pushed += OnNavigated;
				navigationPage.Popped += OnNavigated;
				navigationPage.PoppedToRoot += OnNavigated;
			}

			// The first page shows once the activity has started.
			Phone.Post(Update);
		}

		void OnNavigated(object sender, EventArgs e) => Update();

		internal IEnumerable<AView> ShownViews() => CurrentPage == null ? new AView[0] : new[] { _pageViews[CurrentPage] };

		static Page Leaf(Page page) => page is NavigationPage navigationPage ? Leaf(navigationPage.CurrentPage) : page;

		IEnumerable<Page> LivePages()
		{
			return new[] { _root }.Concat(_root.Navigation.ModalStack)
				.SelectMany(p => p is NavigationPage n ? n.Navigation.NavigationStack : new[] { p });
		}

		void Update()
		{
			if (Current != this)
			{
				return;
			}
			var page = Leaf(_root.Navigation.ModalStack.LastOrDefault() ?? _root);
			if (page != CurrentPage)
			{
				var hidden = CurrentPage;
				CurrentPage = page;
				if (hidden != null && _pageViews.ContainsKey(hidden))
				{
					hidden.SendDisappearing();
					_pageViews[hidden].Visibility = global::Android.Views.ViewStates.Gone;
				}
				// The page appears, then gets its views, as a fragment does after the push.
				page.SendAppearing();
				if (_pageViews.ContainsKey(page))
				{
					_pageViews[page].Visibility = global::Android.Views.ViewStates.Visible;
				}
				else
				{
					Render(page);
				}
			}

			foreach (var removed in _pageViews.Keys.Except(LivePages()).ToList())
			{
				Remove(removed);
			}
		}

		static Type RendererType(Type elementType)
		{
			// Two ExportRenderer attributes for the same element type make ToDictionary throw
			// here, where Xamarin.Forms' registrar keeps one of them.
			_renderers = _renderers ?? AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>())
				.ToDictionary(a => a.ElementType, a => a.RendererType);
			for (var type = elementType; type != null; type = type.BaseType)
			{
				if (_renderers.ContainsKey(type))
				{
					return _renderers[type];
				}
			}
			return null;
		}

		void Render(Page page)
		{
			var pageView = new FrameLayout(_activity) { IsAttachedRoot = true };
			var renderers = new List<IVisualElementRenderer>();
			_pageViews[page] = pageView;
			_pageRenderers[page] = renderers;

			var elements = new List<Element> { page };
			for (var i = 0; i < elements.Count; i++)
			{
				elements.AddRange(((IElementController)elements[i]).LogicalChildren);
			}
			foreach (var element in elements.OfType<VisualElement>())
			{
				element.IsPlatformEnabled = true;
				var rendererType = RendererType(element.GetType());
				AView nativeView;
				if (rendererType == null)
				{
					// An element with no exported renderer gets a bare view here, where
					// Xamarin.Forms falls back to its built-in renderers.
					nativeView = new AView(_activity);
				}
				else
				{
					var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType);
					renderer.SetElement(element);
					renderers.Add(renderer);
					nativeView = renderer.View;
				}
				// Every element's view goes straight into the page's frame, not under its parent's
				// view as in Xamarin.Forms.
				pageView.AddView(nativeView);
				Forms.OnViewInitialized(element, nativeView);
			}
			pageView.Layout(0, 0, Phone.ScreenWidth, Phone.ScreenHeight);
			pageView.Visibility = global::Android.Views.ViewStates.Visible;
		}

		void Remove(Page page)
		{
			_pageViews[page].Detach();
			_pageRenderers[page].ForEach(r => r.Dispose());
			_pageViews.Remove(page);
			_pageRenderers.Remove(page);
		}

		/// <summary>
		/// Every page's views hear the new configuration, then are laid out on the new screen.
		/// </summary>
		internal void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			foreach (var pageView in _pageViews.Values)
			{
				pageView.DispatchConfigurationChanged(newConfig);
				pageView.Layout(0, 0, Phone.ScreenWidth, Phone.ScreenHeight);
			}
		}

		/// <summary>
		/// Back closes a modal page, else goes back in the main page.
		/// </summary>
		internal bool SendBackButtonPressed()
		{
			var modal = _root.Navigation.ModalStack.LastOrDefault();
			if (modal != null)
			{
				if (!modal.SendBackButtonPressed())
				{
					_root.Navigation.PopModalAsync();
				}
				return true;
			}
			return _root.SendBackButtonPressed();
		}

		public void Dispose()
		{
			_pageViews.Keys.ToList().ForEach(Remove);
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
			Current = null;
		}
	}
}
