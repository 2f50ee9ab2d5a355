/*
 * Factory for surface-view wrappers created against a given Android context.
 */
using Android.Content;
using Android.Views;
using AView = Android.Views.View;

namespace ObviTec.Droid.Core.Adapters
{
    public interface IViewAdapter
    {
		ISurfaceViewAdapter GetSurfaceView(Context context);
    }
}
