/*
 * Exposes camera state to the page: a busy flag, the flash mode, and a clamped zoom level with a
 * tooltip that hides itself. OnAppearing subscribes to camera messages, shows any stored camera
 * error again, and then reads flash and zoom support from the camera service. OnDisappearing
 * removes the same subscriptions, so the two calls must come in pairs. Zoom changes from the tap
 * handlers and pinch messages all go through ZoomLevel, which pushes the level to the camera
 * service and formats the camera's zoom value for display. The timeout service drives two timers:
 * three seconds for the tooltip and five seconds for the busy flag.
 */
namespace ObviTec.UI.ViewModels
{
    using System;
    using System.Windows.Input;

    using ObviTec.Data.Services;
    using ObviTec.Services;
    using ObviTec.UI.Messages;
    using ObviTec.UI.Models;

    using Xamarin.Forms;

    public class CameraPageViewModel : ViewModelBase
    {
        #region Fields

        private IMessagingService _messagingService;

        private ICameraService _cameraService;
        private ITimeoutService _timeoutService;

        /// <summary>
        /// These defaults give a 0 to 1 zoom range until UpdateZoom reads the camera's real limits.
        /// </summary>
        private int _maxZoom = 1;
        private string _zoomLevelDisplay = "x1.0";

        private bool _isCameraBusy;
        private FlashMode _flashMode;

        private bool _supportsZoom;
        private int _minZoom;
        private int _zoomLevel;
        /// <summary>
        /// The pending timer that hides the tooltip; it is null when no timer is running, and each
        /// zoom change replaces it.
        /// </summary>
        private TimeoutHandle _zoomLevelTooltipTimeoutHandle;
        private bool _showZoomLevelTooltip;

        /// <summary>
        /// Set only by the error handler below. A non-blank value makes every later OnAppearing run
        /// HandleCameraError again.
        /// </summary>
        private string _cameraError;
        /// <summary>
        /// The zoom level captured when a pinch starts; each running pinch offsets from this value,
        /// not from the previous step.
        /// </summary>
        private int _startZoomLevel;

        #endregion

        #region Properties

        public ICommand TakePicture { get; protected set; }
        public ICommand HandleCameraError { get; protected set; }
        public ICommand NextFlashMode { get; protected set; }

        public bool IsCameraBusy
        {
            get { return this._isCameraBusy; }
            set { SetProperty(ref this._isCameraBusy, value); }
        }

        public FlashMode CurrentFlashMode
        {
            get { return this._flashMode; }
            set { SetProperty(ref this._flashMode, value); }
        }

        public bool SupportsZoom
        {
            get { return this._supportsZoom; }
            set { SetProperty(ref this._supportsZoom, value); }
        }

        public int MinZoom
        {
            get { return this._minZoom; }
            set { SetProperty(ref this._minZoom, value); }
        }

        public int MaxZoom
        {
            get { return this._maxZoom; }
            set { SetProperty(ref this._maxZoom, value); }
        }

        public int ZoomLevel
        {
            get { return this._zoomLevel; }
            set
            {
                // An equal value returns before clamping, so the camera is not updated and the
                // tooltip timer does not restart.
                if (this._zoomLevel == value)
                {
                    return;
                }

                // Clamps the value into MinZoom..MaxZoom. With a range of 0..10, a request of 14
                // becomes 10 and a request of -2 becomes 0.
                value = Math.Min(value, MaxZoom);
                value = Math.Max(value, MinZoom);

                SetProperty(ref this._zoomLevel, value);

                // The camera receives the clamped level, and the display reads back the camera's
                // ZoomValue with one decimal, so a value of 2.5 shows as x2.5.
                this._cameraService.ZoomLevel = this._zoomLevel;
                ZoomLevelDisplay = $"x{this._cameraService.ZoomValue:0.0}";
                ShowZoomLevelTooltip = true;

                // Cancelling the earlier timer keeps the tooltip visible until three seconds after
                // the last zoom change, even during rapid changes.
                if (this._zoomLevelTooltipTimeoutHandle != null)
                {
                    this._timeoutService.Cancel(this._zoomLevelTooltipTimeoutHandle);
                }

                this._zoomLevelTooltipTimeoutHandle = this._timeoutService.Start(3000, () =>
                    {
                        // The handle is cleared when the timer fires, so the next change does not
                        // try to cancel a timer that has already finished.
                        this._zoomLevelTooltipTimeoutHandle = null;
                        ShowZoomLevelTooltip = false;
                    });
            }
        }

        public string ZoomLevelDisplay
        {
            get { return this._zoomLevelDisplay; }
            set { SetProperty(ref this._zoomLevelDisplay, value); }
        }

        public bool ShowZoomLevelTooltip
        {
            get { return this._showZoomLevelTooltip; }
            set { SetProperty(ref this._showZoomLevelTooltip, value); }
        }

        #endregion

        #region Constructor

        public CameraPageViewModel(
            IMessagingService messagingService,
            ICameraService cameraService,
            ITimeoutService timeoutService,
            ICommand takePictureCommand,
            ICommand handleCameraErrorCommand,
            ICommand nextFlashModeCommand)
        {
            this._messagingService = messagingService;
            this._cameraService = cameraService;
            this._timeoutService = timeoutService;

            TakePicture = takePictureCommand;
            HandleCameraError = handleCameraErrorCommand;
            NextFlashMode = nextFlashModeCommand;
        }

        #endregion

        #region Methods 

        public override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing means the handlers run only
            // while the page is shown.
            SubscribeToMessages();

            // Shows the stored error again each time the page appears.
            if (!string.IsNullOrWhiteSpace(this._cameraError))
            {
                HandleCameraError.Execute(this._cameraError);
            }

            UpdateFlashMode();
            UpdateZoom();
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            this.UnsubscribeFromMessages();
        }

        /// <summary>
        /// Both tap handlers ignore taps when the camera reports no zoom; the ZoomLevel setter does
        /// the clamping and the tooltip.
        /// </summary>
        public void OnZoomMinTapped()
        {
            if (!SupportsZoom)
            {
                return;
            }

            ZoomLevel = MinZoom;
        }

        public void OnZoomMaxTapped()
        {
            if (!SupportsZoom)
            {
                return;
            }

            ZoomLevel = MaxZoom;
        }

        public void PinchToZoom(GestureStatus status, double scale)
        {
            // Half the zoom range; with MinZoom 0 and MaxZoom 10 it is 5.
            var centre = (MaxZoom - MinZoom) / 2d;

            if (!SupportsZoom)
            {
                return;
            }

            // A scale of 1 means no pinch; a scale of 1.5 gives 0.5 and a scale of 0.5 gives -0.5.
            var difference = (scale - 1);

            // Started only records the base level; statuses other than Started and Running change
            // nothing.
            if (status == GestureStatus.Started)
            {
                this._startZoomLevel = ZoomLevel;
                return;
            }

            if (status == GestureStatus.Running)
            {
                // For example, a start level of 3, a centre of 5 and a scale of 1.5 give 3 +
                // (int)2.5 = 5; the cast truncates toward zero.
                ZoomLevel = this._startZoomLevel + (int)(centre * difference);
            }
        }

        private void UpdateFlashMode()
        {
            if (!this._cameraService.SupportsFlash)
            {
                // Without flash, the page shows FLASH_NOT_SUPPORTED instead of the camera's own
                // value.
                CurrentFlashMode = FlashMode.FLASH_NOT_SUPPORTED;
                return;
            }

            CurrentFlashMode = this._cameraService.CurrentFlashMode;
        }

        private void UpdateZoom()
        {
            // A MaxZoom of 0 counts as no zoom, and the limits reset to the 0..1 defaults.
            if (!this._cameraService.SupportsZoom || this._cameraService.MaxZoom == 0)
            {
                SupportsZoom = false;
                MinZoom = 0;
                MaxZoom = 1;
                return;
            }

            MaxZoom = this._cameraService.MaxZoom;
            MinZoom = this._cameraService.MinZoom;

            // SupportsZoom becomes true only after both limits are in place.
            SupportsZoom = true;
        }

        private void SubscribeToMessages()
        {
            // Shared by the two take-picture handlers below; each subscription round gets its own
            // variable.
            TimeoutHandle cameraBusyTimeout = null;

            this._messagingService.Subscribe<CameraSessionStartedMessage>(this, message => 
                {
                    UpdateFlashMode();
                    UpdateZoom();
                });

            this._messagingService.Subscribe<OnCameraSetFlashModeMessage>(this, message =>
                {
                    // Ignored when the camera has no flash, so FLASH_NOT_SUPPORTED stays shown.
                    if (!this._cameraService.SupportsFlash)
                    {
                        return;
                    }

                    CurrentFlashMode = message.FlashMode;
                });

            this._messagingService.Subscribe<OnCameraErrorMessage>(this, message =>
                {
                    // Reported at once, and again on the next OnAppearing.
                    this._cameraError = message.ErrorDescription;
                    HandleCameraError.Execute(this._cameraError);
                });

            this._messagingService.Subscribe<OnCameraTakePictureBeginMessage>(this, message =>
                {
                    IsCameraBusy = true;

                    // A fallback that clears the busy flag after five seconds if no completion
                    // message arrives.
                    cameraBusyTimeout = this._timeoutService.Start(5000, () =>
                        {
                            IsCameraBusy = false;
                            cameraBusyTimeout = null;
                        });
                });

            this._messagingService.Subscribe<OnCameraTakePictureCompletedMessage>(this, message =>
                {
                    IsCameraBusy = false;

                    // A completion cancels the fallback so that it cannot fire later.
                    if (cameraBusyTimeout != null)
                    {
                        this._timeoutService.Cancel(cameraBusyTimeout);
                        cameraBusyTimeout = null;
                    }
                });

            this._messagingService.Subscribe<OnPinchZoomMessage>(this, message =>
            {
                PinchToZoom(message.Status, message.Scale);
            });
        }

        private void UnsubscribeFromMessages()
        {
            // This list must match the six message types subscribed above; a missing entry would
            // leave a handler attached to this instance.
            this._messagingService.Unsubscribe<CameraSessionStartedMessage>(this);
            this._messagingService.Unsubscribe<OnCameraSetFlashModeMessage>(this);
            this._messagingService.Unsubscribe<OnCameraErrorMessage>(this);
            this._messagingService.Unsubscribe<OnCameraTakePictureBeginMessage>(this);
            this._messagingService.Unsubscribe<OnCameraTakePictureCompletedMessage>(this);
            this._messagingService.Unsubscribe<OnPinchZoomMessage>(this);
        }

        #endregion
    }
}
