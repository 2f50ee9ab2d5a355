/*
 * Declares logging a single message string through a remote logger.
 */
namespace ObviTec.Services
{
    public interface IRemoteLogger
    {
        void Log(string message);
    }
}
