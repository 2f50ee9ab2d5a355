/*
 * Declares a camera session contract: start a session, stop it (optionally allowing reacquire),
 * and take a picture asynchronously as a string, plus readiness and error state, flash modes and
 * zoom limits. ZoomLevel is set as an int with no getter, while ZoomValue is read back as a float.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ObviTec.UI.Models;

namespace ObviTec.Services
{
    public interface ICameraService
    {
        bool IsInitialized { get; }
        bool ShouldReacquire { get; }
        bool HasCamera { get; }
        bool SupportsFlash { get; }
        string ErrorMessage { get; }
        IList<FlashMode> SupportedFlashModes { get; }
        FlashMode CurrentFlashMode { get; set; }
        bool SupportsZoom { get; }
        int MinZoom { get; }
        int MaxZoom { get; }
        int ZoomLevel { set; }
        float ZoomValue { get; }
        bool IsCameraReady { get; }

        void StartSession();
        void StopSession(bool allowReacquire = false);
        Task<string> TakePicture();
    }
}
