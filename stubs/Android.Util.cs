// Stand-in for Xamarin's Android.Util (Mono.Android): the screen's size in pixels.
namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; } = 1080;
		public int HeightPixels { get; } = 1920;
	}
}
