// Stand-in for Xamarin's Android namespace (Mono.Android): the platform's resource ids and
// permission names that the app uses, with the values Android gives them.
namespace Android
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int IcDialogDialer = 17301544;
		}

		public partial class Layout
		{
			public const int SimpleListItem1 = 17367043;
			public const int SimpleSpinnerItem = 17367048;
		}
	}

	public static class Manifest
	{
		public static class Permission
		{
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
		}
	}
}
