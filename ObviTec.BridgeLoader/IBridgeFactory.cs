/*
 * Contract for choosing a bridge loader by version, loading a URL and answering request checks.
 */
using ObviTec.Bridge.Services;

namespace ObviTec.BridgeLoader
{
    public interface IBridgeFactory
    {
        bool ShouldHandleRequest(string url);

        void RegisterBridgeLoader(IBridgeLoader bridgeLoader);

        CreateBridgeResult Create(string url, string version);
    }
}
