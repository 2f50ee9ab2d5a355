/*
 * Pinch gesture phase and scale, passed to the camera view model's zoom logic.
 */
using Xamarin.Forms;

namespace ObviTec.UI.Messages
{
    public class OnPinchZoomMessage
    {
        public GestureStatus Status { get; set; }
        public double Scale { get; set; }
    }
}
