/*
 * Contract for locating storage directories, creating and writing files, saving bitmaps as JPEG,
 * adding images to the media library and writing EXIF orientation.
 */
using Android.Graphics;
using Java.IO;

namespace ObviTec.Droid.Core.Adapters
{
    public interface IMediaStorageAdapter
    {
        File GetDirectory(string directory);
        File GetExternalStorage();
        File CreateFile(string filename);
        void SaveFile(File file, byte[] buffer);
        void SaveJpeg(File file, Bitmap bmp);

        string InsertImage(File mediaFile, string name, string description);
        void SetExifOrientation(string fileUrl, string orientation);
    }
}
