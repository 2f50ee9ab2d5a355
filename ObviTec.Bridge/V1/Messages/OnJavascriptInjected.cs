/*
 * Empty message class that carries no data, so its type alone is the message.
 */
namespace ObviTec.Bridge.V1.Messages
{
    public class OnJavascriptInjected
    {
    }
}
