/*
 * Carries a description; the home view model clears ServerUrl when it arrives.
 */
namespace ObviTec.UI.Messages
{
    public class OnWebNavigationStoppedMessage
    {
        public string Description { get; set; }
    }
}
