/*
 * Hosts the main screen: a toolbar, a three-tab pager and two side drawers, with a clock line in
 * the toolbar that a one-second timer refreshes. OnCreate initializes Firebase, builds the views
 * and wires the click and tab handlers. OnResume warns about an old accounting database version,
 * starts the timer, requests any missing permissions and runs the Cache steps. When a location
 * permission is granted, a fused location request starts, only once per activity instance. Login
 * results come back through OnActivityResult, and the activity finishes when the login chain
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database.Sqlite;
using Android.Gms.Common;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Firebase;
using Firebase.Analytics;
using Firebase.Crash;
using IXRIVAN.Adapters;
using IXRIVAN.Classes;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using IXRIVAN.Fragments.Main;
using IXRIVAN.Info;
using IXRIVAN.galtemex.IxriVan;
using static Android.Support.V7.App.AlertDialog;
using Environment = System.Environment;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using System.IO;
using System.Threading.Tasks;

namespace IXRIVAN.Activities
{
    /// <summary>
    /// Implements the permission callback and the dialog click listener, so the activity itself is
    /// the neutral button handler of the version warning dialog.
    /// </summary>
    [Activity(Label = "صفحه اصلی", MainLauncher = false, Name = "ixrivan.ixrivan.ixrivan.MainActivity")]
    class MainActivity : AppCompatActivity, ActivityCompat.IOnRequestPermissionsResultCallback, IDialogInterfaceOnClickListener
    {
        DrawerLayout drawer;
        Toolbar toolbar;
        TabLayout tabs;

        ViewPager tabsContent;

        TextView status;

        ImageView refreshIcon, leftDrawerIcon;

        /// <summary>
        /// Set in OnCreate so that static helpers such as SendFirebaseEvent can check that an
        /// activity exists; it stays null until the first OnCreate.
        /// </summary>
        public static Context MainContext;
        const int REQUEST_PHONE_STATE = 1;
        const int WRITE_EXTERNAL_STORAGE = 2;
        /// <summary>
        /// Used both as the request code for the combined permission request and as the last
        /// counter value of the clock message cycle in Timer_Tick.
        /// </summary>
        private const int AGGREGATE = 10;
        /// <summary>
        /// Created in every OnResume and disposed in OnPause, so exactly one ticking timer exists
        /// while the activity is in the foreground.
        /// </summary>
        Timer timer;
        /// <summary>
        /// Static, so the message cycle position carries over when the activity is recreated; it
        /// counts ticks from 0 up to 11 and then wraps to 0.
        /// </summary>
        static int LastMSGSt = 0;

        LocationManager locationManager;
        FusedLocationProviderClient fusedLocation;
        string locationProvider;
        bool loginInflated;
        /// <summary>
        /// Guards InitializeLocationManager so that location updates are requested at most once,
        /// even when both fine and coarse location are granted.
        /// </summary>
        bool locationReequested;
        /// <summary>
        /// Makes sure the system permission dialog is shown at most once per activity instance,
        /// although OnResume runs RequestAggregatedPermissions every time.
        /// </summary>
        bool permissionsRequested;

        static FirebaseAnalytics analytics;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Firebase must be initialized before GetInstance so that analytics and crash reports
            // are available to every later handler.
            FirebaseApp.InitializeApp(this);
            analytics = FirebaseAnalytics.GetInstance(this);

            MainContext = this;

            SetContentView(Resource.Layout.BaseLayout);

            toolbar = FindViewById<Toolbar>(Resource.Id.main_toolbar);
            // The refresh icon lives inside the toolbar layout, so it is looked up through the
            // toolbar rather than the activity.
            refreshIcon = toolbar.FindViewById<ImageView>(Resource.Id.main_toolbar_refresh);

            SetSupportActionBar(toolbar);
            // Runs after SetSupportActionBar, because SupportActionBar is null until a toolbar is
            // attached.
            SetupToolbar();

            // Initialize must run before Populate, because Populate uses the drawer, tabs and
            // pager fields that Initialize assigns.
            Initialize();
            Populate();
        }

        protected override void OnStart()
        {
            base.OnStart();

            SetupUpdateFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Reads the DBRefVer setting; a missing or empty value shows no dialog, and a value
            // that fails to parse leaves _value at 0, so it does show the dialog.
            ClsSetting _clsset = new ClsSetting("DBRefVer");
            if (!string.IsNullOrEmpty(_clsset.Value))
            {
                int _value;
                int.TryParse(_clsset.Value, out _value);
                if (_value <= 5415)
                {
                    Builder _builder = new Builder(this, Resource.Style.Base_Theme_AppCompat_Light_Dialog_Alert);
                    _builder.SetCancelable(true);
                    _builder.SetMessage("لطفا نرم افزار حسابداری خود را بروز کنید. بعضی از امکانات در اندروید ممکن است غیرفعال باشند");
                    _builder.SetNeutralButton(new Java.Lang.String("خب"), this);
                    _builder.Create().Show();
                }
            }

            // The due time of 0 makes the first tick run at once, and later ticks follow every
            // 1000 ms on a thread pool thread, not on the UI thread.
            timer = new System.Threading.Timer(o =>
            {
                Timer_Tick();
            }, null, 0, 1000);

            try
            {
                // Each step below shares one try block, so an exception in any of them skips the
                // rest and is only logged and reported.
                RequestAggregatedPermissions();

                Cache.SendPishFactor2Server();
                Cache.SendReception2Server();
                Cache.SendPayment2Server();
                Cache.Reload_Products();
            }
            catch (Exception _ex)
            {
                Loger.StartLog(_ex);
                FirebaseCrash.Report(_ex);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Caches the date TextView; Timer_Tick looks it up again on every tick anyway, so the
            // clock also works before the menu is created.
            status = toolbar.FindViewById<TextView>(Resource.Id.main_toolbar_date);
            status.SetTextColor(Android.Graphics.Color.White);

            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Stopping the timer here keeps ticks from running against a paused activity; OnResume
            // creates a new one.
            timer.Dispose();
        }

        void Initialize()
        {
            drawer = FindViewById<DrawerLayout>(Resource.Id.drawer);
            tabs = FindViewById<TabLayout>(Resource.Id.tabs);
            tabsContent = FindViewById<ViewPager>(Resource.Id.contents);

            leftDrawerIcon = FindViewById<ImageView>(Resource.Id.main_toolbar_leftdrawer_icon);

            // The demo account skips the new version check; ToLower makes the comparison ignore
            // case.
            if (LoginInfo.UserName.ToLower() != "demo_user")
                IXRIVAN.Info.Application.CheckForNewVersion(this);
        }

        void Populate()
        {
            // Restores the tab the user last selected, stored by Tabs_TabSelected; it defaults to
            // 0, the first tab, on a first run.
            int _tab = GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).GetInt("MainTabSelected", 0);

            ViewPagerAdapter _adapter = new ViewPagerAdapter(SupportFragmentManager);
            _adapter.AddFragment(MainTreasuryFragment.NewInstance(), "خزانه");
            _adapter.AddFragment(MainOrderFragment.NewInstance(), "سفارش گیری");
            _adapter.AddFragment(MainBasicInfoFragment.NewInstance(), "اطلاعات پایه");

            tabsContent.Adapter = _adapter;
            tabs.SetupWithViewPager(tabsContent);
            // Selecting the saved tab happens before the TabSelected handler is attached, so
            // restoring the tab does not write the same value back.
            tabs.GetTabAt(_tab).Select();
            tabs.TabSelected += Tabs_TabSelected;

            refreshIcon.Click += RefreshIcon_Click;
            leftDrawerIcon.Click += LeftDrawerIcon_Click;

            GlobalLeftDrawerFragment _frm = GlobalLeftDrawerFragment.NewInstance();
            var _ft = SupportFragmentManager.BeginTransaction();
            // Replace with the tag globalLeft puts a single left drawer fragment into the
            // drawer_left container, even if Populate runs again.
            _ft.Replace(Resource.Id.drawer_left, _frm, "globalLeft");
            _ft.Commit();
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            try
            {
                // Request 1111: with a result other than Ok and a blank user name the app closes;
                // otherwise the login screen opens, at most once, through the loginInflated flag.
                if (requestCode == 1111)
                {
                    if (resultCode != Result.Ok && LoginInfo.UserName.Trim() == "")
                    {
                        Finish();
                    }
                    else if (!loginInflated)
                    {
                        Intent _intent = new Intent(this, typeof(UserLoginActivity));
                        StartActivityForResult(_intent, 2222);
                        loginInflated = true;
                    }
                }
                // Request 2222 is the login screen started above; the activity stays open only
                // when it returns Ok and the user account id is above 0.
                if (requestCode == 2222)
                {
                    if (resultCode != Result.Ok || LoginInfo.GetUserAccId() <= 0)
                    {
                        Finish();
                    }
                }

                base.OnActivityResult(requestCode, resultCode, data);
            }
            catch (Exception _ex)
            {
                Loger.StartLog(_ex);
                FirebaseCrash.Report(_ex);
            }
        }

        private void Tabs_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            // Apply writes the preference in the background, so tab changes do not block the UI
            // thread.
            GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).Edit().PutInt("MainTabSelected", e.Tab.Position).Apply();
        }

        private void RefreshIcon_Click(object sender, EventArgs e)
        {
            // Works as a toggle for the right drawer: a second click closes it, and a first click
            // closes any open drawer before opening the right one.
            if (drawer.IsDrawerOpen((int)GravityFlags.Right))
            {
                drawer.CloseDrawers();
                return;
            }

            drawer.CloseDrawers();
            drawer.OpenDrawer((int)GravityFlags.Right);
        }

        private void LeftDrawerIcon_Click(object sender, EventArgs e)
        {
            // Same toggle as the refresh icon, but for the left drawer.
            if (drawer.IsDrawerOpen((int)GravityFlags.Left))
            {
                drawer.CloseDrawers();
                return;
            }

            drawer.CloseDrawers();
            drawer.OpenDrawer((int)GravityFlags.Left);
        }

        void SetupToolbar()
        {
            SupportActionBar.SetDisplayShowTitleEnabled(false);
        }

        /// <summary>
        /// Chooses the toolbar text from the LastMSGSt cycle: counts 0 to 5 show the welcome text
        /// when the last sync year is 2000 or earlier, otherwise the Persian date and time; counts
        /// 6 to 10 show the date; at 11 the counter resets to 0, so a full cycle takes 12 ticks.
        /// </summary>
        private void Timer_Tick()
        {
            // _step records how far the tick got and goes into the log entry, so a logged
            // exception shows the branch it came from.
            int _step = 0;
            try
            {
                string _msg;
                PersianCalendar _cal = new PersianCalendar(DateTime.Now);
                _step = 4;
                if (LastMSGSt >= 0 && LastMSGSt <= 5)
                {
                    _step = 5;
                    if (Settings.LastSyncM.Year <= 2000)
                        _msg = "به حساب یار خوش آمدید!";
                    else
                        _msg = _cal.ShamsiDateHorofi + " " + _cal.TimeFormat;

                    _step = 6;
                    LastMSGSt++;
                }
                else if (LastMSGSt >= 6 && LastMSGSt <= AGGREGATE)
                {
                    _step = 8;
                    _msg = _cal.ShamsiDateHorofi + " " + _cal.TimeFormat;
                    _step = 9;
                    LastMSGSt++;
                    _step = 10;
                }
                else
                {
                    _step = 12;
                    _msg = _cal.ShamsiDateHorofi + " " + _cal.TimeFormat;
                    _step = 13;
                    LastMSGSt = 0;
                    _step = 14;
                }
                _step = 15;
                // The view is looked up again on each tick because this code runs on a timer
                // thread; the text change itself is sent to the UI thread through RunOnUiThread.
                status = toolbar.FindViewById<TextView>(Resource.Id.main_toolbar_date);
                if (status != null)
                {
                    RunOnUiThread(() => { status.Text = _msg; });
                    status.PostInvalidate();
                }
            }
            catch (Exception _ex)
            {
                Loger.StartLog(_ex, _step.ToString());
                FirebaseCrash.Report(_ex);
            }
        }

        void RequestAggregatedPermissions()
        {
            List<string> _permissions = new List<string>()
            {
                Manifest.Permission.WriteExternalStorage,
                Manifest.Permission.ReadPhoneState ,
                Manifest.Permission.AccessCoarseLocation,
                Manifest.Permission.AccessFineLocation
            };

            // Walks the list from the end so that RemoveAt(i) does not shift entries not yet
            // visited; for example, removing index 3 leaves indexes 0 to 2 unchanged.
            for (int i = _permissions.Count - 1; i >= 0; i--)
            {
                if (ContextCompat.CheckSelfPermission(this, _permissions[i]) == Permission.Granted)
                {
                    switch (_permissions[i])
                    {
                        case Manifest.Permission.WriteExternalStorage:
                            break;
                        case Manifest.Permission.ReadPhoneState:
                            LoginInfo.Get_IME();
                            break;
                        case Manifest.Permission.AccessFineLocation:
                            InitializeLocationManager(Accuracy.Fine);
                            break;
                        case Manifest.Permission.AccessCoarseLocation:
                            InitializeLocationManager(Accuracy.Fine);
                            break;

                    }
                    // Permissions already granted are handled at once and dropped, so only the
                    // denied ones are requested below.
                    _permissions.RemoveAt(i);
                }
                else
                {
                    Loger.StartLog(new Exception(), "doesn't have permission " + _permissions[i]);
                }
            }

            if (_permissions.Count > 0 && !permissionsRequested)
            {
                permissionsRequested = true;
                // All still denied permissions go into one system request with code AGGREGATE, and
                // the result arrives in OnRequestPermissionsResult.
                ActivityCompat.RequestPermissions(this, _permissions.ToArray(), AGGREGATE);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            switch (requestCode)
            {
                case REQUEST_PHONE_STATE:
                    if (grantResults[0] == Permission.Granted)
                    {
                        LoginInfo.Get_IME();
                    }
                    break;
                case WRITE_EXTERNAL_STORAGE:
                    if (grantResults[0] == Permission.Granted)
                    {
                        CopyDatabase();
                    }
                    break;

                case AGGREGATE:
                    // Walks permissions and grantResults in step; the length check skips entries
                    // that have no matching grant result, and denied entries are skipped too.
                    for (int i = 0; i < permissions.Length; i++)
                    {
                        if (i >= grantResults.Length || grantResults[i] != Permission.Granted)
                            continue;
                        switch (permissions[i])
                        {
                            case Manifest.Permission.WriteExternalStorage:
                                break;
                            case Manifest.Permission.ReadPhoneState:
                                LoginInfo.Get_IME();
                                break;
                            case Manifest.Permission.AccessFineLocation:
                                InitializeLocationManager(Accuracy.Fine);
                                break;
                            case Manifest.Permission.AccessCoarseLocation:
                                InitializeLocationManager(Accuracy.Coarse);
                                break;

                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the app database file from the personal folder to NPDataBaseBackup on external
        /// storage, creating the folder when needed and overwriting any earlier copy; nothing
        /// happens when the source file does not exist.
        /// </summary>
        void CopyDatabase()
        {
            try
            {
                string _dbName = Database.DbName;
                string _pathToDatabase =
                    Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        _dbName);
                if (File.Exists(_pathToDatabase))
                {
                    if (IsExternalStorageReadable())
                    {
                        string _exPath;
                        string _exDirPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.ToString(), "NPDataBaseBackup");
                        if (Directory.Exists(_exDirPath))
                        {
                            _exPath = Path.Combine(_exDirPath, _dbName);
                        }
                        else
                        {
                            _exPath = Path.Combine(Directory.CreateDirectory(_exDirPath).FullName, _dbName);
                        }
                        File.Copy(_pathToDatabase, _exPath, true);
                    }
                }
            }
            catch (Exception _ex)
            {
                Loger.StartLog(_ex);
                FirebaseCrash.Report(_ex);
            }
        }

        /// <summary>
        /// Returns true when external storage is mounted, whether read-write or read-only, and
        /// false for every other storage state.
        /// </summary>
        public bool IsExternalStorageReadable()
        {
            var _state = Android.OS.Environment.ExternalStorageState;
            if (Android.OS.Environment.MediaMounted.Equals(_state) ||
                Android.OS.Environment.MediaMountedReadOnly.Equals(_state))
            {
                return true;
            }
            return false;
        }

        #region Location Handling
        /// <summary>
        /// Starts fused location updates only when user info exists, GPS is enabled for the user,
        /// Play Services is available and no request was made before; a toast appears only when
        /// Play Services is missing.
        /// </summary>
        async Task InitializeLocationManager(Accuracy acc)
        {
            try
            {
                UserInformation _info = await LoginInfo.GetInfo();

                bool _playServicesAvailable = IsGooglePlayServicesInstalled();

                if (_info != null && _info.GpsEnable && _playServicesAvailable && !locationReequested)
                {
                    // The flag is set before the awaited call, so a second grant that arrives
                    // while this request is still pending does not start another one.
                    locationReequested = true;
                    // Asks for high accuracy updates every 120000 ms (two minutes), no faster than
                    // every 30000 ms, and only after a move of at least 50 meters.
                    LocationRequest _request = new LocationRequest()
                        .SetPriority(LocationRequest.PriorityHighAccuracy)
                        .SetInterval(120000)
                        .SetFastestInterval(30000)
                        .SetSmallestDisplacement(50);
                    FusedLocationCallback _callback = new FusedLocationCallback();
                    fusedLocation = LocationServices.GetFusedLocationProviderClient(this);
                    await fusedLocation.RequestLocationUpdatesAsync(_request, _callback, null);
                }
                else
                {
                    if (!_playServicesAvailable)
                        Toast.MakeText(this, Resource.String.no_play_service_available, ToastLength.Long).Show();
                }

            }
            catch (Exception _ex)
            {
                Loger.StartLog(_ex);
                FirebaseCrash.Report(_ex);
            }
        }

        #endregion

        void SetupUpdateFragment()
        {
            // The tag check keeps OnStart from adding a second update fragment each time the
            // activity comes back to the foreground.
            if (SupportFragmentManager.FindFragmentByTag("updateFrag") != null)
                return;

            UpdateFragment _frg = UpdateFragment.NewInstance();
            var _ft = FragmentManager.BeginTransaction();
            _ft.Replace(Resource.Id.updateApp, _frg, "updateFrag");
            _ft.Commit();
        }

        /// <summary>
        /// Handles the neutral button of the database version dialog built in OnResume by closing
        /// the dialog.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
            dialog.Cancel();
        }

        /// <summary>
        /// Returns true only for ConnectionResult.Success; for errors the user can resolve it logs
        /// the error text, and in every case other than Success it returns false.
        /// </summary>
        bool IsGooglePlayServicesInstalled()
        {
            int _queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (_queryResult == ConnectionResult.Success)
            {
                Android.Util.Log.Info("MainActivity", "Google Play Services is installed on this device.");
                return true;
            }

            if (GoogleApiAvailability.Instance.IsUserResolvableError(_queryResult))
            {
                // Check if there is a way the user can resolve the issue
                string _errorString = GoogleApiAvailability.Instance.GetErrorString(_queryResult);
                Android.Util.Log.Error("MainActivity", "There is a problem with Google Play Services on this device: {0} - {1}", _queryResult, _errorString);
            }
            return false;
        }

        /// <summary>
        /// Sends the event only after OnCreate has set analytics and MainContext, and only for a
        /// non-empty name and a non-null bundle; in every other case the call does nothing.
        /// </summary>
        public static void SendFirebaseEvent(string eventName, Bundle bun)
        {
            if (analytics != null && MainContext != null && !string.IsNullOrEmpty(eventName) && bun != null)
            {
                analytics.LogEvent(eventName, bun);
            }
        }

    }
}
