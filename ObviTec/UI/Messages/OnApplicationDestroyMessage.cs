/*
 * Empty signal; the home view model resets ServerUrl to null on it.
 */
namespace ObviTec.UI.Messages
{
    public class OnApplicationDestroyMessage
    {
    }
}
