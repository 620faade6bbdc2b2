// Stand-in for the file picker plug-in (Plugin.FilePicker): the members the app calls. No
// registry serves the plug-in for this platform. A pick stays open until the host answers it
// with the path the user picked, or cancels it.
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
	public class FileData
	{
		public FileData(string filePath)
		{
			FilePath = filePath;
		}

		public string FilePath { get; }
	}
}

namespace Plugin.FilePicker
{
	public static class CrossFilePicker
	{
		public static FilePickerImplementation Current { get; } = new FilePickerImplementation();
	}

	public class FilePickerImplementation
	{
		TaskCompletionSource<FileData> pick;

		// True while the picker waits for the user.
		public bool IsOpen
		{
			get { return pick != null; }
		}

		public Task<FileData> PickFile()
		{
			pick = new TaskCompletionSource<FileData>();
			return pick.Task;
		}

		// The user picks the file at that path, or cancels with null. The app goes on at once,
		// as on Android's UI thread.
		public void Answer(string path)
		{
			lock (Android.OS.UiThread.Lock)
			{
				TaskCompletionSource<FileData> answered = pick;
				pick = null;
				answered?.SetResult(path == null ? null : new FileData(path));
			}
		}
	}
}
