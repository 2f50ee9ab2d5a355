// Stand-in for Xamarin.Android's Android.Graphics members that the app calls; bitmaps are
// SkiaSharp bitmaps, and Compress writes real JPEG files.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public enum Format
	{
		Rgb565 = 4
	}

	public class Paint : Java.Lang.Object
	{
	}

	public class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	public class Bitmap : Java.Lang.Object
	{
		internal Bitmap(SKBitmap skia)
		{
			Skia = skia;
		}

		internal SKBitmap Skia { get; }
		public int Width => Skia.Width;
		public int Height => Skia.Height;

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			var sampling = new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest);
			return new Bitmap(src.Skia.Resize(new SKImageInfo(dstWidth, dstHeight), sampling));
		}

		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
		{
			if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
			{
				throw new Java.Lang.IllegalArgumentException("the rectangle must lie inside the bitmap");
			}
			var subset = new SKBitmap();
			source.Skia.ExtractSubset(subset, SKRectI.Create(x, y, width, height));
			return new Bitmap(subset.Copy());
		}

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			using (var image = SKImage.FromBitmap(Skia))
			using (var data = image.Encode(format.Skia, quality))
			{
				data.SaveTo(stream);
			}
			// When encoding fails, this stub throws on the null data instead of returning false as
			// Android's Compress does.
			return true;
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);

			CompressFormat(SKEncodedImageFormat skia)
			{
				Skia = skia;
			}

			internal SKEncodedImageFormat Skia { get; }
		}
	}

	public static class BitmapFactory
	{
		/// <summary>
		/// Null when the bytes are no image.
		/// </summary>
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
		{
			var skia = SKBitmap.Decode(new System.ReadOnlySpan<byte>(data, offset, length));
			return skia == null ? null : new Bitmap(skia);
		}
	}
}
