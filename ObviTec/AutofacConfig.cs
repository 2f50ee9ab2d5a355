/*
 * Registers the app's services, commands, pages and bridge request handlers with an Autofac
 * container builder. Services and commands are single shared instances, while pages and view
 * models are created anew on every resolve. View models and the bridge dispatcher receive the
 * Command property of command singletons, so view model instances share the same command objects.
 * Registration lambdas run only when a type is resolved, not during registration.
 */
namespace ObviTec
{
	using Autofac;
	using Services;
	using UI.Commands;
	using UI.ViewModels;
	using UI.Views;
	using BridgeLoader;
	using Data.Services;

	public static class AutofacConfig
	{
		public static void RegisterDependencies(ContainerBuilder builder)
		{
			// Built by a lambda with explicit arguments; as a single instance, the settings file
			// is read once per container, when IAppSettings is first resolved.
			builder.Register(c => new AppSettings(c.Resolve<IFileService>(), c.Resolve<IJsonService>())).As<IAppSettings>().SingleInstance();
			RegisterServices(builder);
			RegisterCommands(builder);
			RegisterPages(builder);
			RegisterBridgeCommandHandlers(builder);
			// Called last: under Autofac's default, a later registration for the same service
			// overrides an earlier one, so anything the bridge loader registers for these services
			// takes precedence.
			BridgeAutofacConfig.RegisterDependencies(builder);
		}

		private static void RegisterServices(ContainerBuilder builder)
		{
			builder.RegisterType<InsightsService>().As<IInsightsService>().SingleInstance();
			builder.RegisterType<TimeoutService>().As<ITimeoutService>().SingleInstance();

			// Resolves IMessagingService, which is registered just below; order within the builder
			// does not matter, because the lambda runs at resolve time.
			builder.Register(c => new NavigationService(c.Resolve<IMessagingService>(), c.Resolve<IPlatformIndependentDevice>()))
				.As<INavigationService>().SingleInstance();

			builder.RegisterType<MessagingService>().As<IMessagingService>().SingleInstance();

			builder.RegisterType<JsonService>().As<IJsonService>().SingleInstance();

			builder.Register(c => new HttpUtilityService(c.Resolve<IJsonService>())).As<IHttpUtilityService>().SingleInstance();

			// RegisterType lets Autofac choose the constructor by reflection, unlike the lambda
			// registrations that spell out each argument.
			builder.RegisterType<RestClient>().As<IRestClient>().SingleInstance();

			builder.RegisterType<CyvaTroVersion>().As<ICyvaTroVersion>().SingleInstance();

			builder.Register(c => new ServerOptionsService(c.Resolve<IConnectionManager>(), c.Resolve<IRestClient>()))
				.As<IServerOptionsService>().SingleInstance();

			// Registered without As, so it can be resolved only by its concrete type; the same
			// holds for every command and page registered below.
			builder.Register(c => new AssetUrlTransformer(c.Resolve<IHttpUtilityService>()))
				.SingleInstance();
		}

		private static void RegisterCommands(ContainerBuilder builder)
		{
			// Each command object is a singleton whose Command property is what view models and
			// the dispatcher consume, so ShowBookmarksCommand, for example, backs both
			// HomePageViewModel and the ShowServerListBridgeRequest handler.
			builder.Register(c => new ShowBookmarksCommand(c.Resolve<IMessagingService>()))
				.SingleInstance();

			builder.Register(c => new ShowBookmarkActionsCommand(c.Resolve<INavigationService>(), c.Resolve<IMessagingService>()))
				.SingleInstance();

			builder.Register(c => new ConnectToServerCommand(c.Resolve<IAppSettings>(), c.Resolve<IMessagingService>(),
				c.Resolve<IConnectionManager>())).SingleInstance();

			builder.Register(c => new AddBookmarkCommand(c.Resolve<IMessagingService>()))
				.SingleInstance();

			builder.Register(c => new CreateBookmarkCommand(c.Resolve<IAppSettings>(), c.Resolve<IMessagingService>(),
				c.Resolve<INavigationService>(), c.Resolve<IConnectionManager>())).SingleInstance();

			builder.Register(c => new EditBookmarkCommand(c.Resolve<IMessagingService>())).SingleInstance();

			builder.Register(c => new SaveBookmarkCommand(c.Resolve<IAppSettings>(), c.Resolve<IMessagingService>(),
				c.Resolve<INavigationService>(), c.Resolve<IConnectionManager>())).SingleInstance();

			builder.Register(c => new DeleteBookmarkCommand(c.Resolve<IPlatformIndependentDevice>(),
				c.Resolve<INavigationService>(), c.Resolve<IAppSettings>(), c.Resolve<IMessagingService>())).SingleInstance();

			builder.Register(c => new WebViewGoBackCommand(c.Resolve<IMessagingService>())).SingleInstance();

			builder.Register(c => new WebViewGoForwardCommand(c.Resolve<IMessagingService>())).SingleInstance();

			builder.Register(c => new ShowCameraCommand(c.Resolve<IMessagingService>(), c.Resolve<INavigationService>()))
				.SingleInstance();

			builder.Register(c => new CloseCameraCommand(c.Resolve<IMessagingService>()))
				.SingleInstance();

			builder.Register(c => new TakePictureCommand(c.Resolve<INavigationService>(), c.Resolve<IMessagingService>(),
				c.Resolve<ICameraService>())).SingleInstance();

			builder.Register(c => new HandleCameraErrorCommand(c.Resolve<INavigationService>())).SingleInstance();

			builder.Register(c => new ShowPhotoLibraryCommand(c.Resolve<IPhotoLibrary>()))
				.SingleInstance();

			builder.Register(c => new NextFlashModeCommand(c.Resolve<IMessagingService>(), c.Resolve<ICameraService>()))
				.SingleInstance();

			builder.Register(c => new ShowKeyboardOnFocusCommand(c.Resolve<IMessagingService>()))
				.SingleInstance();

			builder.Register(c => new WebViewStopNavigationCommand(c.Resolve<IMessagingService>())).SingleInstance();

			// Takes no dependencies but is still a singleton, so repeated resolves return one
			// instance.
			builder.Register(c => new RemoteConsoleLoggerCommand()).SingleInstance();

			builder.Register(c => new InvalidateServerOptionsCommand(c.Resolve<IServerOptionsService>())).SingleInstance();
		}

		private static void RegisterPages(ContainerBuilder builder)
		{
			// InstancePerDependency gives a fresh page on every resolve; the page receives its
			// view model's type, not an instance.
			builder.Register(c => new HomePage(typeof(HomePageViewModel), c.Resolve<IMessagingService>()))
				.InstancePerDependency();

			// Each new view model gets the same shared ICommand objects, because resolving a
			// command singleton again returns the instance already built and only its Command
			// property is passed in.
			builder.Register(c => new HomePageViewModel(c.Resolve<IAppSettings>(), c.Resolve<IMessagingService>(),
				c.Resolve<IConnectionManager>(), c.Resolve<ConnectToServerCommand>().Command,
				c.Resolve<ShowBookmarksCommand>().Command, c.Resolve<WebViewGoBackCommand>().Command,
				c.Resolve<WebViewGoForwardCommand>().Command))
				.InstancePerDependency();

			builder.Register(c => new ConnectingToServerPage(typeof(ConnectingToServerPageViewModel)))
				.InstancePerDependency();

			builder.Register(c => new ConnectingToServerPageViewModel(c.Resolve<IPlatformIndependentDevice>(), c.Resolve<ITimeoutService>(),
				c.Resolve<WebViewStopNavigationCommand>().Command))
				.InstancePerDependency();

			builder.Register(c => new BookmarksPage(typeof(BookmarksPageViewModel)))
				.InstancePerDependency();

			// The connect command here is the same instance HomePageViewModel gets, so both pages
			// trigger identical connect logic.
			builder.Register(c => new BookmarksPageViewModel(c.Resolve<IAppSettings>(), c.Resolve<IMessagingService>(),
				c.Resolve<ShowBookmarkActionsCommand>().Command, c.Resolve<ConnectToServerCommand>().Command,
				c.Resolve<AddBookmarkCommand>().Command, c.Resolve<EditBookmarkCommand>().Command,
				c.Resolve<DeleteBookmarkCommand>().Command))
				.InstancePerDependency();

			builder.Register(c => new AddBookmarkPage(typeof(AddBookmarkPageViewModel), c.Resolve<IMessagingService>()))
				.InstancePerDependency();

			builder.Register(c => new AddBookmarkPageViewModel(c.Resolve<CreateBookmarkCommand>().Command))
				.InstancePerDependency();

			builder.Register(c => new EditBookmarkPage(typeof(EditBookmarkPageViewModel), c.Resolve<IMessagingService>()))
				.InstancePerDependency();

			builder.Register(c => new EditBookmarkPageViewModel(c.Resolve<SaveBookmarkCommand>().Command))
				.InstancePerDependency();

			builder.Register(c => new CameraPage(typeof(CameraPageViewModel)))
				.InstancePerDependency();

			builder.Register(c => new CameraPageViewModel(c.Resolve<IMessagingService>(), c.Resolve<ICameraService>(),
				c.Resolve<ITimeoutService>(), c.Resolve<TakePictureCommand>().Command, c.Resolve<HandleCameraErrorCommand>().Command,
				c.Resolve<NextFlashModeCommand>().Command))
				.InstancePerDependency();
		}

		private static void RegisterBridgeCommandHandlers(ContainerBuilder builder)
		{
			// The dispatcher, with all its handlers, is built once, on the first resolve of
			// IBridgeRequestDispatcher, and that resolve also builds each command singleton it
			// maps.
			builder.Register(c =>
			{
				var dispatcher = new BridgeRequestDispatcher();

				// Pairs each bridge request message type with the Command of its command
				// singleton; adding a request means adding its command registration above and a
				// line here.
				dispatcher.RegisterCommandHandler<Data.Messages.Camera.ShowCameraBridgeRequest>(c.Resolve<ShowCameraCommand>().Command);
				dispatcher.RegisterCommandHandler<Data.Messages.Camera.CloseCameraBridgeRequest>(c.Resolve<CloseCameraCommand>().Command);
				dispatcher.RegisterCommandHandler<Data.Messages.PhotoLibrary.ShowPhotoLibraryBridgeRequest>(c.Resolve<ShowPhotoLibraryCommand>().Command);
				dispatcher.RegisterCommandHandler<Data.Messages.Keyboard.ShowKeyboardOnFocusBridgeRequest>(c.Resolve<ShowKeyboardOnFocusCommand>().Command);
				dispatcher.RegisterCommandHandler<Data.Messages.ServerList.ShowServerListBridgeRequest>(c.Resolve<ShowBookmarksCommand>().Command);
				dispatcher.RegisterCommandHandler<Data.Messages.RemoteConsoleLogger.RemoteConsoleLoggerBridgeRequest>(c.Resolve<RemoteConsoleLoggerCommand>().Command);
				dispatcher.RegisterCommandHandler<Data.Messages.ServerOptions.InvalidateServerOptionsBridgeRequest>(c.Resolve<InvalidateServerOptionsCommand>().Command);

				return dispatcher;
			}).As<IBridgeRequestDispatcher>().SingleInstance();
		}
	}
}
