// Host example: does Android's part for the app. It launches MainActivity as Android does
// (OnCreate, then OnResume), with FILES as its private folder and, where FILE is given, an
// intent whose data is FILE's file:// URI, or FILE itself where it is a content:// URI, then
// turns each command typed on standard input into what a user does on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Glukalka3;
using Plugin.FilePicker;

public sealed class Host : IDisposable
{
	/// <summary>
	/// Maps each drawable resource id to its field name by reading every field of Resource.Drawable
	/// as an int, so that NameOf can name an image button by its drawable; two fields with the same
	/// id would make ToDictionary throw when the type is first used.
	/// </summary>
	static readonly Dictionary<int, string> drawables = typeof(Resource.Drawable).GetFields().ToDictionary(f => (int)f.GetValue(null), f => f.Name);

	readonly TextWriter output;

	public Host(string files, string file, TextWriter output)
	{
		this.output = output;
		// Made absolute because the activity's cache folder is derived as a sibling of this
		// folder.
		files = System.IO.Path.GetFullPath(files);
		Directory.CreateDirectory(files);
		Intent intent = file == null ? new Intent() : new Intent(Intent.ActionView, Android.Net.Uri.Parse(file.StartsWith("content:") ? file : new Uri(System.IO.Path.GetFullPath(file)).AbsoluteUri));
		// Subscribed before Launch so that toasts and dialogs shown during OnCreate or OnResume
		// are already printed.
		Toast.Shown += ShowToast;
		AlertDialog.Shown += ShowDialog;
		App = Activity.Launch<MainActivity>(files, intent);
		// Takes the first MyView in a depth-first walk of the content view; First throws, so
		// construction fails, when the layout holds none.
		Emulator = Views(App.ContentView).OfType<MyView>().First();
	}

	public MainActivity App { get; }
	public MyView Emulator { get; }

	public static void Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- FILES [FILE]");
			Environment.Exit(2);
		}
		Host host = new Host(args[0], args.Length > 1 ? args[1] : null, Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null && host.Run(line))
		{
		}
		// MyView's sound thread never ends by itself.
		Environment.Exit(0);
	}

	public void Dispose()
	{
		Toast.Shown -= ShowToast;
		AlertDialog.Shown -= ShowDialog;
	}

	void ShowToast(string text)
	{
		output.WriteLine("toast: " + text);
	}

	void ShowDialog(AlertDialog dialog)
	{
		output.WriteLine("dialog: " + Describe(dialog));
	}

	// Runs one command; false after quit.
	public bool Run(string line)
	{
		// The line is split at its first space only, so "tap Load game" gives the command "tap"
		// and the name "Load game", and "show" gives an empty name.
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line[..space];
		string name = space < 0 ? "" : line[(space + 1)..];
		try
		{
			if (command == "quit")
				return false;
			// Sleeps outside the lock so that threads and timers which take UiThread.Lock, such as
			// draws, can run meanwhile; a number that does not parse ends up in the error line
			// below.
			if (command == "wait")
				Thread.Sleep(int.Parse(name));
			else
				lock (UiThread.Lock)
					Do(command, name);
		}
		catch (Exception e)
		{
			output.WriteLine("error: " + e.Message);
		}
		return true;
	}

	void Do(string command, string name)
	{
		Target target;
		switch (command)
		{
			case "show":
				Show(App.ContentView, "");
				if (AlertDialog.Current != null)
				{
					output.WriteLine("dialog: " + Describe(AlertDialog.Current));
					Show(AlertDialog.Current.View, "  ");
				}
				ClipData clip = ((ClipboardManager)App.GetSystemService(Context.ClipboardService)).PrimaryClip;
				if (clip != null)
					output.WriteLine("clipboard: " + clip.GetItemAt(0).Text);
				break;
			case "tap":
				// Find has already printed why nothing matched.
				if ((target = Find(name)) == null)
					break;
				// A dialog button has no view and its Item is the button index; a spinner item is
				// selected, an item of any other adapter view is clicked, and a plain view gets a
				// full tap.
				if (target.Dialog != null)
					target.Dialog.PressButton(target.Item);
				else if (target.View is Spinner spinner)
					spinner.SetSelection(target.Item);
				else if (target.View is AdapterView list)
					list.PerformItemClick(target.Item);
				else
					target.View.Tap();
				break;
			case "hold":
			case "release":
				// Only plain views (Item -1) take raw touches; list items and dialog buttons,
				// whose Item is 0 or more, get the message instead.
				if ((target = Find(name)) != null && target.Item < 0)
					target.View.DispatchTouch(command == "hold" ? MotionEventActions.Down : MotionEventActions.Up);
				else if (target != null)
					output.WriteLine(name + " is not a view to touch");
				break;
			case "longtap":
				// Spinner items and plain views are rejected here; only ListView items can be
				// long-pressed.
				if ((target = Find(name)) != null && target.View is ListView && target.Item >= 0)
					((ListView)target.View).PerformItemLongClick(target.Item);
				else if (target != null)
					output.WriteLine(name + " is not a list item");
				break;
			case "type":
				// The open dialog's EditText wins over one on the screen.
				EditText edit = Views(AlertDialog.Current?.View).Concat(Views(App.ContentView)).OfType<EditText>().FirstOrDefault();
				if (edit == null)
					output.WriteLine("no edit text on the screen");
				else
					edit.Text = name;
				break;
			case "pick":
				if (!CrossFilePicker.Current.IsOpen)
					output.WriteLine("no file picker is open");
				else
					CrossFilePicker.Current.Answer(name == "" ? null : name);
				break;
			case "link":
			case "download":
				WebView web = Views(App.ContentView).OfType<WebView>().FirstOrDefault();
				if (web == null)
					output.WriteLine("no web view on the screen");
				else if (command == "link")
					web.TapLink(name);
				else
					web.TapDownloadLink(name);
				break;
			case "leave":
				App.PerformPause();
				break;
			case "return":
				App.PerformResume();
				break;
			case "screen":
				Bitmap picture = Emulator.Picture;
				if (picture == null)
				{
					output.WriteLine("nothing is drawn yet");
					break;
				}
				WriteBmp(picture, name);
				output.WriteLine("screen: " + name + " " + picture.Width + "x" + picture.Height);
				foreach (string text in picture.Texts)
					output.WriteLine("drawn over it: " + text);
				break;
			default:
				output.WriteLine("unknown command: " + command);
				break;
		}
	}

	/// <summary>
	/// Item is -1 for a plain view, otherwise an adapter position or a dialog button index; Dialog
	/// is set only for buttons.
	/// </summary>
	record Target(string Name, View View, int Item, AlertDialog Dialog);

	// The open dialog's views and buttons, else the screen's views; list and spinner items by
	// their text, image buttons by their drawable's name.
	IEnumerable<Target> Targets()
	{
		AlertDialog dialog = AlertDialog.Current;
		if (dialog == null)
			return ViewTargets(App.ContentView);
		// While a dialog is open the screen's views are not targets at all.
		return ViewTargets(dialog.View).Concat(dialog.Buttons.Select((text, i) => new Target(text, null, i, dialog)));
	}

	static IEnumerable<Target> ViewTargets(View root)
	{
		// An adapter view yields one target per item, named by the item's ToString, instead of
		// itself; with no adapter it yields nothing.
		foreach (View view in Views(root))
			if (view is AdapterView list)
				for (int i = 0; i < (list.Adapter?.Count ?? 0); i++)
					yield return new Target(list.GetItemAtPosition(i).ToString(), view, i, null);
			else
				yield return new Target(NameOf(view), view, -1, null);
	}

	// NAME, or NAME#N for the Nth view of that name.
	Target Find(string name)
	{
		int n = 1;
		// "Save#2" selects the second target named "Save"; "#0" acts as "#1", since Skip with a
		// negative count skips nothing.
		Match numbered = Regex.Match(name, "^(.+)#([0-9]+)$");
		if (numbered.Success)
		{
			name = numbered.Groups[1].Value;
			n = int.Parse(numbered.Groups[2].Value);
		}
		Target target = Targets().Where(t => t.Name == name).Skip(n - 1).FirstOrDefault();
		if (target == null)
			output.WriteLine("no view named " + name);
		return target;
	}

	static IEnumerable<View> Views(View root)
	{
		if (root == null)
			yield break;
		yield return root;
		// Children of an adapter view are not walked; its items come from the adapter instead.
		if (root is ViewGroup group && !(root is AdapterView))
			for (int i = 0; i < group.ChildCount; i++)
				foreach (View view in Views(group.GetChildAt(i)))
					yield return view;
	}

	static string NameOf(View view)
	{
		if (view is ImageView image)
			return drawables.GetValueOrDefault(image.ImageResource, "");
		return view is TextView text ? text.Text : "";
	}

	void Show(View view, string indent)
	{
		if (view == null)
			return;
		// EditText shows its hint in parentheses while empty; TrimEnd drops the trailing space
		// when a view has no name.
		string line = indent + view.GetType().Name;
		if (view is CheckBox box)
			line += (box.Checked ? " [x] " : " [ ] ") + box.Text;
		else if (view is EditText edit)
			line += " " + (edit.Text != "" ? edit.Text : "(" + edit.Hint + ")");
		else if (view is WebView web)
			line += " " + web.Url;
		else if (view is Spinner spinner && spinner.Adapter != null)
			line += " " + spinner.GetItemAtPosition(spinner.SelectedItemPosition);
		else if (!(view is AdapterView))
			line += " " + NameOf(view);
		output.WriteLine(line.TrimEnd());
		if (view is AdapterView list)
			foreach (Target item in ViewTargets(list))
				output.WriteLine(indent + "  item: " + item.Name);
		else if (view is ViewGroup group)
			for (int i = 0; i < group.ChildCount; i++)
				Show(group.GetChildAt(i), indent + "  ");
	}

	static string Describe(AlertDialog dialog)
	{
		string title = dialog.Title ?? (dialog.CustomTitle as TextView)?.Text ?? "";
		// Line breaks and the spaces around them become " / ", so "Save\n  game" prints as "Save /
		// game".
		string text = Regex.Replace(title.Trim(), @"\s*\n\s*", " / ");
		EditText edit = Views(dialog.View).OfType<EditText>().FirstOrDefault();
		if (edit != null)
			text += " \"" + edit.Text + "\"";
		return text + string.Concat(dialog.Buttons.Select(b => " [" + b + "]"));
	}

	// A 24-bit .bmp, its rows bottom up.
	static void WriteBmp(Bitmap picture, string file)
	{
		// Each row is padded to a multiple of 4 bytes: width 5 needs 15 bytes, and (15 + 3) & ~3
		// gives 16.
		int width = picture.Width, height = picture.Height, row = (width * 3 + 3) & ~3;
		using BinaryWriter bmp = new BinaryWriter(File.Create(file));
		bmp.Write("BM"u8);
		// The file size is the 54-byte header plus the padded pixel rows; the next fields are a
		// reserved zero and the pixel data offset, 54.
		bmp.Write(54 + row * height);
		bmp.Write(0);
		bmp.Write(54);
		bmp.Write(40);
		bmp.Write(width);
		// A positive height marks the rows as stored bottom up, which is why the loop below starts
		// at height - 1.
		bmp.Write(height);
		bmp.Write((short)1);
		bmp.Write((short)24);
		bmp.Write(0);
		bmp.Write(row * height);
		bmp.Write(2835);
		bmp.Write(2835);
		// Eight zero bytes fill the colours-used and important-colours fields.
		bmp.Write(0L);
		for (int y = height - 1; y >= 0; y--)
		{
			for (int x = 0; x < width; x++)
			{
				int pixel = picture.GetPixel(x, y);
				// The low three bytes of the ARGB pixel are written blue, green, red, the order a
				// 24-bit bmp uses; alpha is dropped.
				bmp.Write(new[] { (byte)pixel, (byte)(pixel >> 8), (byte)(pixel >> 16) });
			}
			bmp.Write(new byte[row - width * 3]);
		}
	}
}
