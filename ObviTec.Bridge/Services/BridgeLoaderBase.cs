/*
 * Base loader that matches interface versions. On Load, it records the server URL and installs a
 * resolver from the injected factory as the bridge's global resolver through
 * BridgeResolver.SetResolver.
 */
using System;
using ObviTec.Data.Services;
using Autofac;

namespace ObviTec.Bridge.Services {
    public abstract class BridgeLoaderBase : IBridgeLoader {
        protected IResolverFactory _resolverFactory;
        protected virtual string ServerUrl { get; set; }

        public abstract Version InterfaceVersion { get; }

        public BridgeLoaderBase(IResolverFactory resolverFactory) {
            _resolverFactory = resolverFactory;
        }

        public virtual bool SupportsInterfaceVersion(Version version) {
            // Only the major parts are compared, so a loader whose interface version is 1.0
            // accepts 1.4 but rejects 2.0.
            return version.Major == this.InterfaceVersion.Major;
        }
        public abstract bool ShouldHandleRequest(string url);

        public virtual void Load(string url) {
            ServerUrl = url;
            BridgeResolver.SetResolver(_resolverFactory.Create());
        }
    }
}
