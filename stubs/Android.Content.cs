// Stand-in for Xamarin's Android.Content (Mono.Android): Context, Intent, the clipboard and the
// dialog click arguments, with the members the app calls.
using System;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string ClipboardService = "clipboard";

		static readonly ClipboardManager clipboard = new ClipboardManager();

		// The app's private folder; the host gives it when it launches the activity.
		public Java.IO.File FilesDir { get; protected set; }

		public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

		public Java.Lang.Object GetSystemService(string name)
		{
			return name == ClipboardService ? clipboard : null;
		}
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionEdit = "android.intent.action.EDIT";
		public const string CategoryDefault = "android.intent.category.DEFAULT";

		public Intent()
		{
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; }
		public Android.Net.Uri Data { get; }

		public string DataString
		{
			get { return Data?.ToString(); }
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataHost { get; set; }
		public string DataMimeType { get; set; }
		public string DataPathPattern { get; set; }
	}

	public class ClipboardManager : Java.Lang.Object
	{
		public ClipData PrimaryClip { get; set; }
	}

	public class ClipData : Java.Lang.Object
	{
		readonly Item item;

		ClipData(Item item)
		{
			this.item = item;
		}

		public static ClipData NewPlainText(string label, string text)
		{
			return new ClipData(new Item(text));
		}

		public Item GetItemAt(int index)
		{
			return item;
		}

		public class Item : Java.Lang.Object
		{
			public Item(string text)
			{
				Text = text;
			}

			public string Text { get; }
		}
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}
}
