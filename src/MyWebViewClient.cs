using Android.Webkit;
using Java.Lang;
using System.Net;

namespace Glukalka3
{
	public partial class HelloWebViewClient : WebViewClient
	{
		/// <summary>
		/// Every link opens in the same WebView. Returning true means the host handled it.
		/// </summary>
		public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
		{
			view.LoadUrl(url);

			return true;
		}
	}


	public class CustomDownloadListener : Java.Lang.Object, IDownloadListener
	{
		string rv;
		/// <summary>
		/// Only "%20" becomes a space, so "my%20game.tap" gives "my game.tap". Other escapes stay
		/// as they are.
		/// </summary>
		string Clear(string arg)
		{
			rv = "";
			for(int i=0; i<arg.Length; i++)
			{
				if(arg[i]=='%' && i+2<arg.Length && arg[i+1]=='2' && arg[i+2]=='0')
				{
					rv = rv + " ";
					i += 2;
				}
				else
				{
					rv = rv + arg[i].ToString();
				}
			}
			return rv;
		}
		public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
		{
			// The file is saved into global.s under the URL's last path segment.
			string bld = global.s + "/" + System.IO.Path.GetFileName(url);


			// This function is called every time the Webview clicks on a Download element (i.e.: an <a> tag pointing to a ".pdf" file)
			bld = Clear(bld);

			// We will use a WebClient to download the desired file
			using (WebClient wc = new WebClient())
			{
				// Once the file has completed its download, we will call Wc_DownloadFileCompleted()
				wc.DownloadFileCompleted += Wc_DownloadFileCompleted;

				// Finally, we request a file download using webClient.DownloadFileAsync(), which receives:
				//  First param: the url of the file we wish to download
				//  Second param: the path where we will download the file to
				//  Third param: the path again, so that a failed download's partial file can be deleted
				wc.DownloadFileAsync(new System.Uri(url), bld, bld);
			}
		}
		/// <summary>
		/// UserState holds the target path passed to DownloadFileAsync, so a failed or cancelled
		/// download removes its partial file.
		/// </summary>
		void Wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			if (e.Error != null || e.Cancelled)
				System.IO.File.Delete((string)e.UserState);
		}
	}
}
