/*
 * Carries a touch position as a pair of float coordinates, X and Y.
 */
namespace ObviTec.UI.Messages
{
    public class OnTouchFocusMessage
    {
        public float X { get; set; }
        public float Y { get; set; }
    }
}
