/*
 * Abstracts reading the operating system version string of the device.
 */
namespace ObviTec.Droid.Core.Adapters
{
    public interface IDeviceAdapter
    {
        string OSVersion { get; }
    }
}
