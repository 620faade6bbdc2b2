// Stand-in for Xamarin's Android.Content.Res (Mono.Android): Resources.
namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
	}
}
