// Stand-in for Mono.Android's Android.Webkit: there is no browser engine here; a WebView keeps the
// URL it was asked to load, which the Device shows.
using Android.Content;

namespace Android.Webkit
{
	public class WebView : Android.Views.View
	{
		public WebView(Context context) : base(context) { Settings = new WebSettings(); Clickable = false; }
		public WebView(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
		public WebSettings Settings { get; private set; }
		public string Url { get; private set; }
		internal WebViewClient Client;
		public void LoadUrl(string url) { Url = url; }
		public void SetWebViewClient(WebViewClient client) { Client = client; }
	}

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
	}
}
