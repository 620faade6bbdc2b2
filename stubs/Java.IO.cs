// Stand-in for Xamarin's Java.IO (Mono.Android): the members the app calls.
namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		readonly string path;

		public File(string path)
		{
			this.path = path;
		}

		public override string ToString()
		{
			return path;
		}
	}
}
