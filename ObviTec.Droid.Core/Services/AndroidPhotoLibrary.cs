/*
 * Opens Android's image picker from the current Forms activity and sends the chosen image's
 * content URI to the bridge as a PhotoSelectedBridgeRequest. Show starts the picker, and the
 * ActivityResultMessage subscription made in the constructor receives its result, so both halves
 * depend on the same request code.
 */
using Android.App;
using Android.Content;
using Android.Provider;
using ObviTec.Data.Messages.PhotoLibrary;
using ObviTec.Data.Models.PhotoLibrary;
using ObviTec.Data.Services;
using ObviTec.Droid.Core.Messages;
using ObviTec.Services;
using Xamarin.Forms.Platform.Android;

namespace ObviTec.Droid.Core.Services
{
    /// <summary>
    /// Opens the gallery's picker; the chosen photo's content link goes to the page.
    /// </summary>
    public class AndroidPhotoLibrary : IPhotoLibrary
    {
        private IMessagingService _messagingService;

        public AndroidPhotoLibrary(IMessagingService messagingService)
        {
            _messagingService = messagingService;
            // The subscription is tied to this object and stays for its lifetime; it is the only
            // path by which a picker result reaches this class.
            _messagingService.Subscribe<ActivityResultMessage>(this, OnActivityResult);
        }

        public void Show()
        {
            var intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            var activity = (Activity)Forms.Context;
            // The request code lets OnActivityResult tell this picker's result apart from results
            // of other activities started elsewhere.
            activity.StartActivityForResult(intent, (int)ActivityRequestCodes.PhotoLibrarySelectPhoto);
        }

        /// <summary>
        /// Other requests, and a picker left without a choice, are ignored.
        /// </summary>
        private void OnActivityResult(ActivityResultMessage message)
        {
            if (message.RequestCode != (int)ActivityRequestCodes.PhotoLibrarySelectPhoto || message.ResultCode != Result.Ok || message.Intent?.Data == null)
            {
                return;
            }

            // Data.ToString gives the content URI as text, which becomes the Url of the model the
            // bridge sends on.
            Resolver.Resolve<IBridgeRequestDispatcher>().Send<PhotoSelectedBridgeRequest>(new PhotoSelectedModel { Url = message.Intent.Data.ToString() });
        }
    }
}
