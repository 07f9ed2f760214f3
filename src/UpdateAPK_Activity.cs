/*
 * Shows the server's update page in a WebView, with JavaScript enabled and the app's AppVersion
 * passed as the version query value.
 */
using Android.App;
using Android.OS;
using Android.Webkit;

namespace IXRIVAN
{
    [Activity(Label = "بروزرسانی نرم افزار", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    public class UpdateAPK_Activity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(2130903042);
            WebView webView = FindViewById<WebView>(2131099662);
            webView.Settings.JavaScriptEnabled = true;
            webView.LoadUrl("https://updates.example/panel/androidapp.aspx?version=" + IXRIVAN.Info.Application.AppVersion.ToString());
        }
    }
}
