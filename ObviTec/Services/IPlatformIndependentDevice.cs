/*
 * Declares dispatching an action to the main thread, the target platform, and the operating system
 * version.
 */
using System;
using Xamarin.Forms;

namespace ObviTec.Services
{
    public interface IPlatformIndependentDevice
    {
        void BeginInvokeOnMainThread(Action action);

        TargetPlatform OS { get; }

        System.Version OSVersion { get; }
    }
}
