/*
 * A payload of a device string and message text, plus a POST type that sends it to the relative
 * path api/log/info/ through HttpPostBase.
 */
using ObviTec.UI.Models;
using ObviTec.Data.Models;

namespace ObviTec.UI.Models
{
    public class RemoteLoggingMessage
    {
        public string Device { get; set; }
        public string Message { get; set; }
    }

    public class RemoteLogInfoPost : HttpPostBase<RemoteLoggingMessage>
    {
        public override string Query
        {
            get
            {
                return "api/log/info/";
            }
        }
    }
}
