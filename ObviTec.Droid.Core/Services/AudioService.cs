/*
 * Plays Android's built-in shutter and focus-complete sounds through MediaActionSound, but only
 * while the ringer is in normal mode.
 */
using Android.Content;
using Android.Media;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// Plays the camera's sounds unless the phone is silenced.
    /// </summary>
    public class AudioService : IAudioService
    {
        private IApplicationService _applicationService;

        public AudioService(IApplicationService applicationService)
        {
            _applicationService = applicationService;
        }

        public void PlayCameraShutterEffect()
        {
            Play(MediaActionSoundType.ShutterClick);
        }

        public void PlayAutoFocusEffect()
        {
            Play(MediaActionSoundType.FocusComplete);
        }

        private void Play(MediaActionSoundType sound)
        {
            var audioManager = (AudioManager)_applicationService.ApplicationContext.GetSystemService(Context.AudioService);
            // Silent and vibrate modes both differ from Normal, so either one mutes the camera
            // sounds; the mode is read fresh on every play.
            if (audioManager.RingerMode != RingerMode.Normal)
            {
                return;
            }

            new MediaActionSound().Play(sound);
        }
    }
}
