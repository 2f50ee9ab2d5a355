/*
 * Renders CameraView on Android. When the native control is first needed, it resolves the camera
 * service, starts a session and hosts a CameraPreview over it; disposal stops the session. If the
 * service is missing or fails to initialize, the element is told the error and gets a
 * CameraPreview with no camera, which stays blank.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ObviTec.Data.Services;
using ObviTec.Services;
using ObviTec.UI.Views;
using ObviTec.Droid.Core.Services;

[assembly: ExportRenderer(typeof(CameraView), typeof(ObviTec.Droid.Core.Controls.CameraViewRenderer))]

namespace ObviTec.Droid.Core.Controls
{
    /// <inheritdoc />
    /// <summary>
    /// Camera view renderer.
    /// </summary>
    public class CameraViewRenderer : ViewRenderer<CameraView, CameraPreview>
    {
        private ICameraService _cameraService;
        
        protected override void OnElementChanged(ElementChangedEventArgs<CameraView> e)
        {
            base.OnElementChanged(e);

            // Only the first attached element creates the control. Later element changes reuse it.
            if ((Control == null) && (e.NewElement != null))
            {
                _cameraService = Resolver.Resolve<ICameraService>();
                _cameraService?.StartSession();

                // A failed resolve is reported as a missing camera service.
                if (_cameraService == null || !_cameraService.IsInitialized)
                {
                    e.NewElement.OnCameraError(_cameraService != null ? _cameraService.ErrorMessage : "Failed to locate camera service.");
                    // A preview is still set without a camera, so the view has a native control to
                    // render.
                    SetNativeControl(new CameraPreview(Context, null));
                    
                    return;
                }

                // CameraPreview takes the concrete CameraService type.
                SetNativeControl(new CameraPreview(Context, _cameraService as CameraService));
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Application view has been shut down
                if (_cameraService != null)
                {
                    // Runs even when initialization failed, since the service field is set
                    // whenever the resolve succeeded.
                    _cameraService.StopSession(false);
                }
            }

            base.Dispose(disposing);
        }
    }
}
