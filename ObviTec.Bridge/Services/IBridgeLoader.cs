/*
 * Contract for a versioned loader that decides which URLs it handles and then loads them.
 */
using System;

namespace ObviTec.Bridge.Services {
    public interface IBridgeLoader {
        Version InterfaceVersion { get; }
        bool SupportsInterfaceVersion(Version version);
        bool ShouldHandleRequest(string url);
        void Load(string url);
    }
}
