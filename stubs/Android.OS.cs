// Stand-in for Xamarin's Android.OS (Mono.Android): Bundle, and the lock that stands for
// Android's single UI thread.
namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}

	// Android runs draws and input one at a time on its UI thread. Here every entry point
	// that the host or a timer calls (launch, pause, resume, taps, draws, picker answers)
	// holds this lock while it runs.
	public static class UiThread
	{
		public static readonly object Lock = new object();
	}
}
