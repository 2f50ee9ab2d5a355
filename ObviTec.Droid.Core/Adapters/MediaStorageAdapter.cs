/*
 * Implements IMediaStorageAdapter on Android storage and media APIs. Directories resolve under
 * public external storage, and files are written either as raw bytes or as JPEG-compressed
 * bitmaps. InsertImage copies a saved file into the system image library and returns the copy's
 * path, which SetExifOrientation can then take.
 */
using System.IO;
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Provider;
using Android.OS;
using Java.IO;
using Environment = Android.OS.Environment;
using File = Java.IO.File;

namespace ObviTec.Droid.Core.Adapters
{
    public class MediaStorageAdapter : IMediaStorageAdapter
    {
        public File GetDirectory(string directory)
        {
            // Resolves the named subfolder inside the public Pictures directory; the folder itself
            // is not created here.
            return new File(
                Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures),
                directory
            );
        }

        public File GetExternalStorage()
        {
            return Environment.ExternalStorageDirectory;
        }

        public File CreateFile(string filename)
        {
            return new File(filename);
        }

        public void SaveFile(File file, byte[] buffer)
        {
            using (var stream = new FileOutputStream(file))
            {
                stream.Write(buffer);
                stream.Close();
            }
        }

        public void SaveJpeg(File file, Bitmap bmp)
        {
            using (var stream = new FileStream(file.AbsolutePath, FileMode.Create))
            {
                // Quality 100 is the highest JPEG quality, and FileMode.Create overwrites any file
                // already at the path.
                bmp.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            }
        }

        public string InsertImage(File mediaFile, string name, string description)
        {
            var contentResolver = Application.Context.ContentResolver;

            var url = MediaStore.Images.Media.InsertImage(contentResolver, mediaFile.ToString(), name, description);
            // InsertImage returns a content URI; querying it yields a row whose _data column holds
            // the file path of the library copy.
            var cursor = contentResolver.Query(Uri.Parse(url), null, null, null, null);

            try
            {
                cursor.MoveToNext();

                return cursor.GetString(cursor.GetColumnIndex("_data"));
            }
            finally
            {
                // Closing in finally releases the cursor even if reading the column throws.
                cursor.Close();
            }
        }

        public void SetExifOrientation(string fileUrl, string orientation)
        {
            var exif = new ExifInterface(fileUrl);

            exif.SetAttribute("Orientation", orientation);
            exif.SaveAttributes();
        }
    }
}
