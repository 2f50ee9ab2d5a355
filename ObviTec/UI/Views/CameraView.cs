using ObviTec.Data.Services;
using ObviTec.UI.Messages;
using Xamarin.Forms;

namespace ObviTec.UI.Views
{
    /// <summary>
    /// Shows the camera preview; the platform renderer reports a camera that fails to start.
    /// </summary>
    public class CameraView : View
    {
        public void OnCameraError(string errorDescription)
        {
            Resolver.Resolve<IMessagingService>().Send(new OnCameraErrorMessage { ErrorDescription = errorDescription });
        }
    }
}
