// Stand-in for Xamarin's Android.App (Mono.Android): Activity, its attribute and AlertDialog,
// with the members the app calls, and the entry points through which the host does
// Android's part: it launches, pauses, resumes and destroys the activity and presses dialog
// buttons.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public string Label { get; set; }
		public Android.Content.PM.LaunchMode LaunchMode { get; set; }
		public bool MainLauncher { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	}

	public class Activity : Context
	{
		// The activity in the foreground; its content view is the screen shown.
		public static Activity Current { get; private set; }

		public Intent Intent { get; set; }

		public View ContentView { get; private set; }

		public void SetContentView(View view)
		{
			ContentView = view;
		}

		// Every permission is granted.
		public void RequestPermissions(string[] permissions, int requestCode)
		{
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		// Android starts the app: the activity is made with its files folder and the intent
		// that opened it, created and resumed. A new window starts with no dialog.
		public static T Launch<T>(string filesDir, Intent intent) where T : Activity, new()
		{
			lock (UiThread.Lock)
			{
				AlertDialog.DismissAll();
				T activity = new T();
				activity.FilesDir = new Java.IO.File(filesDir);
				activity.Intent = intent;
				Current = activity;
				activity.OnCreate(null);
				activity.OnResume();
				return activity;
			}
		}

		// The app goes to the background.
		public void PerformPause()
		{
			lock (UiThread.Lock)
			{
				OnPause();
			}
		}

		// The activity ends, paused first as on a phone.
		public void PerformDestroy()
		{
			lock (UiThread.Lock)
			{
				OnPause();
				OnDestroy();
			}
		}

		// The app comes back to the foreground.
		public void PerformResume()
		{
			lock (UiThread.Lock)
			{
				OnResume();
			}
		}
	}

	public class AlertDialog : Java.Lang.Object
	{
		const int ButtonPositive = -1;
		const int ButtonNegative = -2;

		static readonly List<AlertDialog> open = new List<AlertDialog>();

		// The open dialog on top, or null.
		public static AlertDialog Current
		{
			get { return open.Count > 0 ? open[open.Count - 1] : null; }
		}

		// Raised as a dialog is shown.
		public static event Action<AlertDialog> Shown;

		readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler, int Which)> buttons = new List<(string, EventHandler<DialogClickEventArgs>, int)>();

		protected AlertDialog(Context context)
		{
		}

		public string Title { get; private set; }
		public View CustomTitle { get; private set; }
		public View View { get; private set; }
		public int Icon { get; private set; }
		public bool Cancelable { get; private set; } = true;

		public IReadOnlyList<string> Buttons
		{
			get { return buttons.ConvertAll(b => b.Text); }
		}

		public void SetTitle(string title)
		{
			Title = title;
		}

		public void SetView(View view)
		{
			View = view;
		}

		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
		{
			SetButton(ButtonPositive, text, handler);
		}

		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
		{
			SetButton(ButtonNegative, text, handler);
		}

		void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
		{
			buttons.RemoveAll(b => b.Which == which);
			buttons.Add((text, handler, which));
		}

		public void SetCancelable(bool flag)
		{
			Cancelable = flag;
		}

		public void Show()
		{
			open.Remove(this);
			open.Add(this);
			Shown?.Invoke(this);
		}

		public void Dismiss()
		{
			open.Remove(this);
		}

		internal static void DismissAll()
		{
			open.Clear();
		}

		// The user presses the button at that index: the dialog closes and its handler runs.
		public void PressButton(int index)
		{
			lock (UiThread.Lock)
			{
				var button = buttons[index];
				Dismiss();
				button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
			}
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;

			public Builder(Context context)
			{
				dialog = new AlertDialog(context);
			}

			public Builder SetTitle(string title)
			{
				dialog.SetTitle(title);
				return this;
			}

			public Builder SetCustomTitle(View customTitleView)
			{
				dialog.CustomTitle = customTitleView;
				return this;
			}

			public Builder SetIcon(int iconId)
			{
				dialog.Icon = iconId;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.SetButton(ButtonPositive, text, handler);
				return this;
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.SetButton(ButtonNegative, text, handler);
				return this;
			}

			public AlertDialog Create()
			{
				return dialog;
			}

			public AlertDialog Show()
			{
				dialog.Show();
				return dialog;
			}
		}
	}
}
