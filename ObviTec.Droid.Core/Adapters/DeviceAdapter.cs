/*
 * Exposes the device's Android release version string through IDeviceAdapter.
 */
using Android.OS;

namespace ObviTec.Droid.Core.Adapters
{
    public class DeviceAdapter : IDeviceAdapter
    {
        public string OSVersion => Build.VERSION.Release;
    }
}
