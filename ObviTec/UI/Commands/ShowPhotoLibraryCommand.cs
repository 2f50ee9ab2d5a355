/*
 * Wraps the injected photo library's Show call in a parameterless command; the library instance is
 * captured at construction.
 */
namespace ObviTec.UI.Commands
{
    using ObviTec.Services;

    using Xamarin.Forms;

    public class ShowPhotoLibraryCommand : CommandBase
    {
        public ShowPhotoLibraryCommand(IPhotoLibrary photoLibrary)
        {
            this.Command = new Command(
                () =>
                    {
                        photoLibrary.Show();
                    });
        }
    }
}
