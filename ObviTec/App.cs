/*
 * Resolves the bridge dispatcher only so it gets built, then makes a resolved HomePage the
 * navigation start page and shows the navigation service's MainPage.
 */
namespace ObviTec
{
	using Data.Services;
	using UI.Views;
	using Xamarin.Forms;
	using Services;

	public class App : Application
	{
		public App()
		{
			Resolver.Resolve<IBridgeRequestDispatcher>();
			var navigationService = Resolver.Resolve<INavigationService>();
			navigationService.StartPage = Resolver.Resolve<HomePage>();
			MainPage = navigationService.MainPage;
		}

		protected override void OnStart()
		{
		}

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{
		}
	}
}
