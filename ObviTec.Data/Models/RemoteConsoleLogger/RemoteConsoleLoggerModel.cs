/*
 * Plain data holder with a single Message string and no behavior.
 */
namespace ObviTec.Data.Models.RemoteConsoleLogger
{
    public class RemoteConsoleLoggerModel
    {
        public string Message { get; set; }
    }
}
