/*
 * Base for the per-platform device service: subclasses supply OSVersion, while OS and main-thread
 * dispatch forward to Xamarin.Forms Device.
 */
namespace ObviTec.Services
{
    using System;

    using Xamarin.Forms;

    public abstract class PlatformIndependentDevice : IPlatformIndependentDevice
    {
        public abstract Version OSVersion { get; }

        public TargetPlatform OS
        {
            get
            {
                return Device.OS;
            }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }
    }
}
