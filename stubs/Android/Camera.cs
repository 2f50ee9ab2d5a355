// Stand-in for Xamarin.Android's Android.Hardware.Camera: one plain rear camera with flash modes,
// zoom ratios, focus areas and picture and preview sizes. Its picture is a JPEG drawn with
// SkiaSharp at the picture size, zoomed by the current zoom ratio.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using SkiaSharp;

namespace Android.Hardware
{
	public enum CameraFacing
	{
		Back = 0,
		Front = 1
	}

	public class Camera : Java.Lang.Object
	{
		static Camera _open;

		Parameters _parameters = new Parameters();
		bool _released, _previewing;

		Camera()
		{
		}

		/// <summary>
		/// Fails as Android does when there is no camera or it is held or broken.
		/// </summary>
		public static Camera Open()
		{
			if (!Phone.HasCamera || Phone.CameraFails || _open != null)
			{
				throw new Java.Lang.RuntimeException("Fail to connect to camera service");
			}
			Util.Log.Info("CameraService", "Connect");
			return _open = new Camera();
		}

		/// <summary>
		/// Every cameraId reports a back-facing camera at orientation 90 here; on Android each id
		/// reports its own camera's facing and mounting angle.
		/// </summary>
		public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
		{
			cameraInfo.Facing = CameraFacing.Back;
			cameraInfo.Orientation = 90;
		}

		void CheckOpen()
		{
			if (_released)
			{
				throw new Java.Lang.RuntimeException("Camera is being used after Camera.release() was called");
			}
		}

		public Parameters GetParameters()
		{
			CheckOpen();
			return _parameters.Copy();
		}

		public void SetParameters(Parameters parameters)
		{
			CheckOpen();
			if (!parameters.SupportedFlashModes.Contains(parameters.FlashMode) || parameters.Zoom < 0 || parameters.Zoom > parameters.MaxZoom
				|| !parameters.SupportedFocusModes.Contains(parameters.FocusMode)
				|| !Parameters.IsSupported(parameters.SupportedPictureSizes, parameters.PictureSize)
				|| !Parameters.IsSupported(parameters.SupportedPreviewSizes, parameters.PreviewSize))
			{
				throw new Java.Lang.RuntimeException("setParameters failed");
			}
			_parameters = parameters.Copy();
		}

		public void Release()
		{
			if (_open == this)
			{
				Util.Log.Info("CameraService", "Disconnect");
				_open = null;
			}
			_released = true;
		}

		/// <summary>
		/// These only check that the camera has not been released; on Android they attach the
		/// preview surface and rotate the shown preview.
		/// </summary>
		public void SetPreviewDisplay(ISurfaceHolder holder) => CheckOpen();
		public void SetDisplayOrientation(int degrees) => CheckOpen();
		public void StartPreview() { CheckOpen(); _previewing = true; }
		public void StopPreview() { CheckOpen(); _previewing = false; }
		public void CancelAutoFocus() => CheckOpen();

		/// <summary>
		/// Success here is only whether the preview was running at the call; on Android it reports
		/// whether focusing succeeded.
		/// </summary>
		public void AutoFocus(IAutoFocusCallback cb)
		{
			CheckOpen();
			var previewing = _previewing;
			Phone.Post(() => cb.OnAutoFocus(previewing, this));
		}

		public void SetOneShotPreviewCallback(IPreviewCallback cb)
		{
			CheckOpen();
			Phone.Post(() => cb.OnPreviewFrame(Picture(_parameters.PreviewSize), this));
		}

		/// <summary>
		/// Needs a running preview, which the picture stops.
		/// </summary>
		public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
		{
			CheckOpen();
			if (!_previewing)
			{
				throw new Java.Lang.RuntimeException("takePicture failed");
			}
			_previewing = false;
			var picture = Picture(_parameters.PictureSize);
			Phone.Post(() =>
			{
				shutter?.OnShutter();
				raw?.OnPictureTaken(null, this);
				jpeg?.OnPictureTaken(picture, this);
			});
		}

		byte[] Picture(Size size)
		{
			var zoom = _parameters.ZoomRatios[_parameters.Zoom].FloatValue() / 100f;
			using (var bitmap = new SKBitmap(size.Width, size.Height))
			using (var canvas = new SKCanvas(bitmap))
			using (var paint = new SKPaint { Color = _parameters.FlashMode == Parameters.FlashModeOn ? SKColors.White : SKColors.Orange })
			{
				canvas.Clear(SKColors.SteelBlue);
				canvas.DrawCircle(size.Width / 2f, size.Height / 2f, Math.Min(size.Width, size.Height) / 4f * zoom, paint);
				using (var image = SKImage.FromBitmap(bitmap))
				using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 90))
				{
					return data.ToArray();
				}
			}
		}

		public class Size : Java.Lang.Object
		{
			internal Size(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; }
			public int Height { get; }
		}

		public class Area : Java.Lang.Object
		{
			public Area(Rect rect, int weight)
			{
				Rect = rect;
				Weight = weight;
			}

			public Rect Rect { get; }
			public int Weight { get; }
		}

		public class CameraInfo : Java.Lang.Object
		{
			public CameraFacing Facing { get; set; }
			public int Orientation { get; set; }
		}

		public class Parameters : Java.Lang.Object
		{
			public const string FlashModeOff = "off";
			public const string FlashModeOn = "on";
			public const string FlashModeAuto = "auto";
			public const string FlashModeTorch = "torch";
			public const string FocusModeAuto = "auto";
			public const string FocusModeContinuousPicture = "continuous-picture";

			/// <summary>
			/// These are fixed lists here; on Android they come from the hardware, and the flash
			/// list is null on a camera with no flash setting.
			/// </summary>
			public IList<string> SupportedFlashModes => new List<string> { FlashModeOff, FlashModeAuto, FlashModeOn, FlashModeTorch };
			public IList<string> SupportedFocusModes => new List<string> { FocusModeAuto, FocusModeContinuousPicture };
			public IList<Size> SupportedPictureSizes => new List<Size> { new Size(2592, 1944), new Size(1600, 1200), new Size(1280, 960), new Size(640, 480) };
			public IList<Size> SupportedPreviewSizes => new List<Size> { new Size(1920, 1080), new Size(1280, 720), new Size(640, 480) };
			/// <summary>
			/// From 1x to 4x in steps of 0.1.
			/// </summary>
			public IList<Java.Lang.Integer> ZoomRatios => Enumerable.Range(0, 31).Select(i => new Java.Lang.Integer(100 + i * 10)).ToList();

			public string FlashMode { get; set; } = FlashModeOff;
			public string FocusMode { get; set; } = FocusModeAuto;
			public Size PictureSize { get; private set; } = new Size(2592, 1944);
			public Size PreviewSize { get; private set; } = new Size(1920, 1080);
			public int MaxNumFocusAreas => 1;
			public int MaxNumMeteringAreas => 1;
			public bool IsAutoExposureLockSupported => true;
			public bool AutoExposureLock { get; set; }
			public bool IsAutoWhiteBalanceLockSupported => true;
			public bool AutoWhiteBalanceLock { get; set; }
			public IList<Area> FocusAreas { get; set; }
			public IList<Area> MeteringAreas { get; set; }
			public bool IsZoomSupported => true;
			public int MaxZoom => ZoomRatios.Count - 1;
			public int Zoom { get; set; }

			public void SetPictureSize(int width, int height) => PictureSize = new Size(width, height);
			public void SetPreviewSize(int width, int height) => PreviewSize = new Size(width, height);

			internal static bool IsSupported(IList<Size> sizes, Size size) => sizes.Any(s => s.Width == size.Width && s.Height == size.Height);

			internal Parameters Copy() => (Parameters)MemberwiseClone();
		}

		public interface IPreviewCallback : IJavaObject
		{
			void OnPreviewFrame(byte[] data, Camera camera);
		}

		public interface IShutterCallback : IJavaObject
		{
			void OnShutter();
		}

		public interface IPictureCallback : IJavaObject
		{
			void OnPictureTaken(byte[] data, Camera camera);
		}

		public interface IAutoFocusCallback : IJavaObject
		{
			void OnAutoFocus(bool success, Camera camera);
		}
	}
}
