/*
 * Wraps a single Android Camera handle behind ICameraAdapter so callers can open, configure,
 * preview, focus, zoom and capture through one object. The handle lives in _currentCamera, which
 * Open sets and Release clears. Most members do nothing or return null or 0 while it is unset.
 * Settings changes follow one pattern: read the current Parameters, change one field, then write
 * them back with SetParameters. Orientation and facing are read statically for camera id 0 and
 * need no open handle.
 */
using System.Collections.Generic;
using System.Drawing;
using Android.Hardware;
using Java.IO;
using Camera = Android.Hardware.Camera;

namespace ObviTec.Droid.Core.Adapters
{
    public class CameraAdapter : ICameraAdapter
    {
        /// <summary>
        /// The open camera, or null; IsCameraOpen and most guards test this field.
        /// </summary>
        private Camera _currentCamera;

        public bool IsCameraOpen => _currentCamera != null;

        public void Open()
        {
            // Calling Open twice is a no-op, so the handle already held is kept.
            if (_currentCamera != null) return;

            _currentCamera = Camera.Open();
        }

        public void Release()
        {
            if (_currentCamera == null) return;

            // Clearing the field after Release lets Open acquire a fresh camera later and turns
            // the guarded members back into no-ops.
            _currentCamera.Release();
            _currentCamera = null;
        }

        public IList<string> GetSupportedFlashModes()
        {
            // Returns null, not an empty list, when no camera is open.
            return _currentCamera?.GetParameters().SupportedFlashModes;
        }

        public void SetFlashMode(string flashMode)
        {
            if (_currentCamera == null) return;
	        // Null or empty modes are ignored, so the current flash setting stays as it is.
	        if (string.IsNullOrEmpty(flashMode)) return;

            var param = _currentCamera.GetParameters();
            param.FlashMode = flashMode;

            _currentCamera.SetParameters(param);
        }

        public IList<Size> GetSupportedPictureSizes()
        {
            if (_currentCamera == null) return null;

			// Copies the camera's sizes into System.Drawing.Size values so callers need not touch
			// Camera.Size; a 4000x3000 entry becomes Size(4000, 3000).
			var cameraSizes = _currentCamera.GetParameters().SupportedPictureSizes;
            var sizes = new List<Size>();

            foreach (var size in cameraSizes)
            {
                sizes.Add(new Size(size.Width, size.Height));
            }

            return sizes;
        }

        public IList<Size> GetSupportedPreviewSizes()
        {
            if (_currentCamera == null) return null;

            var cameraSizes = _currentCamera.GetParameters().SupportedPreviewSizes;
            var sizes = new List<Size>();

            foreach (var size in cameraSizes)
            {
                sizes.Add(new Size(size.Width, size.Height));
            }

            return sizes;
        }

        public void SetPictureSize(int width, int height)
        {
            if (_currentCamera == null) return;

            var param = _currentCamera.GetParameters();

            param.SetPictureSize(width, height);

            _currentCamera.SetParameters(param);
        }

        public int GetMaxNumFocusAreas()
        {
            // Reports 0 when no camera is open, which SetFocusAreas then treats as no focus-area
            // support.
            return _currentCamera?.GetParameters().MaxNumFocusAreas ?? 0;
        }

        public int GetMaxNumMeteringAreas()
        {
            return _currentCamera?.GetParameters().MaxNumMeteringAreas ?? 0;
        }

        public void SetOneShotPreviewCallback(Camera.IPreviewCallback cb)
        {
            _currentCamera?.SetOneShotPreviewCallback(cb);
        }

        public void TakePicture(Camera.IShutterCallback shutter, Camera.IPictureCallback jpeg)
        {
            // The raw callback is null, so image data arrives only through the JPEG callback.
            _currentCamera?.TakePicture(shutter, null, jpeg);
        }

        public void StartPreview()
        {
            _currentCamera?.StartPreview();
        }

        public void StopPreview()
        {
            _currentCamera?.StopPreview();
        }

        public int GetOrientation()
        {
            var info = new Camera.CameraInfo();

            // Queries camera id 0 directly, whether or not a camera has been opened.
            Camera.GetCameraInfo(0, info);

            return info.Orientation;
        }

        public CameraFacing GetFacing()
        {
            var info = new Camera.CameraInfo();

            Camera.GetCameraInfo(0, info);

            return info.Facing;
        }

        public void CancelAutoFocus()
        {
            _currentCamera?.CancelAutoFocus();
        }

        public void SetAutoExposureLock(bool isLocked)
        {
            if (_currentCamera == null) return;

            var param = _currentCamera.GetParameters();

            // When the lock is unsupported, the parameters are still written back, just unchanged.
            if (param.IsAutoExposureLockSupported)
            {
                param.AutoExposureLock = isLocked;
            }

            _currentCamera.SetParameters(param);
        }

        public void SetAutoWhiteBalanceLock(bool isLocked)
        {
            if (_currentCamera == null) return;

            var param = _currentCamera.GetParameters();

            if (param.IsAutoWhiteBalanceLockSupported)
            {
                param.AutoWhiteBalanceLock = isLocked;
            }

            _currentCamera.SetParameters(param);
        }

        public void SetFocusAreas(IList<Camera.Area> focusAreas)
        {
            if (_currentCamera == null) return;
            // Skips the call when the device reports no focus-area support; this also covers the
            // closed-camera case, where the maximum is 0.
            if (GetMaxNumFocusAreas() <= 0) return;

            var param = _currentCamera.GetParameters();

            param.FocusAreas = focusAreas;

            _currentCamera.SetParameters(param);
        }

        public void SetMeteringAreas(IList<Camera.Area> meteringAreas)
        {
            if (_currentCamera == null) return;
            // Same rule as focus areas: a metering maximum of 0 means the areas are never applied.
            if (GetMaxNumMeteringAreas() <= 0) return;

            var param = _currentCamera.GetParameters();

            param.MeteringAreas = meteringAreas;

            _currentCamera.SetParameters(param);
        }

        public void StartAutoFocus(Camera.IAutoFocusCallback cb)
        {
            if (_currentCamera == null) return;

            var param = _currentCamera.GetParameters();

            // Switches to auto focus mode only when it is listed; AutoFocus is then started in
            // whatever mode is active.
            if (param.SupportedFocusModes.Contains(Camera.Parameters.FocusModeAuto))
            {
                param.FocusMode = Camera.Parameters.FocusModeAuto;
                _currentCamera.SetParameters(param);
            }

            _currentCamera.AutoFocus(cb);
        }

        public void SetContinuousFocus()
        {
            if (_currentCamera == null) return;

            var param = _currentCamera.GetParameters();

            // Continuous picture focus is applied only when listed; otherwise the current focus
            // mode is left in place.
            if (param.SupportedFocusModes.Contains(Camera.Parameters.FocusModeContinuousPicture))
            {
                param.FocusMode = Camera.Parameters.FocusModeContinuousPicture;
                _currentCamera.SetParameters(param);
            }
        }

        public void SetPreviewDisplay(Android.Views.ISurfaceHolder holder)
        {
            _currentCamera?.SetPreviewDisplay(holder);
        }

        public void SetPreviewSize(int width, int height)
        {
            if (_currentCamera == null) return;

            var param = _currentCamera.GetParameters();

            param.SetPreviewSize(width, height);

            _currentCamera.SetParameters(param);
        }

        public void SetDisplayOrientation(int degrees)
        {
            _currentCamera?.SetDisplayOrientation(degrees);
        }

        public bool GetIsZoomSupported()
        {
            return _currentCamera.GetParameters().IsZoomSupported;
        }

        public int GetMaxZoom()
        {
            var param = _currentCamera.GetParameters();

            // Reports 0 when zoom is unsupported, so callers can read 0 as no zoom range.
            if (!param.IsZoomSupported) return 0;

            return param.MaxZoom;
        }

        public void SetZoomLevel(int zoom)
        {
            var param = _currentCamera.GetParameters();

            if (!param.IsZoomSupported) return;
            // Out-of-range levels are ignored rather than clamped; with MaxZoom 30, a request of
            // 31 or -1 leaves the zoom unchanged.
            if (zoom < 0 || zoom > param.MaxZoom) return;

            param.Zoom = zoom;
            _currentCamera.SetParameters(param);
        }

        public float GetZoomValue()
        {
            var param = _currentCamera.GetParameters();

            if (!param.IsZoomSupported) return 0;
            // Returns 0 instead of indexing past the ratio list when the current zoom index has no
            // matching entry.
            if (param.Zoom >= param.ZoomRatios.Count) return 0;

            // Ratios are stored in hundredths, so an entry of 150 at the current index yields 1.5.
            return param.ZoomRatios[param.Zoom].FloatValue() / 100.0f;
        }
    }
}
