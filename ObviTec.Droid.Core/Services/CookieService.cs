using ObviTec.Data.Services;
using ObviTec.Droid.Core.Adapters;
using ObviTec.Services;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// The web view's cookies for the current server, so api requests share the page's session.
    /// </summary>
    public class CookieService : ICookieService
    {
        private ICookieManagerAdapter _cookieManagerAdapter;
        private IConnectionManager _connectionManager;

        public CookieService(ICookieManagerAdapter cookieManagerAdapter, IConnectionManager connectionManager)
        {
            _cookieManagerAdapter = cookieManagerAdapter;
            _connectionManager = connectionManager;
        }

        /// <summary>
        /// Null with no current server or no stored cookie.
        /// </summary>
        public string Cookies
        {
            get
            {
                var current = _connectionManager.Current;
                return current == null ? null : _cookieManagerAdapter.GetCookie(current.Url);
            }
        }
    }
}
