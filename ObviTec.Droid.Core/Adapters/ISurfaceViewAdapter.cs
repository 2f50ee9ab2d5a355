/*
 * Wraps a SurfaceView and exposes its current pixel width and height.
 */
using Android.Views;

namespace ObviTec.Droid.Core.Adapters
{
	public interface ISurfaceViewAdapter
	{
		SurfaceView SurfaceView { get; }

	    int Width { get; }
	    int Height { get; }
	}
}
