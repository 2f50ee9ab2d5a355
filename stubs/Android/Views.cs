// Stand-in for Xamarin.Android's Android.Views and Android.Widget members that the app calls: a
// tree of views with measure, layout, visibility, focus, key presses and touches, surface views
// whose surfaces live with the activity, and tap and pinch gesture detectors.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;

namespace Android.Views
{
	public enum Keycode
	{
		Back = 4
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
	}

	public enum LayerType
	{
		None = 0,
		Software = 1,
		Hardware = 2
	}

	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	public enum WindowFeatures
	{
		ActionBar = 8
	}

	public enum SoftInput
	{
		StateUnspecified = 0,
		StateAlwaysHidden = 3,
		StateVisible = 4
	}

	public class Window : Java.Lang.Object
	{
		/// <summary>
		/// This stub always returns true, where Android throws once the window's content has been
		/// set.
		/// </summary>
		public bool RequestFeature(WindowFeatures featureId) => true;

		/// <summary>
		/// Whether the soft keyboard comes up when an input takes focus.
		/// </summary>
		public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;

		internal SoftInput SoftInputMode { get; private set; }
	}

	public enum SurfaceOrientation
	{
		Rotation0 = 0,
		Rotation90 = 1,
		Rotation180 = 2,
		Rotation270 = 3
	}

	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	public class Display : Java.Lang.Object
	{
		/// <summary>
		/// The phone is held upright.
		/// </summary>
		public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
	}

	internal class WindowManager : Java.Lang.Object, IWindowManager
	{
		/// <summary>
		/// This stub makes a new Display on each call, and its Rotation stays at zero even after
		/// Phone.Rotate swaps the screen's sides, unlike Android.
		/// </summary>
		public Display DefaultDisplay => new Display();
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		PointerDown = 5,
		PointerUp = 6
	}

	public class MotionEvent : Java.Lang.Object
	{
		readonly float[] _x, _y;

		internal MotionEvent(MotionEventActions action, float[] x, float[] y)
		{
			Action = action;
			_x = x;
			_y = y;
		}

		public MotionEventActions Action { get; }
		public int PointerCount => _x.Length;
		public float GetX() => _x[0];
		public float GetY() => _y[0];

		internal float Span => PointerCount < 2 ? 0 : (float)Math.Sqrt(Math.Pow(_x[1] - _x[0], 2) + Math.Pow(_y[1] - _y[0], 2));
	}

	public class View : Java.Lang.Object
	{
		const int EXACTLY = 1 << 30, AT_MOST = 2 << 30, MODE_MASK = 3 << 30;

		ViewStates _visibility = ViewStates.Visible;
		int _measuredWidth, _measuredHeight;

		public View(Context context)
		{
			Context = context;
		}

		public Context Context { get; }
		public View Parent { get; internal set; }

		/// <summary>
		/// Runs the action on the main thread, after what it is doing now.
		/// </summary>
		public bool Post(Action action)
		{
			Phone.Post(action);
			return true;
		}
		public string ContentDescription { get; set; }
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public int Width => Right - Left;
		public int Height => Bottom - Top;
		public int MeasuredWidth => _measuredWidth;
		public int MeasuredHeight => _measuredHeight;
		/// <summary>
		/// Both minimums are fixed at zero, where Android takes them from the view's minimum size
		/// and background.
		/// </summary>
		protected int SuggestedMinimumWidth => 0;
		protected int SuggestedMinimumHeight => 0;

		/// <summary>
		/// Set for the root view of a shown page while the page is alive.
		/// </summary>
		internal bool IsAttachedRoot { get; set; }

		public event EventHandler<KeyEventArgs> KeyPress;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<ScrollChangeEventArgs> ScrollChange;

		public ViewStates Visibility
		{
			get { return _visibility; }
			set
			{
				if (_visibility == value)
				{
					return;
				}
				_visibility = value;
				DispatchVisibilityChanged(this, value);
			}
		}

		/// <summary>
		/// Shown while it and every parent are visible under an attached root.
		/// </summary>
		public bool IsShown
		{
			get
			{
				for (var view = this; view != null; view = view.Parent)
				{
					if (view.Visibility != ViewStates.Visible)
					{
						return false;
					}
					if (view.IsAttachedRoot)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool RequestFocus()
		{
			// Focus always moves here, even to a hidden view; Android refuses a view that is not
			// focusable or not visible and returns false.
			Phone.FocusedView = this;
			return true;
		}

		internal static int ExactlySpec(int size) => size | EXACTLY;

		public static int ResolveSize(int size, int measureSpec)
		{
			var specSize = measureSpec & ~MODE_MASK;
			switch (measureSpec & MODE_MASK)
			{
				case EXACTLY: return specSize;
				case AT_MOST: return Math.Min(size, specSize);
				default: return size;
			}
		}

		public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(ResolveSize(SuggestedMinimumWidth, widthMeasureSpec), ResolveSize(SuggestedMinimumHeight, heightMeasureSpec));
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			_measuredWidth = measuredWidth;
			_measuredHeight = measuredHeight;
		}

		public void Layout(int l, int t, int r, int b)
		{
			var changed = l != Left || t != Top || r != Right || b != Bottom;
			int oldWidth = Width, oldHeight = Height;
			Left = l;
			Top = t;
			Right = r;
			Bottom = b;
			if (Width != oldWidth || Height != oldHeight)
			{
				OnSizeChanged(Width, Height, oldWidth, oldHeight);
			}
			OnLayout(changed, l, t, r, b);
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
		}

		internal void DispatchScrollChange(int scrollX, int scrollY, int oldScrollX, int oldScrollY)
		{
			ScrollChange?.Invoke(this, new ScrollChangeEventArgs(scrollX, scrollY, oldScrollX, oldScrollY));
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
		}

		/// <summary>
		/// This stub schedules nothing; views are laid out only when Layout is called directly,
		/// whereas Android queues a layout pass.
		/// </summary>
		public virtual void RequestLayout()
		{
		}

		/// <summary>
		/// This stub ignores the layer type.
		/// </summary>
		public void SetLayerType(LayerType layerType, Paint paint)
		{
		}

		protected virtual void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility)
		{
		}

		protected virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;

		internal virtual void DispatchVisibilityChanged(View changedView, ViewStates visibility) => OnVisibilityChanged(changedView, visibility);

		internal virtual void DispatchConfigurationChanged(Configuration newConfig) => OnConfigurationChanged(newConfig);

		internal bool DispatchKeyPress(KeyEvent e)
		{
			if (KeyPress == null)
			{
				return OnKeyDown(e.KeyCode, e);
			}
			var args = new KeyEventArgs(true, e);
			KeyPress(this, args);
			return args.Handled;
		}

		internal void DispatchTouch(MotionEvent e) => Touch?.Invoke(this, new TouchEventArgs(true, e));

		/// <summary>
		/// The view leaves the screen for good.
		/// </summary>
		internal virtual void Detach()
		{
			if (Phone.FocusedView == this)
			{
				Phone.FocusedView = null;
			}
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, KeyEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }
			public KeyEvent Event { get; }
			public Keycode KeyCode => Event.KeyCode;
		}

		public class ScrollChangeEventArgs : EventArgs
		{
			public ScrollChangeEventArgs(int scrollX, int scrollY, int oldScrollX, int oldScrollY)
			{
				ScrollX = scrollX;
				ScrollY = scrollY;
				OldScrollX = oldScrollX;
				OldScrollY = oldScrollY;
			}

			public int ScrollX { get; }
			public int ScrollY { get; }
			public int OldScrollX { get; }
			public int OldScrollY { get; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
	}

	public abstract class ViewGroup : View
	{
		readonly List<View> _children = new List<View>();

		protected ViewGroup(Context context) : base(context)
		{
		}

		public int ChildCount => _children.Count;

		public View GetChildAt(int index) => _children[index];

		/// <summary>
		/// This stub takes over a child that already has a parent, where Android throws
		/// IllegalStateException.
		/// </summary>
		public void AddView(View child)
		{
			child.Parent = this;
			_children.Add(child);
		}

		protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

		internal IEnumerable<View> Children => _children;

		internal override void DispatchVisibilityChanged(View changedView, ViewStates visibility)
		{
			base.DispatchVisibilityChanged(changedView, visibility);
			_children.ToList().ForEach(c => c.DispatchVisibilityChanged(changedView, visibility));
		}

		internal override void DispatchConfigurationChanged(Configuration newConfig)
		{
			base.DispatchConfigurationChanged(newConfig);
			_children.ToList().ForEach(c => c.DispatchConfigurationChanged(newConfig));
		}

		internal override void Detach()
		{
			_children.ToList().ForEach(c => c.Detach());
			base.Detach();
		}
	}

	public interface ISurfaceHolder : IJavaObject
	{
		void AddCallback(ISurfaceHolderCallback callback);
	}

	public interface ISurfaceHolderCallback : IJavaObject
	{
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	/// <summary>
	/// Its surface exists once the view has a size and while the activity runs.
	/// </summary>
	public class SurfaceView : View, ISurfaceHolder, ISurfaceHolderCallbackSource
	{
		readonly List<ISurfaceHolderCallback> _callbacks = new List<ISurfaceHolderCallback>();
		bool _created, _added;

		public SurfaceView(Context context) : base(context)
		{
		}

		public ISurfaceHolder Holder => this;

		public void AddCallback(ISurfaceHolderCallback callback) => _callbacks.Add(callback);

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			if (_created && changed)
			{
				_callbacks.ToList().ForEach(c => c.SurfaceChanged(this, Format.Rgb565, Width, Height));
			}
			if (!_added && Width > 0 && Height > 0)
			{
				_added = true;
				Phone.AddSurface(this);
			}
		}

		void ISurfaceHolderCallbackSource.Create()
		{
			if (_created)
			{
				return;
			}
			_created = true;
			_callbacks.ToList().ForEach(c => c.SurfaceCreated(this));
			_callbacks.ToList().ForEach(c => c.SurfaceChanged(this, Format.Rgb565, Width, Height));
		}

		void ISurfaceHolderCallbackSource.Destroy()
		{
			if (!_created)
			{
				return;
			}
			_created = false;
			_callbacks.ToList().ForEach(c => c.SurfaceDestroyed(this));
		}

		internal override void Detach()
		{
			Phone.RemoveSurface(this);
			base.Detach();
		}
	}

	/// <summary>
	/// A press and release with one finger is a tap.
	/// </summary>
	public class GestureDetector : Java.Lang.Object
	{
		readonly SimpleOnGestureListener _listener;
		MotionEvent _down;

		public GestureDetector(Context context, SimpleOnGestureListener listener)
		{
			_listener = listener;
		}

		public bool OnTouchEvent(MotionEvent e)
		{
			switch (e.Action)
			{
				case MotionEventActions.Down:
					_down = e;
					return true;
				case MotionEventActions.PointerDown:
					_down = null;
					return false;
				case MotionEventActions.Up:
					var down = _down;
					_down = null;
					// This stub confirms the tap at once on release, where Android waits out the
					// double-tap timeout first and drops a press that moved too far.
					return down != null && _listener.OnSingleTapConfirmed(down);
				default:
					return false;
			}
		}

		public class SimpleOnGestureListener : Java.Lang.Object
		{
			public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
		}
	}

	/// <summary>
	/// Two fingers moving apart or together; ScaleFactor is the span now against the span when the
	/// listener last accepted a step.
	/// </summary>
	public class ScaleGestureDetector : Java.Lang.Object
	{
		readonly SimpleOnScaleGestureListener _listener;
		float _previousSpan, _currentSpan;
		bool _inProgress;

		public ScaleGestureDetector(Context context, SimpleOnScaleGestureListener listener)
		{
			_listener = listener;
		}

		public float ScaleFactor => _previousSpan > 0 ? _currentSpan / _previousSpan : 1;

		public bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.PointerDown && e.PointerCount == 2)
			{
				_previousSpan = _currentSpan = e.Span;
				_inProgress = _listener.OnScaleBegin(this);
			}
			else if (e.Action == MotionEventActions.Move && e.PointerCount == 2 && _inProgress)
			{
				_currentSpan = e.Span;
				if (_listener.OnScale(this))
				{
					_previousSpan = _currentSpan;
				}
			}
			else if (e.Action == MotionEventActions.PointerUp && _inProgress)
			{
				_inProgress = false;
				_listener.OnScaleEnd(this);
			}
			return true;
		}

		public class SimpleOnScaleGestureListener : Java.Lang.Object
		{
			public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;
			public virtual bool OnScale(ScaleGestureDetector detector) => false;
			public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
		}
	}
}

namespace Android.Widget
{
	using Android.Views;

	/// <summary>
	/// Lays every child over its whole area; the phone shows each page in one.
	/// </summary>
	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			foreach (var child in Children)
			{
				// This stub gives every child the frame's full size and ignores layout parameters
				// and gravity, which Android's FrameLayout honours.
				child.Measure(ExactlySpec(r - l), ExactlySpec(b - t));
				child.Layout(0, 0, r - l, b - t);
			}
		}
	}
}
