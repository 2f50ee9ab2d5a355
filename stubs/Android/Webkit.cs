// Stand-in for Xamarin.Android's Android.Webkit: a web view that loads pages over HTTP, runs their
// inline scripts and the scripts handed to it in Jint (each after the current one ends; an error is
// printed as a console would), treats a link that changes only the fragment as the same page, asks
// its client as a real web view does, and keeps cookies for CookieManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Jint;
using Jint.Native;

namespace Android.Webkit
{
	public enum ClientError
	{
		Unknown = -1,
		HostLookup = -2,
		Connect = -6,
		Timeout = -8
	}

	public enum CacheModes
	{
		Default = -1,
		NoCache = 2
	}

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		/// <summary>
		/// Nothing in this stub reads JavaScriptEnabled or CacheMode, so scripts run and pages are
		/// fetched the same whatever is set, while Android runs no script until JavaScript is
		/// enabled.
		/// </summary>
		public CacheModes CacheMode { get; set; }
	}

	public class WebResourceResponse : Java.Lang.Object
	{
		public WebResourceResponse(string mimeType, string encoding, Stream data)
		{
			MimeType = mimeType;
			Encoding = encoding;
			Data = data;
		}

		public string MimeType { get; }
		public string Encoding { get; }
		public Stream Data { get; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual WebResourceResponse ShouldInterceptRequest(WebView view, string url) => null;
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
	}

	public class WebChromeClient : Java.Lang.Object
	{
	}

	/// <summary>
	/// Cookies by host, shared by every web view of the app.
	/// </summary>
	public class CookieManager : Java.Lang.Object
	{
		readonly Dictionary<string, Dictionary<string, string>> _cookies = new Dictionary<string, Dictionary<string, string>>();

		public static CookieManager Instance { get; } = new CookieManager();

		public string GetCookie(string url)
		{
			lock (_cookies)
			{
				Dictionary<string, string> cookies;
				return _cookies.TryGetValue(new Uri(url).Host, out cookies) && cookies.Count > 0
					? string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value)) : null;
			}
		}

		/// <summary>
		/// Takes a Set-Cookie value; its attributes, such as the path, are not kept.
		/// </summary>
		public void SetCookie(string url, string value)
		{
			var pair = value.Split(';')[0].Split(new[] { '=' }, 2);
			lock (_cookies)
			{
				var host = new Uri(url).Host;
				if (!_cookies.ContainsKey(host))
				{
					_cookies[host] = new Dictionary<string, string>();
				}
				_cookies[host][pair[0].Trim()] = pair.Length > 1 ? pair[1].Trim() : "";
			}
		}
	}

	public interface IValueCallback : IJavaObject
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	public class WebView : View
	{
		static readonly HttpClient Http = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };

		const string PRELUDE = @"
			var window = this;
			var console = {};
			['log', 'info', 'warn', 'error'].forEach(function (level) {
				console[level] = function () { __console(Array.prototype.join.call(arguments, ' ')); };
			});
			var location = {};
			Object.defineProperty(location, 'href', { get: function () { return __url(); }, set: function (url) { __navigate(String(url)); } });
			Object.defineProperty(location, 'hash', {
				get: function () { var url = __url(), i = url.indexOf('#'); return i < 0 ? '' : url.substring(i); },
				set: function (hash) { __navigate('#' + String(hash).replace(/^#/, '')); }
			});
			var document = { title: __title };
			window.scrollTo = function (x, y) { __scrollTo(x, y); };
			function Image() {}
			Object.defineProperty(Image.prototype, 'src', {
				get: function () { return this._src; },
				set: function (url) { this._src = String(url); __loadImage(this, this._src); }
			});
			function setTimeout(callback, delay) { __setTimeout(callback, delay || 0); }";

		WebViewClient _client = new WebViewClient();
		readonly List<string> _history = new List<string>();
		int _index = -1, _load;
		Engine _page;

		public WebView(Context context) : base(context)
		{
		}

		public WebSettings Settings { get; } = new WebSettings();
		public string Url => _index < 0 ? null : _history[_index];
		public string Title => _page?.Evaluate("document.title").ToString();

		/// <summary>
		/// Does nothing in this stub, while Android turns on remote debugging of web contents.
		/// </summary>
		public static void SetWebContentsDebuggingEnabled(bool enabled)
		{
		}

		public void SetWebViewClient(WebViewClient client) => _client = client;

		/// <summary>
		/// The chrome client is dropped, so none of its callbacks is ever made.
		/// </summary>
		public void SetWebChromeClient(WebChromeClient client)
		{
		}

		public void LoadUrl(string url) => Navigate(url, () => Push(url));

		/// <summary>
		/// Drops the load in progress.
		/// </summary>
		public void StopLoading() => _load++;

		public bool CanGoBack() => _index > 0;
		public bool CanGoForward() => _index < _history.Count - 1;
		/// <summary>
		/// With no earlier entry the index goes out of range and this throws, while Android's
		/// goBack does nothing.
		/// </summary>
		public void GoBack() => Navigate(_history[_index - 1], () => _index--);
		public void GoForward() => Navigate(_history[_index + 1], () => _index++);

		public void ClearHistory()
		{
			if (_index < 0)
			{
				return;
			}
			var current = Url;
			_history.Clear();
			_history.Add(current);
			_index = 0;
		}

		public void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
			// The result callback is ignored and never gets the script's value, while Android
			// passes it the result as JSON.
			Phone.Post(() => Run(script));
		}

		void Push(string url)
		{
			_history.RemoveRange(_index + 1, _history.Count - _index - 1);
			_history.Add(url);
			_index++;
		}

		static string WithoutFragment(string url) => url.Split('#')[0];

		bool IsSameDocument(string url) => Url != null && url.Contains("#") && WithoutFragment(url) == WithoutFragment(Url) && _page != null;

		/// <summary>
		/// Loads on the main thread once the current script ends; commit moves the history.
		/// </summary>
		void Navigate(string url, Action commit)
		{
			var load = ++_load;
			Phone.BeginWork();
			Phone.Post(() => Load(url, commit, load));
		}

		async void Load(string url, Action commit, int load)
		{
			try
			{
				if (IsSameDocument(url))
				{
					commit();
					_client.OnPageFinished(this, url);
					Run("typeof onhashchange === 'function' && onhashchange()");
					return;
				}

				var html = "";
				if (url != "about:blank")
				{
					// This stub calls the client on the main thread, while Android calls
					// shouldInterceptRequest on a thread other than the UI thread.
					var response = _client.ShouldInterceptRequest(this, url);
					if (load != _load)
					{
						return;
					}
					if (response != null)
					{
						html = new StreamReader(response.Data).ReadToEnd();
					}
					else
					{
						var fetched = await Fetch(url);
						if (load != _load)
						{
							return;
						}
						if (fetched.Error != null)
						{
							_client.OnReceivedError(this, fetched.Code, fetched.Error, url);
							return;
						}
						html = fetched.Html;
					}
				}

				commit();
				Open(html);
				_client.OnPageFinished(this, url);
			}
			finally
			{
				Phone.EndWork();
			}
		}

		static async Task<(string Html, ClientError Code, string Error)> Fetch(string url)
		{
			var request = new HttpRequestMessage(HttpMethod.Get, url);
			var cookie = CookieManager.Instance.GetCookie(url);
			if (cookie != null)
			{
				request.Headers.Add("Cookie", cookie);
			}
			try
			{
				using (var response = await Http.SendAsync(request).ConfigureAwait(false))
				{
					IEnumerable<string> setCookies;
					if (response.Headers.TryGetValues("Set-Cookie", out setCookies))
					{
						setCookies.ToList().ForEach(c => CookieManager.Instance.SetCookie(url, c));
					}
					return (await response.Content.ReadAsStringAsync().ConfigureAwait(false), ClientError.Unknown, null);
				}
			}
			catch (TaskCanceledException)
			{
				return (null, ClientError.Timeout, "net::ERR_TIMED_OUT");
			}
			catch (HttpRequestException e)
			{
				var socket = e.InnerException as SocketException;
				return socket?.SocketErrorCode == SocketError.HostNotFound ? (null, ClientError.HostLookup, "net::ERR_NAME_NOT_RESOLVED")
					: socket?.SocketErrorCode == SocketError.ConnectionRefused ? (null, ClientError.Connect, "net::ERR_CONNECTION_REFUSED")
					: (null, ClientError.Unknown, "net::ERR_EMPTY_RESPONSE");
			}
		}

		/// <summary>
		/// A new document: its title and inline scripts, run in order.
		/// </summary>
		void Open(string html)
		{
			var title = Regex.Match(html, @"<title>([\s\S]*?)</title>", RegexOptions.IgnoreCase).Groups[1].Value;
			// Each script is stopped after five seconds, a limit Android's web view does not set.
			_page = new Engine(options => options.TimeoutInterval(TimeSpan.FromSeconds(5)));
			_page.SetValue("__title", title);
			_page.SetValue("__url", new Func<string>(() => Url));
			_page.SetValue("__console", new Action<string>(Console));
			_page.SetValue("__navigate", new Action<string>(NavigateFromPage));
			_page.SetValue("__setTimeout", new Action<JsValue, double>(SetTimeout));
			_page.SetValue("__scrollTo", new Action<int, int>(ScrollTo));
			_page.SetValue("__loadImage", new Action<JsValue, string>(LoadImage));
			// Pages get only what the prelude defines: window, console, location, a document with
			// a title, scrollTo, Image and a setTimeout that returns no id. Every other browser
			// API is undefined.
			_page.Execute(PRELUDE);
			// Only a script element's inline text runs, and a src attribute is never fetched.
			foreach (Match script in Regex.Matches(html, @"<script[^>]*>([\s\S]*?)</script>", RegexOptions.IgnoreCase))
			{
				Run(script.Groups[1].Value);
			}
		}

		void Run(string script)
		{
			if (_page != null)
			{
				Run(() => _page.Execute(script));
			}
		}

		static void Console(string message)
		{
			lock (Phone.WebConsole)
			{
				Phone.WebConsole.Add(message);
			}
			Phone.Log("I", "chromium", "[INFO:CONSOLE] " + message);
		}

		/// <summary>
		/// The page sets its location: the client may take the link; a new fragment stays on the
		/// page.
		/// </summary>
		void NavigateFromPage(string href)
		{
			var url = new Uri(new Uri(Url), href).AbsoluteUri;
			var page = _page;
			Phone.Post(() =>
			{
				if (page != _page || (!IsSameDocument(url) && _client.ShouldOverrideUrlLoading(this, url)))
				{
					return;
				}
				LoadUrl(url);
			});
		}

		/// <summary>
		/// An image of the page loads after the current script, through the client as every
		/// resource does (what the client throws stops the app, as on a phone); its size comes
		/// from decoding it.
		/// </summary>
		void LoadImage(JsValue image, string src)
		{
			var url = new Uri(new Uri(Url), src).AbsoluteUri;
			var page = _page;
			Phone.BeginWork();
			Phone.Post(async () =>
			{
				var response = _client.ShouldInterceptRequest(this, url);
				try
				{
					var data = response != null ? ReadAll(response.Data) : await Http.GetByteArrayAsync(url);
					var bitmap = SkiaSharp.SKBitmap.Decode(data);
					if (page == _page)
					{
						var target = image.AsObject();
						target.Set("width", bitmap?.Width ?? 0);
						target.Set("height", bitmap?.Height ?? 0);
						var handler = target.Get(bitmap == null ? "onerror" : "onload");
						Run(() => { if (handler.IsObject()) page.Invoke(handler); });
					}
				}
				catch (Exception e)
				{
					Console("Failed to load resource: " + url + " " + e.Message);
				}
				finally
				{
					Phone.EndWork();
				}
			});
		}

		static byte[] ReadAll(Stream stream)
		{
			using (var memory = new MemoryStream())
			using (stream)
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		int _scrollX, _scrollY;

		void ScrollTo(int x, int y)
		{
			int oldX = _scrollX, oldY = _scrollY;
			_scrollX = x;
			_scrollY = y;
			if (x != oldX || y != oldY)
			{
				DispatchScrollChange(x, y, oldX, oldY);
			}
		}

		void SetTimeout(JsValue callback, double delay)
		{
			var page = _page;
			Timer timer = null;
			timer = new Timer(_ => Phone.Post(() =>
			{
				timer.Dispose();
				if (page == _page)
				{
					Run(() => page.Invoke(callback));
				}
			}), null, (int)delay, Timeout.Infinite);
		}

		void Run(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Console("Uncaught " + e.Message);
			}
		}
	}
}
