/*
 * Empty message type with no payload; its type alone is the signal.
 */
namespace ObviTec.UI.Messages
{
    public class WebViewGoBackMessage
    {
    }
}
