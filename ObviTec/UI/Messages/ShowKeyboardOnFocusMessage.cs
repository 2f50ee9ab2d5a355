/*
 * Carries a single IsEnabled flag as its only payload.
 */
namespace ObviTec.UI.Messages
{
    public class ShowKeyboardOnFocusMessage
    {
        public bool IsEnabled { get; set; }
    }
}
