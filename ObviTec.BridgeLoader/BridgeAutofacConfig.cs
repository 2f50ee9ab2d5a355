/*
 * Wires the V1 bridge loader and the bridge factory into an Autofac container as single instances.
 * The loader is built with a resolver factory and the resolved messaging service. The factory's
 * registration lambda pulls that loader from the context and adds it to the factory's registry, so
 * loaders are attached when IBridgeFactory is first resolved.
 */
using ObviTec.Bridge.Services;
using ObviTec.Bridge.V1;
using ObviTec.Data.Services;
using Autofac;

namespace ObviTec.BridgeLoader
{
    public static class BridgeAutofacConfig
    {
        public static void RegisterDependencies(ContainerBuilder builder)
        {
            RegisterBridgeVersions(builder);
            RegisterBridgeFactory(builder);
        }

        private static void RegisterBridgeFactory(ContainerBuilder builder)
        {
            builder.Register(c =>
            {
                var bridgeFactory = new BridgeFactory();
                // Runs once because the factory is a single instance, so the loader is added only
                // once.
                RegisterBridgeLoaders(c, bridgeFactory);
                return bridgeFactory;
            }).As<IBridgeFactory>().SingleInstance();
        }

        private static void RegisterBridgeVersions(ContainerBuilder builder)
        {
            builder.Register(c => new ObviTec.Bridge.V1.BridgeLoader(new BridgeInterfaceAutofacResolverFactory(), c.Resolve<IMessagingService>())).SingleInstance();
        }

        private static void RegisterBridgeLoaders(IComponentContext c, IBridgeFactory bridgeFactory)
        {
            bridgeFactory.RegisterBridgeLoader(c.Resolve<ObviTec.Bridge.V1.BridgeLoader>());
        }
    }
}
