/*
 * Shows a camera's live preview in a SurfaceView it wraps. It sizes and centers that surface to
 * the aspect ratio of the supported preview size nearest in area to the view. Taps and pinches on
 * the surface go to gesture listeners that post messages. The tap message comes back here while
 * the surface exists, is turned into a focus area in the camera's -1000..1000 space, and starts an
 * autofocus run. The surface holder callbacks drive the camera: creation attaches the display,
 * each change restarts the preview with the current size and rotation, and destruction stops it. A
 * null CameraService turns every camera step into a no-op, leaving a blank view.
 */
using System;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.IO;
using ObviTec.Data.Services;
using ObviTec.Droid.Core.Adapters;
using ObviTec.Droid.Core.Services;
using ObviTec.UI.Messages;
using Size = System.Drawing.Size;

namespace ObviTec.Droid.Core.Controls
{
    /// <inheritdoc />
    /// <summary>
    /// Camera preview.
    /// </summary>
    public class CameraPreview : ViewGroup, ISurfaceHolderCallback, Android.Hardware.Camera.IAutoFocusCallback
    {       
        /// <summary>
        /// Null when the renderer has no usable camera. It is checked before every camera call,
        /// directly or by the caller.
        /// </summary>
        private CameraService _cameraService;

        private ISurfaceViewAdapter _surfaceViewAdapter;
        private ISurfaceHolder _surfaceHolder;
       
        /// <summary>
        /// Chosen in OnMeasure from the camera's supported sizes. It stays Size.Empty (0x0) until
        /// then, and OnLayout treats that as "fill with the view's own aspect".
        /// </summary>
        protected Size _previewSize;
      
        private GestureDetector _touchFocusDetector;
        private ScaleGestureDetector _pinchZoomDetector;

        public CameraPreview(Context context, CameraService cameraService) : base(context)
        {
            _cameraService = cameraService;
                                    
            var viewAdapter = Resolver.Resolve<IViewAdapter>();
            _surfaceViewAdapter = viewAdapter.GetSurfaceView(context);
            AddView(_surfaceViewAdapter.SurfaceView);
            
            _touchFocusDetector = new Android.Views.GestureDetector(context, new TouchFocusListener());
            _pinchZoomDetector = new Android.Views.ScaleGestureDetector(context, new PinchZoomListener());
            _surfaceViewAdapter.SurfaceView.Touch += OnTouch;
            
            // Optimization: Don't need to create and manage another buffer
            _surfaceHolder = _surfaceViewAdapter.SurfaceView.Holder;
            // Registers this object as the holder callback, so SurfaceCreated, SurfaceChanged and
            // SurfaceDestroyed drive the preview.
            _surfaceHolder.AddCallback(this);
        }

        /// <summary>
        /// Called from SurfaceCreated and paired with UnsubscribeFromMessages in SurfaceDestroyed,
        /// so taps refocus only while the surface exists.
        /// </summary>
        private void SubscribeToMessages()
        {
            var messagingService = Resolver.Resolve<IMessagingService>();
            
            // Touch focus
            messagingService.Subscribe<OnTouchFocusMessage>(this, (message) =>
            {
                TouchToFocus(message.X, message.Y);
            });
        }

        private void UnsubscribeFromMessages()
        {
            var messagingService = Resolver.Resolve<IMessagingService>();
            messagingService.Unsubscribe<OnTouchFocusMessage>(this);
        }

        /// <summary>
        /// Called when there is a touch event on the preview.
        /// Sends message to starts a "touch to focus" operation.
        /// </summary>
        protected void OnTouch(object sender, View.TouchEventArgs e)
        {
            // Both detectors see every event. The tap detector's listener posts a focus message
            // and the scale detector's listener posts zoom messages; neither acts on the camera
            // here.
            _touchFocusDetector.OnTouchEvent(e.Event);
            _pinchZoomDetector.OnTouchEvent(e.Event);
        }

        private void TouchToFocus(float x, float y)
        {            
            if ((_cameraService == null) || !_cameraService.IsCameraReady)
            {
                return;    
            }
            
            Log.Info("CameraPreview", "[TouchToFocus] position: {0}x{1}", x, y);
            // Any running focus is cancelled before the new area is set and a fresh autofocus
            // starts.
            _cameraService.CancelAutoFocus();

            // The API (Camera.Area) will transform the coordinates, so they need to be from -1000 to
            // 1000 for some reason. Normalize between 0 and 2000 first. Then subtract 1000 to
            // get the correct offset in the API.
            var focusArea = new Rect(
                ((int)(x - 100) * 2000 / _surfaceViewAdapter.Width - 1000),
                ((int)(y - 100) * 2000 / _surfaceViewAdapter.Height - 1000),
                ((int)(x + 100) * 2000 / _surfaceViewAdapter.Width - 1000),
                ((int)(y + 100) * 2000 / _surfaceViewAdapter.Height - 1000));

            // Make sure the area lies within the allowable range on the camera.
            int offset = 10;
            // The area is a square 200 view pixels across around the tap. Each edge outside
            // -1000..1000 shifts the whole rectangle back inside by the overshoot plus 10, keeping
            // its size. Example on a 1000x2000 surface: a tap at (500, 1000) gives (-200, -100,
            // 200, 100), which is unchanged. A tap at (20, 1000) gives Left -1160 and Right -760,
            // which this step shifts by 170 to -990 and -590.
            if (focusArea.Left < -1000)
            {
                int adjustment = (-1000) - focusArea.Left + offset;
                focusArea.Left += adjustment;
                focusArea.Right += adjustment;
            }

            if (focusArea.Right > 1000)
            {
                int adjustment = focusArea.Right - 1000 + offset;
                focusArea.Left -= adjustment;
                focusArea.Right -= adjustment;
            }

            // The same overshoot-plus-10 shift, applied vertically.
            if (focusArea.Top < -1000)
            {
                int adjustment = (-1000) - focusArea.Top + offset;
                focusArea.Top += adjustment;
                focusArea.Bottom += adjustment;
            }

            if (focusArea.Bottom > 1000)
            {
                int adjustment = focusArea.Bottom - 1000 + offset;
                focusArea.Top -= adjustment;
                focusArea.Bottom -= adjustment;
            }

            Log.Info("CameraPreview", "[TouchToFocus] target: ({0}, {1})x({2}, {3})", focusArea.Left, focusArea.Top, focusArea.Right, focusArea.Bottom);
            	
            _cameraService.SetFocusArea(focusArea);
            // Passing this object makes OnAutoFocus receive the result of this run.
            _cameraService.StartAutoFocus(this);
        }

        /// <summary>
        /// Callback for when the auto focus completes. Resumes continuous focusing if enabled.
        /// </summary>
        public void OnAutoFocus(bool success, Android.Hardware.Camera camera)
        {
            // Ignores results that arrive once the camera service is gone or no longer
            // initialized.
            if ((_cameraService == null) || !_cameraService.IsInitialized)
            {
                return;    
            }
            
            Log.Info("CameraPreview", "[AutoFocus] success: {0}", success);
            
            // On failure nothing else happens. Only a success switches back to continuous focus
            // and plays the focus sound.
            if (!success)
            {
                return;
            }

            _cameraService.SetContinuousFocus();
            
            var audioService = Resolver.Resolve<IAudioService>();
            audioService.PlayAutoFocusEffect();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Without a camera, measuring falls back to the ViewGroup default and the preview size
            // stays empty.
            if (_cameraService == null)
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                return;
            }
            
            // With an exact spec the view takes that size. Otherwise it takes at most the
            // suggested minimum.
            var width = ResolveSize(this.SuggestedMinimumWidth, widthMeasureSpec);
            var height = ResolveSize(this.SuggestedMinimumHeight, heightMeasureSpec);
            SetMeasuredDimension(width, height);

            // A zero dimension keeps the previously chosen preview size.
            if (width == 0 || height == 0)
            {
                return;
            }

            if (_cameraService.SupportedPreviewSizes != null)
            {
                _previewSize = GetPreviewSize(width, height);
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            // Returning here leaves the child where the last layout put it.
            if (!changed)
            {
                // Configuration unchanged
                return;
            }
            
            // Child 0 is the SurfaceView added in the constructor.
            if (this.ChildCount <= 0) {
                return;
            }

            var child = GetChildAt(0);

            var width = right - left;
            var height = bottom - top;

            // Nothing to lay out in an empty view.
            if (width == 0 || height == 0)
            {
                return;
            }

            // Center the child SurfaceView within the parent, at the chosen preview size's aspect
            // ratio. The camera's sizes are landscape; shown upright, the preview is portrait in
            // a portrait view.
            int previewWidth = width;
            int previewHeight = height;
            if (!_previewSize.IsEmpty)
            {
                previewWidth = height > width ? _previewSize.Height : _previewSize.Width;
                previewHeight = height > width ? _previewSize.Width : _previewSize.Height;
            }

            int newWidth;
            // Compares aspect ratios by cross-multiplying. If the view is relatively wider than
            // the preview, the child keeps full height and is narrowed and centered horizontally;
            // otherwise it keeps full width and is centered vertically. Example: a 1080x2160 view
            // with a 1920x1080 preview size uses 1080x1920. Since 1080*1920 is not above
            // 2160*1080, newHeight = 1920*1080/1080 = 1920 and the child spans 120 to 2040.
            if (width * previewHeight > height * previewWidth) // Need to scale width
            {
                newWidth = (previewWidth * height) / previewHeight;
                child.Layout((width - newWidth) / 2, 0, (width + newWidth) / 2, height);
            }
            else // Need to scale height
            {
                int newHeight = (previewHeight * width) / previewWidth;
                child.Layout(0, (height - newHeight) / 2, width, (height + newHeight) / 2);
            }
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            // Subscribes before the camera check, so it stays paired with the unsubscribe in
            // SurfaceDestroyed. Without a camera, TouchToFocus then ignores taps.
            SubscribeToMessages();
            
            if (_cameraService == null)
            {
                return;
            }
            
            try {
                // Only attaches the surface here. The preview itself is started in SurfaceChanged,
                // which Android calls at least once after creation.
                _cameraService.SetPreviewDisplay(holder);
            } catch (IOException ex) {
                Log.Error("CameraPreview", "IOException caused by setPreviewDisplay()", ex);
                // A preview with no display stays blank, so the camera page reports the error.
                Resolver.Resolve<IMessagingService>().Send(new OnCameraErrorMessage { ErrorDescription = ex.Message });
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            UnsubscribeFromMessages();
            
            if (_cameraService == null)
            {
                return;
            }
            
            if (_cameraService.IsCameraOpen)
            {
                _cameraService.StopPreview();
            }
        }

        public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
        {
            if ((_cameraService == null) || !_cameraService.IsCameraOpen)
            {
                return;
            }
            
            Log.Info("CameraPreview", "Stopping preview");
            // The preview is stopped, then resized, rotated and relaid out, then started again, so
            // each surface change restarts it with current values.
            _cameraService.StopPreview();
            _cameraService.SetPreviewSize(_previewSize.Width, _previewSize.Height);
            SetCameraDisplayOrientation();
            // Re-runs OnMeasure and OnLayout, which re-choose the preview size and recenter the
            // surface.
            this.RequestLayout();

            Log.Info("CameraPreview", "Starting preview");
            _cameraService.StartPreview();
        }

        private void LogSupportedPreviewSizes()
        {
            if (_cameraService == null)
            {
                return;
            }
            
            if ((_cameraService.SupportedPreviewSizes == null) || (_cameraService.SupportedPreviewSizes.Count == 0)) {
                Log.Error("CameraPreview", "No supported preview sizes.");
                return;
            }
            
            foreach (var previewSize in _cameraService.SupportedPreviewSizes)
            {
                Log.Info("CameraPreview", "Supported preview size: {0}x{1}", previewSize.Width, previewSize.Height);
            }
        }

        /// <summary>
        /// Picks the supported size whose pixel count is closest to the view's, ignoring aspect
        /// ratio. On ties the first size wins because the comparison is strict. Example: a
        /// 1080x1920 view (2,073,600 pixels) picks 1920x1080 over 1280x720. An empty list returns
        /// Size.Empty.
        /// </summary>
        private Size GetPreviewSize(int width, int height)
        {
            int viewArea = width * height;
            Size bestSize = Size.Empty;
            int smallestDelta = int.MaxValue;
            
            foreach (var previewSize in _cameraService.SupportedPreviewSizes)
            {
                int previewArea = previewSize.Width * previewSize.Height;
                int delta = System.Math.Abs(viewArea - previewArea);
                if (delta < smallestDelta)
                {
                    smallestDelta = delta;
                    bestSize = previewSize;
                }
            }
            
            return bestSize;
        }
        
        private void SetCameraDisplayOrientation()
        {
            if (_cameraService == null)
            {
                return;
            }
            
            var applicationService = Resolver.Resolve<IApplicationService>();
            var rotation = applicationService.DisplayRotation;
            int degrees = 0;
            
            // Any other rotation value leaves degrees at 0.
            switch (rotation)
            {
                case SurfaceOrientation.Rotation0:
                    degrees = 0;
                    break;
                case SurfaceOrientation.Rotation90:
                    degrees = 90;
                    break;
                case SurfaceOrientation.Rotation180:
                    degrees = 180;
                    break;
                case SurfaceOrientation.Rotation270:
                    degrees = 270;
                    break;
            }

            int result;
            // Combines the sensor orientation with the screen rotation. Back camera: (90 - 90 +
            // 360) % 360 = 0 for sensor 90 with the screen at 90. Front camera: sensor 270 at
            // rotation 0 gives 270, and the mirror step turns it into (360 - 270) % 360 = 90.
            if (_cameraService.GetFacing() == CameraFacing.Front)
            {
                result = (_cameraService.GetOrientation() + degrees)%360;
                result = (360 - result)%360;  // compensate the mirror
            }
            else
            {  
                result = (_cameraService.GetOrientation() - degrees + 360)%360;
            }        
            
            _cameraService.SetDisplayOrientation(result);
        }
    }
}
