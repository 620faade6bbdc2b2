// Stand-in for Xamarin's Android.Content (Mono.Android): Context, Intent, the content resolver,
// the clipboard and the dialog click arguments, with the members the app calls.
using System;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string ClipboardService = "clipboard";

		static readonly ClipboardManager clipboard = new ClipboardManager();

		// The app's private folder; the host gives it when it launches the activity.
		public Java.IO.File FilesDir { get; protected set; }

		// The app's cache folder, "cache" beside its files folder as on a phone.
		public Java.IO.File CacheDir
		{
			get { return new Java.IO.File(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(FilesDir.ToString()), "cache")).FullName); }
		}

		public ContentResolver ContentResolver { get; } = new ContentResolver();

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

	// Other apps' content providers. The one stand-in provider serves documents whose id, the
	// URI's last segment, is the file's absolute path on this machine:
	// content://AUTHORITY/document/%2Fdir%2Fgame.sna.
	public class ContentResolver : Java.Lang.Object
	{
		public System.IO.Stream OpenInputStream(Android.Net.Uri uri)
		{
			return System.IO.File.OpenRead(System.Uri.UnescapeDataString(new System.Uri(uri.ToString()).Segments[^1]));
		}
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
