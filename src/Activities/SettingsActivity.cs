/*
 * Android settings screen with a toolbar and three swipeable tabs. OnCreate inflates the layout,
 * finds the pager, tabs and toolbar, makes the toolbar the action bar and shows a back arrow with
 * no title. Each OnResume builds a new adapter holding the three settings fragments, binds it to
 * the pager, links the tabs to it and gives every tab a custom inflated view. Any failure there is
 * logged and reported instead of crashing the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Firebase.Crash;
using IXRIVAN.Adapters;
using IXRIVAN.Fragments.Settings;
using IXRIVAN.ViewAux;
using static Android.Views.View;


namespace IXRIVAN.Activities
{
    [Activity(Label = "تنظیمات"), MetaData("android.support.PARENT_ACTIVITY", Value = "ixrivan.ixrivan.ixrivan.MainActivity")]
    class SettingsActivity : AppCompatActivity
    {
        ViewPager contentsPager;
        TabLayout tabs;
        Toolbar toolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Settings);
            // Must follow SetContentView, because FindViewById searches the inflated layout, and
            // precede SetSupportActionBar, which needs the toolbar field set.
            Initialize();
            SetSupportActionBar(toolbar);
            SetupToolbar();
        }

        protected override void OnResume()
        {
            base.OnResume();

            try
            {
                // Runs on every resume, so returning to this screen replaces the adapter and the
                // tab views each time.
                Populate(); 
            }
            catch (System.Exception _ex)
            {
                IXRIVAN.DAL.Loger.StartLog(_ex);
                Firebase.Crash.FirebaseCrash.Report(_ex);
            }
            
        }

        void Initialize()
        {
            contentsPager = FindViewById<ViewPager>(Resource.Id.settings_contents);
            tabs = FindViewById<TabLayout>(Resource.Id.tabs);
            toolbar = FindViewById<Toolbar>(Resource.Id.settings_toolbar);
        }

        void Populate()
        {
            ViewPagerAdapter _adapter = new ViewPagerAdapter(SupportFragmentManager);
            _adapter.AddFragment(SettingsFactorFragment.NewInstance(), "فاکتور");
            _adapter.AddFragment(SettingsCustomerFragment.NewInstance(), "اشخاص");
            _adapter.AddFragment(SettingsProductsFragment.NewInstance(), "کالا");

            contentsPager.Adapter = _adapter;
            // Tabs are created from the pager's adapter pages, so the loop below sees one tab per
            // added fragment, three here.
            tabs.SetupWithViewPager(contentsPager);
            for (int i = 0; i < tabs.TabCount; i++)
            {
                // Inflated with a null parent, and the result is cast directly, so the layout's
                // root must be a PersianTextView.
                PersianTextView _tv = (PersianTextView)LayoutInflater.From(this).Inflate(Resource.Layout.CustomTabView, null);
                tabs.GetTabAt(i).SetCustomView(_tv);
            }
        }

        void SetupToolbar()
        {
            // Together with the parent activity metadata, this arrow gives the screen up
            // navigation.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_arrow_icon);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
        }
    }
}
