/*
 * Abstracts looking up the cookie string stored for a URL.
 */
namespace ObviTec.Droid.Core.Adapters
{
    public interface ICookieManagerAdapter
    {
        string GetCookie(string url);
    }
}
