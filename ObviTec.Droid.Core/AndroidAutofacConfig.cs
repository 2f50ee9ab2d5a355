/*
 * Builds the Autofac container for the Android app and returns a lifetime scope from it. Android
 * adapters and services are registered first, then the shared AutofacConfig registrations go on
 * the same builder. By Autofac's default, the later registration of a service wins, so this order
 * decides which one resolves. Most registrations are single instances shared by every consumer.
 */
using Android.Content;
using Autofac;
using ObviTec.Services;
using ObviTec.BridgeLoader;
using ObviTec.Data.Services;
using ObviTec.Droid.Core.Adapters;
using ObviTec.Droid.Core.Services;

namespace ObviTec.Droid.Core
{
    public static class AndroidAutofacConfig
    {
        /// <summary>
        /// Holds the scope from the latest call, since each call builds a new container and
        /// replaces it.
        /// </summary>
        private static ILifetimeScope _lifetimeScope;

        public static ILifetimeScope RegisterDependencies(Context applicationContext)
        {
            var builder = new ContainerBuilder();

            // There is no SingleInstance here, so each resolve creates a new ApplicationService
            // over the same captured context.
            builder.Register(c => new ApplicationService(applicationContext)).As<IApplicationService>();

            RegisterAdapters(builder);

            RegisterServices(builder);

            AutofacConfig.RegisterDependencies(builder);

            var container = builder.Build();
            _lifetimeScope = container.BeginLifetimeScope();

            return _lifetimeScope;
        }

        private static void RegisterAdapters(ContainerBuilder builder)
        {
            builder.RegisterType<DeviceAdapter>().As<IDeviceAdapter>().SingleInstance();
            builder.RegisterType<CameraAdapter>().As<ICameraAdapter>().SingleInstance();
            builder.RegisterType<CookieManagerAdapter>().As<ICookieManagerAdapter>().SingleInstance();
            builder.RegisterType<ImageAdapter>().As<IImageAdapter>().SingleInstance();
            builder.RegisterType<MediaStorageAdapter>().As<IMediaStorageAdapter>().SingleInstance();
            builder.RegisterType<ViewAdapter>().As<IViewAdapter>().SingleInstance();
        }

        private static void RegisterServices(ContainerBuilder builder)
        {
            builder.Register(c => new AndroidDevice(c.Resolve<IDeviceAdapter>()))
                .As<IPlatformIndependentDevice>().SingleInstance();

            // There is no SingleInstance here, so each resolve yields a fresh AudioService.
            builder.Register(c => new AudioService(c.Resolve<IApplicationService>())).As<IAudioService>();

            // It is registered under its concrete type only, which is how the registry below
            // resolves it. AssetUrlTransformer needs its own registration on the builder.
            builder.Register(c => new AssetRequestHandler(c.Resolve<IFileService>(), c.Resolve<AssetUrlTransformer>()))
                .SingleInstance();

            // This lambda runs on the first resolve of the singleton, so the asset handler is
            // added to the registry once.
            builder.Register(c =>
            {
                var webRequestHandlerRegistry = new WebRequestHandlerRegistry();
                webRequestHandlerRegistry.RegisterHandler(c.Resolve<AssetRequestHandler>());

                return webRequestHandlerRegistry;
            }).As<IWebRequestHandlerRegistry>().SingleInstance();

            builder.Register(c => new CookieService(c.Resolve<ICookieManagerAdapter>(), c.Resolve<IConnectionManager>()))
                .As<ICookieService>().SingleInstance();

            builder.Register(c => new CameraService(c.Resolve<ICameraAdapter>(), c.Resolve<IMediaStorageAdapter>(),
                c.Resolve<IImageAdapter>(), c.Resolve<IApplicationService>())).As<ICameraService>().SingleInstance();

            builder.Register(c => new AndroidPhotoLibrary(c.Resolve<IMessagingService>()))
                .As<IPhotoLibrary>().SingleInstance();

            builder.RegisterType<FileService>().As<IFileService>().SingleInstance();

            // IMessagingService and IBridgeFactory are resolved only when this lambda runs, so
            // they need registrations on the builder before resolution, not before this line.
            builder.Register(c => new AndroidConnectionManager(c.Resolve<IMessagingService>(), c.Resolve<IBridgeFactory>()))
                .As<IConnectionManager>().SingleInstance();

            builder.RegisterType<RemoteLogger>().As<IRemoteLogger>().SingleInstance();
        }
    }
}
