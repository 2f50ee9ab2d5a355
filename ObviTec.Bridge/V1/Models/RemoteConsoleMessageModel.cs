/*
 * Model holding a single message string and no other fields.
 */
namespace ObviTec.Bridge.V1.Models
{
    public class RemoteConsoleMessageModel
    {
        public string Message { get; set; }
    }
}
