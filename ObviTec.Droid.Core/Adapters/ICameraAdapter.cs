/*
 * Contract for controlling one device camera, covering lifecycle, capability queries, settings,
 * preview, focus, zoom and capture. Android callback, area and surface types pass straight
 * through, so implementers work directly with the Android camera API.
 */
using System.Collections.Generic;
using System.Drawing;
using Android.Hardware;
using Android.Views;

namespace ObviTec.Droid.Core.Adapters
{
    public interface ICameraAdapter
    {
        bool IsCameraOpen { get; }

        void Open();
        /// <summary>
        /// Open and Release bracket use of the camera; the other calls act on the opened camera.
        /// </summary>
        void Release();

        IList<Size> GetSupportedPictureSizes();
        IList<Size> GetSupportedPreviewSizes();
        IList<string> GetSupportedFlashModes();

        void SetFlashMode(string flashMode);
        void SetPictureSize(int width, int height);

        int GetMaxNumFocusAreas();
        int GetMaxNumMeteringAreas();

        void SetOneShotPreviewCallback(Camera.IPreviewCallback cb);
        void TakePicture(Camera.IShutterCallback shutter, Camera.IPictureCallback jpeg);

        void StartPreview();
        void StopPreview();

        int GetOrientation();
        CameraFacing GetFacing();

        void CancelAutoFocus();
        void SetAutoExposureLock(bool isLocked);
        void SetAutoWhiteBalanceLock(bool isLocked);
        void SetFocusAreas(IList<Camera.Area> focusAreas);
        void SetMeteringAreas(IList<Camera.Area> meteringAreas);

        void StartAutoFocus(Camera.IAutoFocusCallback cb);
        void SetContinuousFocus();

        void SetPreviewDisplay(ISurfaceHolder holder);
        void SetPreviewSize(int width, int height);
        void SetDisplayOrientation(int degrees);

        bool GetIsZoomSupported();
        int GetMaxZoom();

        void SetZoomLevel(int zoom);
        /// <summary>
        /// Returns the current zoom as a magnification factor such as 1.5, not the integer level
        /// that SetZoomLevel takes.
        /// </summary>
        float GetZoomValue();

    }
}
