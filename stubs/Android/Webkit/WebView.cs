// Stands in for Mono.Android's Android.Webkit (WebView, WebViewClient, WebSettings): a web view that keeps the page it was sent to.
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
	}

	/// <summary>Told what the page does; the device reports the pages the view reaches.</summary>
	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageFinished (WebView view, string url) { }
	}

	public class WebView : ViewGroup
	{
		public WebView (Context context) : base (context) { }

		public WebSettings Settings { get; } = new WebSettings ();
		public WebViewClient WebViewClient { get; private set; }
		public string Url { get; private set; }

		public void SetWebViewClient (WebViewClient client) => WebViewClient = client;
		public void LoadUrl (string url) => Url = url;
	}
}
