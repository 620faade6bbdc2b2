// Stand-in for Xamarin's Android.Content.PM (Mono.Android): the enums of the Activity attribute.
namespace Android.Content.PM
{
	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3
	}

	[System.Flags]
	public enum ConfigChanges
	{
		Orientation = 0x80,
		ScreenSize = 0x400
	}

	public enum ScreenOrientation
	{
		Landscape = 0,
		Portrait = 1
	}
}
