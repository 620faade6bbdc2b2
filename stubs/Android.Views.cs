// Stand-in for Xamarin's Android.Views (Mono.Android): View, ViewGroup and touch events, with
// the members the app calls, and input delivered as Android delivers a user's touches.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Android.Views
{
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3
	}

	[Flags]
	public enum GravityFlags
	{
		Left = 0x03,
		Right = 0x05
	}

	public class MotionEvent : Java.Lang.Object
	{
		public MotionEvent(MotionEventActions action)
		{
			Action = action;
		}

		public MotionEventActions Action { get; }
	}

	public class View : Java.Lang.Object
	{
		public View(Context context)
		{
			Context = context;
		}

		public Context Context { get; }
		public ViewGroup Parent { get; internal set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public bool Pressed { get; set; }

		// The bitmap last drawn on this view's canvas.
		public Bitmap Picture { get; private set; }

		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler Click;

		// True while the view is part of the screen shown.
		public bool IsShown
		{
			get
			{
				View root = this;
				while (root.Parent != null)
					root = root.Parent;
				return Activity.Current != null && root == Activity.Current.ContentView;
			}
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		// A shown view is drawn on a canvas of its size.
		public void Invalidate()
		{
			lock (UiThread.Lock)
			{
				if (!IsShown)
					return;
				Canvas canvas = new Canvas(LayoutParameters?.Width ?? 0, LayoutParameters?.Height ?? 0);
				OnDraw(canvas);
				Picture = canvas.Drawn ?? Picture;
			}
		}

		// A draw asked for from any thread: it runs on the UI thread.
		public void PostInvalidate()
		{
			Invalidate();
		}

		// A finger goes down or up on the view; true where a Touch handler handled it.
		public bool DispatchTouch(MotionEventActions action)
		{
			lock (UiThread.Lock)
			{
				if (Touch == null)
					return false;
				TouchEventArgs e = new TouchEventArgs(true, new MotionEvent(action));
				Touch(this, e);
				return e.Handled;
			}
		}

		// A tap: Down, then Up, and Click where no Touch handler handled them.
		public void Tap()
		{
			lock (UiThread.Lock)
			{
				bool down = DispatchTouch(MotionEventActions.Down);
				bool up = DispatchTouch(MotionEventActions.Up);
				if (!down && !up)
					PerformClick();
			}
		}

		public virtual bool PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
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

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public int ChildCount
		{
			get { return children.Count; }
		}

		public View GetChildAt(int index)
		{
			return children[index];
		}

		public void AddView(View child)
		{
			children.Add(child);
			child.Parent = this;
		}

		public void AddView(View child, int width, int height)
		{
			child.LayoutParameters = new LayoutParams(width, height);
			AddView(child);
		}

		public class LayoutParams : Java.Lang.Object
		{
			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}
	}
}
