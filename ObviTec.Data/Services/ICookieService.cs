/*
 * Supplies a cookie string; RestClient's Get applies it through SetCookies when it is non-null.
 */
namespace ObviTec.Data.Services
{
	public interface ICookieService
    {
		string Cookies { get; }
    }
}
