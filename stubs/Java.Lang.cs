// Stand-in for Xamarin's Java.Lang (Mono.Android): the members the app calls.
namespace Java.Lang
{
	// Every Android object is a Java object, and disposable as in Xamarin.
	public class Object : System.IDisposable
	{
		public void Dispose()
		{
		}
	}
}
