/*
 * Picks a bridge loader by interface version and remembers it for later request checks. Loaders
 * are kept in a list. Create parses the version string, takes the first registered loader that
 * supports it, stores that loader as current and loads the URL into it. ShouldHandleRequest
 * delegates to the current loader, so it returns false until a Create call has found a compatible
 * one.
 */
using System;
using System.Collections.Generic;
using ObviTec.Bridge.Services;

namespace ObviTec.BridgeLoader
{
    public class BridgeFactory : IBridgeFactory
    {
        private List<IBridgeLoader> _bridgeLoaderRegistry;

        /// <summary>
        /// Create replaces this once the version string parses; a failed lookup sets it to null, so
        /// later request checks return false.
        /// </summary>
        private IBridgeLoader CurrentBridgeLoader { get; set; }

        public bool ShouldHandleRequest(string url)
        {
            if (CurrentBridgeLoader == null)
            {
                return false;
            }

            return CurrentBridgeLoader.ShouldHandleRequest(url);
        }

        public BridgeFactory()
        {
            _bridgeLoaderRegistry = new List<IBridgeLoader>();
        }

        public void RegisterBridgeLoader(IBridgeLoader bridgeLoader)
        {
            this._bridgeLoaderRegistry.Add(bridgeLoader);
        }

        public CreateBridgeResult Create(string url, string version)
        {
            Version interfaceVersion;
            // TryParse needs two to four numeric parts: "1.2" parses, but "1" or "abc" fails and
            // yields an error result.
            if (!Version.TryParse(version, out interfaceVersion))
            {
                return new CreateBridgeResult()
                {
                    Success = false,
                    ErrorText = string.Format("Invalid bridge version: {0}", version)
                };
            }
            CurrentBridgeLoader = GetCompatibleBridgeLoader(interfaceVersion);
            if (CurrentBridgeLoader == null)
            {
                return new CreateBridgeResult()
                {
                    Success = false,
                    ErrorText = "Bidmark App is out of date. Please update to the latest version."
                };
            }
            CurrentBridgeLoader.Load(url);
            return new CreateBridgeResult()
            {
                Success = true
            };
        }

        private IBridgeLoader GetCompatibleBridgeLoader(Version interfaceVersion)
        {
            // The first registered loader that supports the version wins.
            foreach (var bridgeLoader in _bridgeLoaderRegistry)
            {
                if (bridgeLoader.SupportsInterfaceVersion(interfaceVersion))
                {
                    return bridgeLoader;
                }
            }
            return null;
        }
    }
}
