/*
 * Implements IImageAdapter directly on Android's BitmapFactory and Bitmap creation methods.
 */
using Android.Graphics;

namespace ObviTec.Droid.Core.Adapters
{
    public class ImageAdapter : IImageAdapter
    {
        public Bitmap GetBitmapFromJpeg(byte[] jpegData)
        {
            // Decodes the whole array; per BitmapFactory, data that cannot be decoded yields null.
            return BitmapFactory.DecodeByteArray(jpegData, 0, jpegData.Length);
        }

        public Bitmap ResizeBitmap(Bitmap bmp, int width, int height)
        {
            // The true flag turns on filtering, giving smoother scaled output.
            return Bitmap.CreateScaledBitmap(bmp, width, height, true);
        }

        public Bitmap CropBitmap(Bitmap bmp, int x, int y, int width, int height)
        {
            return Bitmap.CreateBitmap(bmp, x, y, width, height);
        }
    }
}
