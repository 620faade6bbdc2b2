// Stand-in for Xamarin's Android.Widget (Mono.Android): layouts, text, buttons, check boxes,
// lists, spinners, adapters and toasts, with the members the app calls, and item taps
// delivered as Android delivers them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}

		public Orientation Orientation { get; set; }
		public GravityFlags Gravity { get; private set; }

		public void SetGravity(GravityFlags gravity)
		{
			Gravity = gravity;
		}
	}

	public class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout(Context context) : base(context)
		{
		}
	}

	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
		}

		public string Text { get; set; } = "";
		public string Hint { get; set; }
		public Color TextColor { get; private set; } = Color.Black;

		public void SetTextColor(Color color)
		{
			TextColor = color;
		}

		public void SetWidth(int pixels)
		{
			// Sets the layout width, keeping any height or else -2, whereas Android's
			// TextView.setWidth fixes the minimum and maximum width and leaves the layout params
			// alone.
			LayoutParameters = new ViewGroup.LayoutParams(pixels, LayoutParameters?.Height ?? -2);
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton(Context context) : base(context)
		{
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		// A tap toggles it.
		public override bool PerformClick()
		{
			Checked = !Checked;
			base.PerformClick();
			return true;
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public int ImageResource { get; private set; }

		public void SetImageResource(int resId)
		{
			ImageResource = resId;
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context)
		{
		}
	}

	public class ArrayAdapter : Java.Lang.Object
	{
		public virtual int Count
		{
			get { return 0; }
		}

		public virtual object GetItem(int position)
		{
			return null;
		}
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		readonly IList<T> objects;

		/// <summary>
		/// The resource id is ignored and no item views are built, unlike Android, which inflates
		/// each item from it.
		/// </summary>
		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			this.objects = objects;
		}

		public override int Count
		{
			get { return objects.Count; }
		}

		public override object GetItem(int position)
		{
			return objects[position];
		}
	}

	public class AdapterView : ViewGroup
	{
		public AdapterView(Context context) : base(context)
		{
		}

		public ArrayAdapter Adapter { get; set; }
		public int SelectedItemPosition { get; private set; }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public object GetItemAtPosition(int position)
		{
			return Adapter.GetItem(position);
		}

		// The item at that position is selected.
		public void SetSelection(int position)
		{
			// Raises ItemSelected at once on every call, even for the position already selected,
			// whereas Android reports a selection only when it changes.
			lock (UiThread.Lock)
			{
				SelectedItemPosition = position;
				ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
			}
		}

		// The user taps the item at that position.
		public bool PerformItemClick(int position)
		{
			lock (UiThread.Lock)
			{
				ItemClick?.Invoke(this, new ItemClickEventArgs(position));
				return ItemClick != null;
			}
		}

		// The user presses the item long; when no handler takes the press, the tap follows.
		public void PerformItemLongClick(int position)
		{
			lock (UiThread.Lock)
			{
				ItemLongClickEventArgs e = new ItemLongClickEventArgs(true, position);
				ItemLongClick?.Invoke(this, e);
				if (ItemLongClick == null || !e.Handled)
					PerformItemClick(position);
			}
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, int position)
			{
				Handled = handled;
				Position = position;
			}

			public bool Handled { get; set; }
			public int Position { get; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; }
		}
	}

	public class ListView : AdapterView
	{
		public ListView(Context context) : base(context)
		{
		}
	}

	public class Spinner : AdapterView
	{
		public Spinner(Context context) : base(context)
		{
		}
	}

	public class Toast : Java.Lang.Object
	{
		// Raised with its text as a toast is shown.
		public static event Action<string> Shown;

		Toast(string text)
		{
			Text = text;
		}

		public string Text { get; }

		/// <summary>
		/// Duration is ignored; Show only raises Shown instead of displaying anything.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast(text);
		}

		public void Show()
		{
			Shown?.Invoke(Text);
		}
	}
}
