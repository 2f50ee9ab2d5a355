/*
 * Contract for playing shutter and autofocus sound effects.
 */
namespace ObviTec.Droid.Core.Services
{
    public interface IAudioService
    {
        void PlayCameraShutterEffect();
        void PlayAutoFocusEffect();
    }
}
