using System;
using ObviTec.Droid.Core.Adapters;
using ObviTec.Services;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// The Android device; its version comes from the release string, such as "9" or "8.1.0".
    /// </summary>
    public class AndroidDevice : PlatformIndependentDevice
    {
        private IDeviceAdapter _deviceAdapter;

        public AndroidDevice(IDeviceAdapter deviceAdapter)
        {
            _deviceAdapter = deviceAdapter;
        }

        public override Version OSVersion
        {
            get
            {
                var release = _deviceAdapter.OSVersion;
                Version version;
                // Version needs at least two parts, so a release such as "9" is read as 9.0.
                return Version.TryParse(release.Contains(".") ? release : release + ".0", out version) ? version : new Version(0, 0);
            }
        }
    }
}
