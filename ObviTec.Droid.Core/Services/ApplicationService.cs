/*
 * Wraps the application context to answer two device questions: the default display's current
 * rotation and whether the package manager reports a camera feature.
 */
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// Application-wide Android facts read from the application context.
    /// </summary>
    public class ApplicationService : IApplicationService
    {
        public Context ApplicationContext { get; private set; }

        public ApplicationService(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public SurfaceOrientation DisplayRotation
        {
            get
            {
                // GetSystemService returns a Java object, so JavaCast is used instead of a plain
                // C# cast to reach IWindowManager.
                var windowManager = ApplicationContext.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
                return windowManager.DefaultDisplay.Rotation;
            }
        }

        public bool HasCamera
        {
            get { return ApplicationContext.PackageManager.HasSystemFeature(PackageManager.FeatureCamera); }
        }
    }
}
