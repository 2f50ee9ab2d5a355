/*
 * Fetches server options from the current bookmark's URL through a REST client and caches them
 * until Invalidate clears the cache. If the fetch fails, Get returns fresh 1024×768 defaults
 * without caching them, so the next call tries the server again. If the options have a zero width
 * or height, they are replaced by those defaults, and the replacement stays cached.
 */
using System.Threading.Tasks;

using ObviTec.Data.Services;
using ObviTec.Services;
using ObviTec.UI.Models;

namespace ObviTec.Services
{
    public class ServerOptionsService : IServerOptionsService
    {
        IConnectionManager _connectionManager;

        IRestClient _restClient;

        ServerOptions _options;

        public ServerOptionsService(IConnectionManager connectionManager, IRestClient restClient)
        {
            _connectionManager = connectionManager;
            _restClient = restClient;
        }

        public async Task<ServerOptions> Get()
        {
            // A request is made only when nothing is cached; cached options, including cached
            // defaults, are returned without another request.
            if (_options == null)
            {
                _options = await GetOptions();
            }

            // Default to a spec-compliant legacy server
            if (_options == null)
            {
                // The defaults are not stored here, so _options stays null and the next Get
                // fetches again.
                return GetDefaultOptions();
            }

            // Default to a spec-compliant server that doesn't support image resizing
            if (_options.CalvefenCameraWidth == 0 || _options.CalvefenCameraHeight == 0)
            {
                // The replacement is cached: a response with width 1024 and height 0 becomes
                // 1024×768 until Invalidate is called.
                _options = GetDefaultOptions();
            }

            return _options;
        }

        public void Invalidate()
        {
            // Clearing the cache makes the next Get query the server again.
            _options = null;
        }

        async Task<ServerOptions> GetOptions()
        {
            // The URL is read from the connection manager at each fetch, so once the cache is
            // invalidated, a changed current bookmark is the one queried.
            var response = await _restClient.Get<ServerOptions>(new ServerOptionsHttpQuery
            {
                BaseAddress = _connectionManager.Current.Url
            });

            if (!response.Success)
            {
                // The logger is resolved at the time of the error, and the null returned next
                // makes Get fall back to the defaults.
                Resolver.Resolve<IRemoteLogger>().Log(string.Format("Error getting options: {0}", response.ErrorText));

                return null;
            }

            return response.Result;
        }

        ServerOptions GetDefaultOptions()
        {
            return new ServerOptions
            {
                CalvefenCameraHeight = 768,
                CalvefenCameraWidth = 1024
            };
        }
    }
}
