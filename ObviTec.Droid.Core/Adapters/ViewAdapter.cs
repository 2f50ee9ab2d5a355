/*
 * Creates a new SurfaceViewAdapter, and so a new SurfaceView, on each call.
 */
using Android.Content;
using Android.Views;

namespace ObviTec.Droid.Core.Adapters
{
    public class ViewAdapter : IViewAdapter
    {
		public ISurfaceViewAdapter GetSurfaceView(Context context)
		{
			return new SurfaceViewAdapter(context);
		}
    }
}
