/*
 * Contract for decoding JPEG bytes into bitmaps and for producing resized or cropped bitmaps.
 */
using Android.Graphics;

namespace ObviTec.Droid.Core.Adapters
{
    public interface IImageAdapter
    {
        Bitmap GetBitmapFromJpeg(byte[] jpegData);
        Bitmap ResizeBitmap(Bitmap bmp, int width, int height);
        Bitmap CropBitmap(Bitmap source, int x, int y, int width, int height);
    }
}
