/*
 * Writes each message to the Android log at Info level under the tag "RemoteLogger".
 */
using Android.Util;
using ObviTec.Services;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// Remote logger.
    /// </summary>
    public class RemoteLogger : IRemoteLogger
    {
        public void Log(string message)
        {
            Android.Util.Log.Info("RemoteLogger", message);
        }
    }
}
