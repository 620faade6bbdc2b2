// Stand-in for Xamarin's Android.Net (Mono.Android): Uri.
namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri(string text)
		{
			this.text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		// The decoded path, "/dir/game.sna" for "file:///dir/game.sna".
		public string Path
		{
			get { return System.Uri.UnescapeDataString(new System.Uri(text).AbsolutePath); }
		}

		public string Scheme
		{
			get { return new System.Uri(text).Scheme; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
