/*
 * Adds no members; any payload goes through the inherited Model property.
 */
namespace ObviTec.Data.Messages.Keyboard
{
    public class ShowKeyboardOnFocusBridgeRequest : BridgeRequestBase
    {
    }
}
