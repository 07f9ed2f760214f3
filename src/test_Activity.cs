/*
 * Shows the login layout with no views looked up or wired, so nothing on it reacts.
 */
using Android.App;
using Android.OS;

namespace IXRIVAN
{
    [Activity(Label = "ورود کاربر", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    public class test_Activity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(2130903066);
        }
    }
}
