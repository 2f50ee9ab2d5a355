/*
 * Creates one SurfaceView for a context and exposes it with its size.
 */
using Android.Content;
using Android.Views;

namespace ObviTec.Droid.Core.Adapters
{
    public class SurfaceViewAdapter : ISurfaceViewAdapter
    {
        private Android.Views.SurfaceView _surfaceView;
		
        public SurfaceView SurfaceView => _surfaceView;

        public SurfaceViewAdapter(Context context)
        {
			_surfaceView = new SurfaceView(context);
        }

        /// <summary>
        /// These read the live view size, so they stay 0 until layout has measured the view.
        /// </summary>
        public int Width => _surfaceView.Width;

        public int Height => _surfaceView.Height;
    }
}
