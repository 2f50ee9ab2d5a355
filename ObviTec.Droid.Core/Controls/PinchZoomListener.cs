using Android.Util;
using Android.Views;
using ObviTec.Data.Services;
using ObviTec.UI.Messages;

namespace ObviTec.Droid.Core.Controls
{
    /// <summary>
    /// Reports pinch zoom as a running product of scale steps, starting from 1 for each gesture.
    /// </summary>
    public class PinchZoomListener : ScaleGestureDetector.SimpleOnScaleGestureListener
    {
        private IMessagingService _messagingService;
        
        /// <summary>
        /// The scale at the start of the pinch to zoom operation.
        /// This will likely be around 1, but not perfectly.
        /// </summary>
        private double _pinchToZoomStartScale = 0;

        /// <summary>
        /// Current scale difference for this pinch to zoom operation.
        /// Starts at 1 and scales in either direction.
        /// </summary>
        private double _pinchToZoomCurrentScale = 1;

        public PinchZoomListener()
        {
            _messagingService = Resolver.Resolve<IMessagingService>();

        }

        public override bool OnScaleBegin(ScaleGestureDetector detector)
        {
            // Stored but not used by the shown code.
            _pinchToZoomStartScale = detector.ScaleFactor;
            _pinchToZoomCurrentScale = 1; // Always start with a scale of 1

            // Send start message
            _messagingService.Send<OnPinchZoomMessage>(new OnPinchZoomMessage {Status = Xamarin.Forms.GestureStatus.Started, Scale = _pinchToZoomCurrentScale});

            return base.OnScaleBegin(detector);
        }

        public override bool OnScale(ScaleGestureDetector detector)
        {
            // ScaleFactor is the change since the last event, so the product is the total; for
            // example, 1.1 then 1.2 gives 1.32.
            _pinchToZoomCurrentScale *= detector.ScaleFactor;

            // Send update message
            _messagingService.Send<OnPinchZoomMessage>(new OnPinchZoomMessage {Status = Xamarin.Forms.GestureStatus.Running, Scale = _pinchToZoomCurrentScale});
            
            // Returning true makes the detector reset its reference span, so each ScaleFactor is
            // the change since the previous event.
            return true;
        }
    }
}
