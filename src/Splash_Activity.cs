/*
 * Start screen that waits about six seconds and then opens the main activity. OnCreate sets
 * Main_Activity.MainContext, starts a one-second timer, calls Database.RunDataBaseErtegha, shows
 * both version strings and animates a logo sized from the screen. Each timer tick raises Level,
 * and the sixth tick stops the timer and opens Main_Activity. When that activity returns, the
 * splash finishes.
 */
using System;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views.Animations;
using Android.Widget;

namespace IXRIVAN
{
    [Activity(Label = "حسابداری همراه", MainLauncher = true, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    public class Splash_Activity : Activity
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        private Timer t;
        /// <summary>
        /// Count of elapsed ticks, starting at 0.
        /// </summary>
        private short Level;

        protected override void OnCreate(Bundle bundle)
        {
            // Set before the try, so it is in place even if a later step throws.
            Activities.Main_Activity.MainContext = this;
            try
            {
                base.OnCreate(bundle);
                SetContentView(2130903064);
                t = new Timer();
                t.Interval = 1000d;
                t.Elapsed += t_Elapsed;
                // Started before the database call, so that work counts toward the wait.
                t.Start();
                Database.RunDataBaseErtegha();
                TextView versionNameText = FindViewById<TextView>(2131099857);
                versionNameText.SetText("نسخه : " + IXRIVAN.Info.Application.VersionName, TextView.BufferType.Normal);
                TextView versionText = FindViewById<TextView>(2131099858);
                versionText.SetText("Ver : " + IXRIVAN.Info.Application.AppVersion, TextView.BufferType.Normal);
                ImageView logo = FindViewById<ImageView>(2131099855);
                IXRIVAN.Info.Screen.GetResolution(this);
                // The logo is a square two-thirds of the smaller screen side: a 1080-pixel side
                // gives 720.
                int size = (int)(IXRIVAN.Info.Screen.minOf_W_H / 1.5);
                Bitmap bitmap = IXRIVAN.DAL.Images.GetImage(2130837522, size, size, this);
                logo.SetImageBitmap(bitmap);
                Animation animation = AnimationUtils.LoadAnimation(this, 2130837504);
                logo.StartAnimation(animation);
            }
            catch (Exception ex)
            {
                // Failures after the timer has started are only logged, and the main screen still
                // opens when the timer fires.
                IXRIVAN.DAL.Loger.StartLog(ex, "Splash_Activity OnCreate(Bundle bundle)");
            }
        }

        protected void t_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Ticks 1 to 5 do nothing; the sixth stops the timer and opens the main activity.
            Level++;
            switch (Level)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    break;
                default:
                    t.Stop();
                    Intent intent = new Intent(this, typeof(Activities.Main_Activity));
                    StartActivityForResult(intent, 0);
                    break;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Any return from the main activity closes the splash, whatever the code or result.
            Finish();
        }
    }
}
