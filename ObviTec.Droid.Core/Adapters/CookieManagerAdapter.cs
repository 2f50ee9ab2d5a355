/*
 * Reads the cookie string for a URL from Android's process-wide WebView CookieManager.
 */
using Android.Webkit;
using Xamarin.Forms.Platform.Android;

namespace ObviTec.Droid.Core.Adapters
{
    public class CookieManagerAdapter : ICookieManagerAdapter
    {
        public string GetCookie(string url)
        {
            return CookieManager.Instance.GetCookie(url);
        }
    }
}
