/*
 * Empty message type carrying no data; receiving it is the signal.
 */
namespace ObviTec.UI.Messages
{
    public class NativeGoBackMessage
    {
    }
}
