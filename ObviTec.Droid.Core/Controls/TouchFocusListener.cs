/*
 * Turns a confirmed single tap into an OnTouchFocusMessage carrying the tap position in the view's
 * own coordinates. CameraPreview receives that message and converts it into a focus area.
 */
using Android.Util;
using Android.Views;
using ObviTec.Data.Services;
using ObviTec.UI.Messages;

namespace ObviTec.Droid.Core.Controls
{
    public class TouchFocusListener : GestureDetector.SimpleOnGestureListener
    {
        private IMessagingService _messagingService;

        public TouchFocusListener()
        {
            _messagingService = Resolver.Resolve<IMessagingService>();
        }

        /// <summary>
        /// Fires only once the detector rules out a double tap, so a double tap sends no focus
        /// message. Returning true marks the tap consumed.
        /// </summary>
        public override bool OnSingleTapConfirmed(MotionEvent e)
        {                      
            Log.Info("CameraPreview", "[TouchToFocus] position: {0}x{1}", e.GetX(), e.GetY());
            _messagingService.Send<OnTouchFocusMessage>(new OnTouchFocusMessage {X = e.GetX(), Y = e.GetY()});
            
            return true;
        }
    }
}
