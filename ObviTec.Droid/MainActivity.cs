#region Using Directives

using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Util;
using Android.Views;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ObviTec.Data.Services;
using ObviTec.Droid.Core.Services;
using ObviTec.Services;
using ObviTec.UI.Messages;

using ObviTec.Droid.Core.Messages;

#endregion

namespace ObviTec.Droid
{
    [Activity (Label = "CyvaTro Mobile", MainLauncher = true, Icon = "@drawable/icon_launcher", Theme = "@style/Theme.Splash", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation )]
	public class MainActivity : FormsApplicationActivity
    {
		protected override void OnCreate (Bundle bundle)
		{
			try
			{
				// A missing key string only skips crash reporting; startup goes on.
				Xamarin.Insights.Initialize(Resources.GetString(Resource.String.key_xamarin_insights), ApplicationContext);
			}
			catch(Android.Content.Res.Resources.NotFoundException)
			{
				//Specified key not found...
			}

			Log.Info("MainActivity.Lifecycle", "OnCreate");
			// Feature requests must come before base.OnCreate sets the content view.
			Window.RequestFeature(WindowFeatures.ActionBar);
			SetTheme(Resource.Style.MainTheme);
			
			base.OnCreate(bundle);

			// The resolver is set up and the crash handler attached only once per process; a
			// recreated activity (for example after OnDestroy with the process still alive) would
			// otherwise add a second handler and replace the resolver.
			if (!Resolver.IsInitialized())
			{
				AppDomain.CurrentDomain.UnhandledException += UnhandledException;

				Resolver.SetResolver(
					new AndroidAutofacResolver(ApplicationContext));
			}

#if DEBUG
			// Web content can be inspected in debug builds only.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
			{
				Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
			}
#endif

			// Subscribed before Forms.Init so views created while the first page loads also get
			// their StyleId copied.
			Forms.ViewInitialized += Forms_ViewInitialized;

			Forms.Init(this, bundle);
			this.LoadApplication(new App());
		}

		void Forms_ViewInitialized(object sender, ViewInitializedEventArgs e)
		{
			if (!string.IsNullOrWhiteSpace(e.View.StyleId))
			{
				// The StyleId becomes the native content description, so a view can be found by
				// that name; views without one keep their own.
				e.NativeView.ContentDescription = e.View.StyleId;
			}
		}

		protected override void OnStart()
		{
			Log.Info("MainActivity.Lifecycle", "OnStart");

			base.OnStart();
		}

		protected override void OnResume()
		{
			Log.Info("MainActivity.Lifecycle", "OnResume");

			// Needs the resolver from OnCreate, which always runs before OnResume.
			var cameraService	= Resolver.Resolve<ICameraService>();

			if(cameraService.ShouldReacquire) {
				cameraService.StartSession();
			}

			base.OnResume();
		}

		protected override void OnRestart()
		{
			Log.Info("MainActivity.Lifecycle", "OnRestart");

			base.OnRestart();
		}

		protected override void OnPause()
		{
			Log.Info("MainActivity.Lifecycle", "OnPause");

			var cameraService	= Resolver.Resolve<ICameraService>();

			// Stopping with allowReacquire lets OnResume restart the camera session through
			// ShouldReacquire, so a camera open on pause comes back on resume.
			if(cameraService.IsInitialized) {
				cameraService.StopSession(allowReacquire:true);
			}

			base.OnPause ();
		}

		protected override void OnStop()
		{
			Log.Info("MainActivity.Lifecycle", "OnStop");
			base.OnStop();
		}

		protected override void OnDestroy()
		{
			Log.Info("MainActivity.Lifecycle", "OnDestroy");

			base.OnDestroy();

			// Forms.ViewInitialized is static: a recreated activity subscribes again.
			Forms.ViewInitialized -= Forms_ViewInitialized;

			var messagingService	= Resolver.Resolve<IMessagingService>();
			// Sent after the base teardown so listeners can release app-wide state.
			messagingService.Send<OnApplicationDestroyMessage>(new OnApplicationDestroyMessage());
		}

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			var shouldPreventDefault	= false;

			if(keyCode == Keycode.Back) {
				var navigationService	= Resolver.Resolve<INavigationService>();

				// Back is swallowed when the current page sets CanGoBack to false; any other key,
				// or Back on a page that allows it, goes to the default handling.
				shouldPreventDefault	= !navigationService.CurrentPage.CanGoBack;
			}

			if(shouldPreventDefault) {
				return true;
			}
			else {
				return base.OnKeyDown(keyCode, e);
			}
		}

		void UnhandledException (object sender, UnhandledExceptionEventArgs e) 
		{
			var exception = (Exception)e.ExceptionObject;

			Console.WriteLine(exception.ToString ());
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			Console.WriteLine("OnActivityResult :: requestCode: {0} // resultCode: {1} // data: {2}", requestCode, resultCode.ToString(), data?.Data?.ToString());

			var messagingService = Resolver.Resolve<IMessagingService>();
			messagingService.Send<ActivityResultMessage>(new ActivityResultMessage() { RequestCode = requestCode, ResultCode = resultCode, Intent = data });
		}
    }
}
