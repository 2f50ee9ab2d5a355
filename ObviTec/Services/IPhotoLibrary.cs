/*
 * Declares a single parameterless Show call for a photo library.
 */
namespace ObviTec.Services
{
    public interface IPhotoLibrary
    {
        void Show();
    }
}
