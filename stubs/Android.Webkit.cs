// Stand-in for Xamarin's Android.Webkit (Mono.Android): WebView, its client, settings and
// download listener, with the members the app calls. The view renders and fetches nothing: it
// keeps the URL it shows, and the host's link and download taps reach the client and listener.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Webkit
{
	public interface IWebResourceRequest
	{
		Android.Net.Uri Url { get; }
	}

	public interface IDownloadListener
	{
		void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
	}

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android) WebView";
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
		{
			return ShouldOverrideUrlLoading(view, request.Url.ToString());
		}

		public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			return false;
		}
	}

	public class WebView : View
	{
		WebViewClient client;
		IDownloadListener listener;

		public WebView(Context context) : base(context)
		{
		}

		// The URL now shown.
		public string Url { get; private set; }

		public WebSettings Settings { get; } = new WebSettings();

		public void LoadUrl(string url)
		{
			Url = url;
		}

		public void SetWebViewClient(WebViewClient client)
		{
			this.client = client;
		}

		public void SetDownloadListener(IDownloadListener listener)
		{
			this.listener = listener;
		}

		// The user taps a link on the page: the view loads it unless the client keeps it.
		public void TapLink(string url)
		{
			lock (UiThread.Lock)
			{
				if (client != null && !client.ShouldOverrideUrlLoading(this, new Request(url)))
					LoadUrl(url);
			}
		}

		// The user taps a link to a file: the download listener gets it.
		public void TapDownloadLink(string url)
		{
			lock (UiThread.Lock)
			{
				listener?.OnDownloadStart(url, Settings.UserAgentString, null, null, -1);
			}
		}

		class Request : IWebResourceRequest
		{
			public Request(string url)
			{
				Url = Android.Net.Uri.Parse(url);
			}

			public Android.Net.Uri Url { get; }
		}
	}
}
