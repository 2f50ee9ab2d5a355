/*
 * Lazily builds one Autofac container on the first GetLifetimeScope call and hands out a new child
 * lifetime scope on every call. The bridge script loader is shared across the whole container,
 * while the bridge and each module exist once per scope, so disposing a scope disposes them and
 * ends their message subscriptions.
 */
using System.Reflection;
using Autofac;
using ObviTec.Bridge.V1.Modules;
using ObviTec.Bridge.V1.Services;

namespace ObviTec.Bridge.V1
{
	public static class BridgeInterfaceAutofacConfig
	{
		private static IContainer Container;

		//- Public Methods ---------------
		public static ILifetimeScope GetLifetimeScope()
		{
			// Container stays null until the first call; later calls skip registration and reuse
			// the built container.
			if(Container == null)
			{
				RegisterDependencies();
			}

			return Container.BeginLifetimeScope();
		}

		//- Private Methods ---------------
		private static void RegisterDependencies()
		{
			var builder = new ContainerBuilder();
			RegisterServices(builder);
			RegisterBridgeModules(builder);
			Container = builder.Build();
		}

		private static void RegisterServices(ContainerBuilder builder)
		{
			builder.RegisterType<BridgeJavascriptLoader>().SingleInstance();
			// Messaging, JSON and URL-query services come from the separate data-layer Resolver,
			// not this container; the assembly passed is the one scanned for module types.
			builder.Register(c => new NativeWebBridge(Data.Services.Resolver.Resolve<Data.Services.IMessagingService>(),
													  Data.Services.Resolver.Resolve<Data.Services.IJsonService>(),
													  Data.Services.Resolver.Resolve<Data.Services.IHttpUtilityService>(),
													  c.Resolve<BridgeJavascriptLoader>(),
													  typeof(NativeWebBridge).GetTypeInfo().Assembly
													  )).As<INativeWebBridge>()
													  .InstancePerLifetimeScope();
		}

		private static void RegisterBridgeModules(ContainerBuilder builder)
		{
			builder.RegisterType<Camera>().InstancePerLifetimeScope();
			builder.RegisterType<PhotoLibrary>().InstancePerLifetimeScope();
			builder.RegisterType<Keyboard>().InstancePerLifetimeScope();
			builder.RegisterType<RemoteConsoleLogger>().InstancePerLifetimeScope();
			builder.RegisterType<ServerList>().InstancePerLifetimeScope();
			builder.RegisterType<ServerOptions>().InstancePerLifetimeScope();
			builder.RegisterType<ViewPort>().InstancePerLifetimeScope();
		}
	}
}
