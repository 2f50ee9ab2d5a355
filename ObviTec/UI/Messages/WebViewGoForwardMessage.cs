/*
 * Empty message type with no payload; receiving it is the signal.
 */
namespace ObviTec.UI.Messages
{
    public class WebViewGoForwardMessage
    {
    }
}
