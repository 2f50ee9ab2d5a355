/*
 * Contract for the application context, the current display rotation and whether a camera exists.
 */
using Android.Content;
using Android.Views;

namespace ObviTec.Droid.Core.Services
{
    public interface IApplicationService
    {
        Context ApplicationContext { get; }

        SurfaceOrientation DisplayRotation { get; }
        bool HasCamera { get; }
    }
}
