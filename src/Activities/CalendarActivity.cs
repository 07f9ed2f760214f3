/*
 * Shows a calendar screen. It sets a translucent status bar, inflates its layout, installs the
 * layout's toolbar as the support action bar, and places a new CalendarFragment into the frame
 * layout. The options menu adds a back arrow, which uses the parent-activity metadata to navigate
 * up.
 */
using System;
using Android.App;
using Android.Views;
using Android.OS;
using Android.Support.V4.App;
using IXRIVAN.Fragments;
using Android.Support.V7.App;
using IXRIVAN.DAL;
using Firebase.Crash;
using Android.Support.V7.Widget;
using IXRIVAN.Classes.Misc;
using Android.Locations;
using Android.Content;

namespace IXRIVAN.Activities
{
    [Activity(Label = "تقویم",MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "ixrivan.ixrivan.ixrivan.MainActivity")]
    public class CalendarActivity : AppCompatActivity
    {
        Toolbar toolbar;
		Location currentLocation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			this.Window.AddFlags(WindowManagerFlags.TranslucentStatus);
            SetContentView(Resource.Layout.activity_calendar);

            // Initialize must run before the options menu is built. OnCreateOptionsMenu reads
            // SupportActionBar, which only exists after SetSupportActionBar has been called.
            Initialize();
            Populate();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_general, menu);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_white_24dp);
           
            return base.OnCreateOptionsMenu(menu);
        }


        private void Initialize()
        {
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
        }

        private void Populate()
        {
            try
            {
                // This runs on every OnCreate, including after recreation, so a fragment restored
                // into frameLayout is replaced by a fresh one. Failures are logged and reported
                // rather than crashing the activity.
                var tran = SupportFragmentManager.BeginTransaction();
                var calendarFrag = CalendarFragment.NewInstance();
                tran.Replace(Resource.Id.frameLayout, calendarFrag);
                tran.Commit();

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }
    }
}
