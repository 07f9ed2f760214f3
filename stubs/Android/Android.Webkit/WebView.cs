// Stand-in for the Android host: Android.Webkit.WebView records the URL it is asked to load (shown on the screen).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Url { get; private set; }
        /// <summary>
        /// The title is just the URL here, while Android returns the loaded page's title.
        /// </summary>
        public string Title => Url;
        public WebSettings Settings { get; } = new WebSettings();
        WebViewClient _client;

        public void LoadUrl(string url)
        {
            Url = url;
            Android.Host.Screen.AddEvent("webview " + url);
            var c = _client;
            // Nothing is fetched: the client's OnPageStarted and OnPageFinished are both posted to
            // UiThread at once, whereas Android calls them as a real page loads.
            if (c != null) Android.Host.UiThread.Post(() => { c.OnPageStarted(this, url, null); c.OnPageFinished(this, url); });
        }
        public void LoadData(string data, string mimeType, string encoding) => Url = "data:" + mimeType;
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Url = baseUrl ?? "data:" + mimeType;
        public void SetWebViewClient(WebViewClient client) => _client = client;
        public void SetWebChromeClient(WebChromeClient client) { }
        public bool CanGoBack() => false;
        public void GoBack() { }
        public void Reload() => LoadUrl(Url);
        public void StopLoading() { }
        public void ClearCache(bool includeDiskFiles) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) { }
        /// <summary>
        /// The script is never run and the callback is never called, unlike Android.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback) { }
        public void SetDownloadListener(IDownloadListener l) { }
    }

    public interface IValueCallback : IJavaObject { void OnReceiveValue(Java.Lang.Object value); }
    public interface IDownloadListener : IJavaObject { void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength); }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool DisplayZoomControls { get; set; }
        public string UserAgentString { get; set; } = "Host";
        public void SetSupportZoom(bool support) { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8 }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
    }
}
