/*
 * Drives the platform camera through ICameraAdapter for the shared camera UI. StartSession opens
 * the camera, reads its preview sizes and flash modes, restores the flash mode and sends
 * CameraSessionStartedMessage; StopSession stops the preview and releases the camera, optionally
 * marking it for reacquisition. TakePicture reads the wanted size from the server options,
 * captures a JPEG through PictureCallback, restarts the preview, then crops, scales and saves the
 * image and returns its path. IsInitialized, _isPreviewRunning and _flashMode are the state these
 * calls share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Hardware;
using Android.Views;
using ObviTec.Data.Services;
using ObviTec.Droid.Core.Adapters;
using ObviTec.Services;
using ObviTec.UI.Messages;
using ObviTec.UI.Models;
using Camera = Android.Hardware.Camera;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// Runs the device camera through the camera adapter: the session, flash, zoom, focus and
    /// preview, and pictures saved as JPEG files sized by the server's options.
    /// </summary>
    public class CameraService : ICameraService
    {
        /// <summary>
        /// Folder name given to the media storage adapter; every saved picture goes into it.
        /// </summary>
        private const string PICTURE_DIRECTORY = "CyvaTro Mobile";

        /// <summary>
        /// Maps Android's flash mode strings to the shared FlashMode values; any mode the camera
        /// offers that is missing here, such as torch, is dropped from SupportedFlashModes.
        /// </summary>
        private static readonly Dictionary<string, FlashMode> FLASH_MODES = new Dictionary<string, FlashMode>
        {
            { Camera.Parameters.FlashModeOff, FlashMode.FLASH_OFF },
            { Camera.Parameters.FlashModeOn, FlashMode.FLASH_ON },
            { Camera.Parameters.FlashModeAuto, FlashMode.FLASH_AUTO }
        };

        private ICameraAdapter _cameraAdapter;
        private IMediaStorageAdapter _mediaStorageAdapter;
        private IImageAdapter _imageAdapter;
        private IApplicationService _applicationService;

        /// <summary>
        /// StopSession never resets this, so the last chosen mode carries over into the next
        /// StartSession.
        /// </summary>
        private FlashMode _flashMode = FlashMode.FLASH_NOT_SUPPORTED;
        /// <summary>
        /// StartPreview sets this from IsCameraOpen, so a preview call on a closed camera does not
        /// count as running.
        /// </summary>
        private bool _isPreviewRunning;

        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Set to true only by StopSession(true) on an initialized session; StartSession clears it.
        /// </summary>
        public bool ShouldReacquire { get; private set; }
        public string ErrorMessage { get; private set; }
        public IList<FlashMode> SupportedFlashModes { get; private set; } = new List<FlashMode>();
        /// <summary>
        /// Null until the first StartSession that gets past Open.
        /// </summary>
        public IList<Size> SupportedPreviewSizes { get; private set; }

        public bool HasCamera
        {
            get { return _applicationService.HasCamera; }
        }

        public bool IsCameraOpen
        {
            get { return _cameraAdapter.IsCameraOpen; }
        }

        /// <summary>
        /// Ready once the session is up and the preview runs, which taking a picture needs.
        /// </summary>
        public bool IsCameraReady
        {
            get { return IsInitialized && IsCameraOpen && _isPreviewRunning; }
        }

        public bool SupportsFlash
        {
            get { return SupportedFlashModes.Count > 0; }
        }

        public FlashMode CurrentFlashMode
        {
            get { return _flashMode; }
            set
            {
                // A value with no string, such as FLASH_NOT_SUPPORTED, yields the default pair
                // whose Key is null, so SetFlashMode then receives null.
                var mode = FLASH_MODES.FirstOrDefault(m => m.Value == value);
                _cameraAdapter.SetFlashMode(mode.Key);
                _flashMode = value;
            }
        }

        public bool SupportsZoom
        {
            get { return IsCameraOpen && _cameraAdapter.GetIsZoomSupported(); }
        }

        public int MinZoom
        {
            get { return 0; }
        }

        public int MaxZoom
        {
            get { return IsCameraOpen ? _cameraAdapter.GetMaxZoom() : 0; }
        }

        public int ZoomLevel
        {
            set
            {
                // A level set while the camera is closed is dropped, not kept for the next
                // session.
                if (IsCameraOpen)
                {
                    _cameraAdapter.SetZoomLevel(value);
                }
            }
        }

        public float ZoomValue
        {
            get { return IsCameraOpen ? _cameraAdapter.GetZoomValue() : 0; }
        }

        public CameraService(ICameraAdapter cameraAdapter, IMediaStorageAdapter mediaStorageAdapter, IImageAdapter imageAdapter, IApplicationService applicationService)
        {
            _cameraAdapter = cameraAdapter;
            _mediaStorageAdapter = mediaStorageAdapter;
            _imageAdapter = imageAdapter;
            _applicationService = applicationService;
        }

        /// <summary>
        /// Opens the camera; a failure leaves the session down with its ErrorMessage.
        /// </summary>
        public void StartSession()
        {
            // Both are cleared first so that an earlier failure does not outlive a new attempt.
            ShouldReacquire = false;
            ErrorMessage = null;

            if (!HasCamera)
            {
                ErrorMessage = "No video device detected.";
                return;
            }

            try
            {
                // Any exception from Open is caught here; the session returns with its message and
                // with IsInitialized left as it was.
                _cameraAdapter.Open();
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                return;
            }

            SupportedPreviewSizes = _cameraAdapter.GetSupportedPreviewSizes();
            // A null list becomes empty, so SupportsFlash is false. Example: off, auto, on, torch
            // becomes FLASH_OFF, FLASH_AUTO, FLASH_ON, and with no earlier choice
            // FLASH_NOT_SUPPORTED is not among them, so the first, FLASH_OFF, is applied.
            SupportedFlashModes = (_cameraAdapter.GetSupportedFlashModes() ?? new List<string>())
                .Where(FLASH_MODES.ContainsKey).Select(m => FLASH_MODES[m]).ToList();
            // The mode chosen before a pause comes back with the session.
            CurrentFlashMode = SupportedFlashModes.Contains(_flashMode) ? _flashMode
                : SupportsFlash ? SupportedFlashModes[0] : FlashMode.FLASH_NOT_SUPPORTED;
            _cameraAdapter.SetContinuousFocus();

            // Set before the message is sent, so listeners that check IsInitialized already see
            // true.
            IsInitialized = true;
            Resolver.Resolve<IMessagingService>().Send(new CameraSessionStartedMessage());
        }

        /// <summary>
        /// With allowReacquire, a running session is started again by the next resume.
        /// </summary>
        public void StopSession(bool allowReacquire = false)
        {
            // Evaluated before IsInitialized is cleared, so only a session that was running asks
            // to be reacquired; stopping an already stopped camera leaves this false.
            ShouldReacquire = allowReacquire && IsInitialized;
            // The preview is stopped before Release because a released camera can no longer be
            // called.
            StopPreview();
            _cameraAdapter.Release();
            IsInitialized = false;
        }

        public async Task<string> TakePicture()
        {
            ErrorMessage = null;
            // The wanted size, e.g. 1600 by 900, is used twice: to choose the capture size and to
            // crop and scale the result.
            var options = await Resolver.Resolve<IServerOptionsService>().Get();
            SetPictureSize(options.CalvefenCameraWidth, options.CalvefenCameraHeight);

            var picture = new PictureCallback(Resolver.Resolve<IAudioService>());
            // One object is passed for both callbacks; the awaited task finishes when
            // OnPictureTaken hands over the JPEG bytes.
            _cameraAdapter.TakePicture(picture, picture);
            var jpeg = await picture.Jpeg.Task;
            // The camera stops its preview to take a picture.
            _isPreviewRunning = false;
            // The preview is restarted before the image is processed, and the flag was cleared
            // first so StartPreview sets it again from the camera's state.
            StartPreview();

            var bitmap = _imageAdapter.GetBitmapFromJpeg(jpeg);
            var width = options.CalvefenCameraWidth;
            var height = options.CalvefenCameraHeight;
            // Crop to the wanted aspect ratio around the centre, then scale to the wanted size.
            var cropWidth = Math.Min(bitmap.Width, bitmap.Height * width / height);
            // Example with a 2592x1944 capture and a wanted 1600x900: cropWidth = min(2592,
            // 1944*1600/900 = 3456) = 2592 and cropHeight = min(1944, 2592*900/1600 = 1458) =
            // 1458. That leaves a 243-row offset at the top before scaling to 1600x900.
            var cropHeight = Math.Min(bitmap.Height, bitmap.Width * height / width);
            var cropped = _imageAdapter.CropBitmap(bitmap, (bitmap.Width - cropWidth) / 2, (bitmap.Height - cropHeight) / 2, cropWidth, cropHeight);
            var resized = _imageAdapter.ResizeBitmap(cropped, width, height);

            var directory = _mediaStorageAdapter.GetDirectory(PICTURE_DIRECTORY);
            directory.Mkdirs();
            // The name carries the local time down to milliseconds.
            var file = _mediaStorageAdapter.CreateFile(Path.Combine(directory.AbsolutePath, string.Format("IMG_{0:yyyyMMdd_HHmmss_fff}.jpg", DateTime.Now)));
            _mediaStorageAdapter.SaveJpeg(file, resized);

            // The caller gets the saved file's absolute path, not the image data.
            return file.AbsolutePath;
        }

        /// <summary>
        /// The smallest supported size that covers the wanted one, else the largest.
        /// </summary>
        private void SetPictureSize(int width, int height)
        {
            var sizes = _cameraAdapter.GetSupportedPictureSizes();
            // With no list, the camera keeps whatever picture size it already has.
            if (sizes == null || sizes.Count == 0)
            {
                return;
            }

            // Example with sizes 640x480, 1280x960, 1600x1200 and 2592x1944: a wanted 1600x900
            // gets 1600x1200, the smallest by area that covers both sides, and a wanted 3000x2000
            // fits none, so 2592x1944 is used.
            var bySize = sizes.OrderBy(s => s.Width * s.Height).ToList();
            var size = bySize.FirstOrDefault(s => s.Width >= width && s.Height >= height);
            // Size is a struct, so a search with no match gives the empty 0x0 size, which IsEmpty
            // detects.
            size = size.IsEmpty ? bySize.Last() : size;
            _cameraAdapter.SetPictureSize(size.Width, size.Height);
        }

        public void CancelAutoFocus()
        {
            _cameraAdapter.CancelAutoFocus();
        }

        /// <summary>
        /// Focuses and meters on one area, in the camera's -1000 to 1000 coordinates.
        /// </summary>
        public void SetFocusArea(Android.Graphics.Rect area)
        {
            // A weight of 1000 is the top of Android's allowed range; with a single area its value
            // does not change the result.
            var areas = new List<Camera.Area> { new Camera.Area(area, 1000) };
            // The same area is used for both focus and metering, so exposure follows the chosen
            // spot too.
            _cameraAdapter.SetFocusAreas(areas);
            _cameraAdapter.SetMeteringAreas(areas);
        }

        public void StartAutoFocus(Camera.IAutoFocusCallback callback)
        {
            _cameraAdapter.StartAutoFocus(callback);
        }

        public void SetContinuousFocus()
        {
            _cameraAdapter.SetContinuousFocus();
        }

        public void SetPreviewDisplay(ISurfaceHolder holder)
        {
            _cameraAdapter.SetPreviewDisplay(holder);
        }

        public void SetPreviewSize(int width, int height)
        {
            _cameraAdapter.SetPreviewSize(width, height);
        }

        public void StartPreview()
        {
            _cameraAdapter.StartPreview();
            _isPreviewRunning = IsCameraOpen;
        }

        public void StopPreview()
        {
            _cameraAdapter.StopPreview();
            _isPreviewRunning = false;
        }

        public CameraFacing GetFacing()
        {
            return _cameraAdapter.GetFacing();
        }

        public int GetOrientation()
        {
            return _cameraAdapter.GetOrientation();
        }

        public void SetDisplayOrientation(int degrees)
        {
            _cameraAdapter.SetDisplayOrientation(degrees);
        }

        /// <summary>
        /// Plays the shutter sound and hands on the JPEG the camera takes.
        /// </summary>
        private class PictureCallback : Java.Lang.Object, Camera.IShutterCallback, Camera.IPictureCallback
        {
            private IAudioService _audioService;

            /// <summary>
            /// Completed once by OnPictureTaken; TakePicture awaits this task.
            /// </summary>
            public TaskCompletionSource<byte[]> Jpeg { get; } = new TaskCompletionSource<byte[]>();

            public PictureCallback(IAudioService audioService)
            {
                _audioService = audioService;
            }

            public void OnShutter()
            {
                // Goes through the audio service, which stays silent unless the ringer is normal.
                _audioService.PlayCameraShutterEffect();
            }

            public void OnPictureTaken(byte[] data, Camera camera)
            {
                Jpeg.SetResult(data);
            }
        }
    }
}
