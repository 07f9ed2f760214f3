/*
 * Runs the app's main menu screen. OnCreate loads the layout and toolbar, then Initialize checks
 * the software state, subscribes to DbStatus progress events, sends the user to the key-transfer
 * screen (request 1111) or the login screen (request 2222) as needed, and sizes the menu buttons.
 * Each OnResume starts a one-second timer that rotates the toolbar status text, then reapplies
 * access rights to enable buttons and attach their click handlers, requests permissions and pushes
 * cached pre-invoices and receptions to the server. OnPause disposes the timer. Granted
 * permissions lead to LoginInfo.Get_IME and to location updates saved through ClsGps. The static
 * MainContext and analytics fields let other code log Firebase events through SendFirebaseEvent.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Support.V7.App;
using System;
using IXRIVAN.DAL;
using System.Threading;
using IXRIVAN.Info;
using IXRIVAN.Fragments;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Locations;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using IXRIVAN.Classes;
using System.IO;

namespace IXRIVAN.Activities
{
    /// <summary>
    /// MainLauncher is false, so another activity must start this one. The explicit Name fixes the
    /// Java class name that the Android manifest and intents refer to.
    /// </summary>
    [System.Serializable, Activity(Label = "آوا حساب", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme", Name = "ixrivan.ixrivan.ixrivan.Main_Activity")]
    public class Main_Activity : AppCompatActivity, ILocationListener, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        /// <summary>
        /// Created in OnResume and disposed in OnPause, so ticks run only while the screen is in
        /// the foreground. Its callback runs on a thread-pool thread, not the UI thread.
        /// </summary>
        Timer _timer;
        /// <summary>
        /// Cycle counter for Timer_Tick. Values 0 to 5 show the welcome or last-sync text, 6 to 10
        /// show today's date, and 11 shows the date and resets the counter to 0. Because it is
        /// static, the position in the cycle survives when the activity is recreated.
        /// </summary>
        public static int LastMSGSt = 0;
        /// <summary>
        /// Set at the start of OnCreate. SendFirebaseEvent checks it is non-null before logging
        /// anything.
        /// </summary>
        public static Context MainContext = null;
        /// <summary>
        /// Obtained in OnCreate. It stays null until the first instance of this activity has been
        /// created, and until then SendFirebaseEvent does nothing.
        /// </summary>
        static Firebase.Analytics.FirebaseAnalytics analytics;
        /// <summary>
        /// Created only by InitializeLocationManager, after a location permission is found granted,
        /// so it can still be null in OnDestroy.
        /// </summary>
        private LocationManager _locationManager;
        private string _locationProvider;
        /// <summary>
        /// Holds the last fix passed to OnLocationChanged.
        /// </summary>
        private Location _currentLocation;

        /// <summary>
        /// These menu buttons are looked up in Initialize. Their Enabled state and Click handlers
        /// are set in SetAccessLevel on every resume, so a lookup that fails in Initialize makes
        /// SetAccessLevel throw and log.
        /// </summary>
        Button _btn_main_back_buy;
        Button _btn_main_back_sell;
        Button _btn_main_buy;
        Button _btn_main_sell;
        Button _btn_main_pish_factor;
        Button _btn_main_rpt_back_buy;
        Button _btn_main_rpt_back_sell;
        Button _btn_main_rpt_sell;
        Button _btn_main_rpt_buy;
        Button _btn_main_rpt_pish_factor;
        Button _btn_main_customers;
        Button _btn_main_products;
        Button _btn_main_banks;
        Button _btn_main_sandoghs;
        Button _btn_main_update_software;
        Button _main_btn_reception;
        Button _main_btn_rpt_reception;
        Button _btn_main_pardakht;
        Button _btn_main_rpt_pardakht;
        Button _btn_main_check;

        /// <summary>
        /// The only menu button whose click handler is attached in Initialize rather than in
        /// SetAccessLevel, so it is attached once per creation and always enabled.
        /// </summary>
        Button visitTour;
        /// <summary>
        /// Request codes passed to ActivityCompat.RequestPermissions. OnRequestPermissionsResult
        /// switches on them, so each must stay distinct.
        /// </summary>
        private const int REQUEST_PHONE_STATE = 1;
        private const int WRITE_EXTERNAL_STORAGE = 2;
        private const int AGGREGATE = 10;
        Android.Support.V7.Widget.Toolbar _Toolbar;
        TextView _Status;
        ImageView _RefreshIcon;
        /// <summary>
        /// Makes sure the login screen is launched at most once. Both Initialize and the 1111
        /// branch of OnActivityResult can start it.
        /// </summary>
        private bool loginInflated;
        /// <summary>
        /// Limits the combined permission request to once per activity instance. The permission
        /// dialog pauses and resumes the activity, and OnResume calls RequestAggregatedPermissions
        /// again, so without this flag a denied permission would be requested over and over.
        /// </summary>
        private bool permissionsRequested;
        /// <summary>
        /// GetResolution must run before Initialize, because Initialize sizes the buttons from
        /// Screen.Width. Any exception is only logged, so the activity can stay open with parts of
        /// its setup missing.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                MainContext = this;
                base.OnCreate(bundle);
                analytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(this);
                SetContentView(Resource.Layout.Main);
                IXRIVAN.Info.Screen.GetResolution(this);
                _Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar_ActionBar);
                // The refresh icon sits inside the toolbar. Its click handler, which opens or
                // closes the right drawer, is attached in SetAccessLevel.
                _RefreshIcon = _Toolbar.FindViewById<Android.Widget.ImageView>(Resource.Id.Personell_content_main_image);
                SetSupportActionBar(_Toolbar);
                SetupToolbar();
                Initialize();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Each start replaces the content of the right drawer with a new UpdateFragment under the
        /// tag "updateFrag". Because Replace is used, repeated starts do not stack fragments.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            IXRIVAN.Info.Screen.GetResolution(this);
            SetupUpdateFragment();
        }
        /// <summary>
        /// Resolution is read again here in case the screen has changed. The timer's due time is 0,
        /// so the first status tick fires at once and then every 1000 ms. The step counter is
        /// logged with the "line+" prefix to show which call failed; for example, an exception
        /// thrown by SendPishFactor2Server is logged as "line+5".
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            IXRIVAN.Info.Screen.GetResolution(this);
            _timer = new System.Threading.Timer((o) =>
            {
                Timer_Tick();
            }, null, 0, 1000);
            int step = 0;
            try
            {
                step = 1;
                step = 2;
                step = 3;
                // Must run after Initialize has found the buttons. Running it on every resume
                // re-reads the access rights and keeps exactly one handler attached per button.
                SetAccessLevel();
                step = 4;
                // Also starts location updates and reads the phone identifier for any permission
                // that is already granted.
                RequestAggregatedPermissions();
                step = 5;
                Cache.SendPishFactor2Server();
                step = 6;
                Cache.SendReception2Server();
                step = 7;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "line+" + step.ToString());
            }
        }
        protected override void OnPause()
        {
            base.OnPause();
            // OnPause always follows an OnResume, so the timer created there exists. Disposing it
            // stops Timer_Tick from touching the views while the screen is not shown.
            _timer.Dispose();
        }
        protected override void OnDestroy()
        {
            // Removes the progress handlers that Initialize added, so DbStatus events no longer
            // call into this destroyed activity. The null-conditional call covers the case where
            // no location permission was granted and the manager was never created.
            DbStatus.Cls.CustomerUpdate -= Customer_Update;
            DbStatus.Cls.ProductsUpdate -= Products_Update;
            _locationManager?.RemoveUpdates(this);
            base.OnDestroy();
        }

        #region setup
        void SetupToolbar()
        {
            // The toolbar shows its own status text view instead of the activity title.
            SupportActionBar.SetDisplayShowTitleEnabled(false);
        }
        #endregion
        /// <summary>
        /// Adds no menu items. The toolbar's status text view is made white and the refresh icon is
        /// set here, once the toolbar is ready.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            _Status = _Toolbar.FindViewById<Android.Widget.TextView>(Resource.Id.material_drawer_account);
            _Status.SetTextColor(Android.Graphics.Color.White);
            _RefreshIcon.SetImageResource(Resource.Drawable.ic_refresh);

            return base.OnCreateOptionsMenu(menu);
        }
        #region main_action

        /// <summary>
        /// If the software state check fails, the whole process exits before anything else happens.
        /// Otherwise it subscribes to progress events, decides which sign-in screen comes first,
        /// and prepares the menu buttons. Exceptions from button setup are caught by the inner
        /// block, so a failure there does not undo the login routing above it.
        /// </summary>
        void Initialize()
        {
            try
            {
                #region check software state
                // Environment.Exit ends the process itself, not only this activity.
                if (CheckSoftwareState.Check() == false)
                {
                    System.Environment.Exit(0);
                }
                #endregion
                // Matching removals are in OnDestroy. Adding the handlers again without removing
                // them would cause each event to be handled twice.
                DbStatus.Cls.CustomerUpdate += new DbStatus.CustomerProgress(Customer_Update);
                DbStatus.Cls.ProductsUpdate += new DbStatus.ProductsProgress(Products_Update);

                // An empty or whitespace-only user name means the key-transfer step has not been
                // done yet. Its result is handled by the 1111 branch of OnActivityResult, which
                // then opens the login screen.
                if (LoginInfo.UserName.Trim() == "")
                {
                    Intent activityIntent = new Intent(this, typeof(Transfer_Key_Activity));
                    StartActivityForResult(activityIntent, 1111);
                }

                // This runs only when a user name already exists but no account id has been
                // stored. The two launches above can never both happen, because this condition
                // needs a non-empty name.
                if (LoginInfo.GetUserAccId() <= 0 && LoginInfo.UserName.Trim() != "" && !loginInflated)
                {
                    Intent activityIntent = new Intent(this, typeof(User_login_Activity));
                    StartActivityForResult(activityIntent, 2222);
                    loginInflated = true;
                }
                #region main list button
                // If any lookup or sizing step throws, the steps after it are skipped and the
                // error is logged. Buttons that were not found stay null, and SetAccessLevel will
                // then throw and log its step.
                try
                {
                    _btn_main_back_buy = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_back_buy);
                    _btn_main_back_sell = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_back_sell);
                    _btn_main_sell = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_sell);
                    _btn_main_buy = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_buy);
                    _btn_main_pish_factor = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_pish_factor);

                    _btn_main_rpt_back_buy = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_rpt_back_buy);
                    _btn_main_rpt_back_sell = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_rpt_back_sell);
                    _btn_main_rpt_sell = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_rpt_sell);
                    _btn_main_rpt_buy = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_rpt_buy);
                    _btn_main_rpt_pish_factor = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_rpt_pish_factor);

                    _btn_main_customers = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_customers);
                    _btn_main_products = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_products);
                    _btn_main_banks = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_banks);
                    _btn_main_sandoghs = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_sandoghs);
                    _btn_main_update_software = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_update_software);

                    _main_btn_reception = FindViewById<Android.Widget.Button>(Resource.Id.main_btn_reception);
                    _main_btn_rpt_reception = FindViewById<Android.Widget.Button>(Resource.Id.main_btn_rpt_reception);
                    _btn_main_pardakht = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_pardakht);
                    _btn_main_rpt_pardakht = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_rpt_pardakht);
                    _btn_main_check = FindViewById<Android.Widget.Button>(Resource.Id.btn_main_check);

                    drawer = FindViewById<Android.Support.V4.Widget.DrawerLayout>(Resource.Id.drawer_layout);
                    rightDrawer = FindViewById<FrameLayout>(Resource.Id.right_drawer);

                    visitTour = FindViewById<Button>(Resource.Id.visitTour);
                    visitTour.Click += VisitTour_Click;

                    #region set lbl properties
                    // The height is set to one fifth of the screen width using integer division.
                    // For example, a width of 1080 gives 216 and a width of 1082 also gives 216.
                    // The same parameters are then applied to every menu button so they all share
                    // this height.
                    ViewGroup.LayoutParams par = _btn_main_back_buy.LayoutParameters;
                    par.Height = IXRIVAN.Info.Screen.Width / 5;
                    _btn_main_sell.LayoutParameters = par;
                    _btn_main_back_sell.LayoutParameters = par;
                    _btn_main_back_buy.LayoutParameters = par;
                    _btn_main_buy.LayoutParameters = par;
                    _btn_main_pish_factor.LayoutParameters = par;

                    _btn_main_rpt_back_buy.LayoutParameters = par;
                    _btn_main_rpt_back_sell.LayoutParameters = par;
                    _btn_main_rpt_sell.LayoutParameters = par;
                    _btn_main_rpt_buy.LayoutParameters = par;
                    _btn_main_rpt_pish_factor.LayoutParameters = par;

                    _btn_main_customers.LayoutParameters = par;
                    _btn_main_products.LayoutParameters = par;
                    _btn_main_banks.LayoutParameters = par;
                    _btn_main_sandoghs.LayoutParameters = par;
                    _btn_main_update_software.LayoutParameters = par;

                    _main_btn_reception.LayoutParameters = par;
                    _main_btn_rpt_reception.LayoutParameters = par;
                    _btn_main_pardakht.LayoutParameters = par;
                    _btn_main_rpt_pardakht.LayoutParameters = par;
                    _btn_main_check.LayoutParameters = par;

                    visitTour.LayoutParameters = par;
                    #endregion

                    // These three buttons get their background drawables from code rather than
                    // from the layout.
                    _btn_main_pardakht.SetBackgroundResource(Resource.Drawable.item);
                    _btn_main_rpt_pardakht.SetBackgroundResource(Resource.Drawable.item_rpt);
                    _btn_main_check.SetBackgroundResource(Resource.Drawable.btn_task);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
                #endregion
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Opens the visitor tour screen without waiting for a result.
        /// </summary>
        private void VisitTour_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(VisitorTourActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Uses the platform FragmentManager, while the payment dialog uses SupportFragmentManager.
        /// The fragment must be looked up through the same manager it was added with.
        /// </summary>
        void SetupUpdateFragment()
        {
            var frag = UpdateFragment.NewInstance();
            var trans = FragmentManager.BeginTransaction();
            trans.Replace(Resource.Id.right_drawer, frag, "updateFrag");
            trans.Commit();
        }
        #region GPS

        /// <summary>
        /// Called by LocationManager after RequestLocationUpdates has registered this activity as
        /// the listener. Each non-null fix is stored and handed to ClsGps.SaveLocation.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            try
            {
                _currentLocation = location;
                if (_currentLocation != null)
                {
                    ClsGps.SaveLocation(_currentLocation, this);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        #endregion
        /// <summary>
        /// Asks for the best provider that is currently enabled and meets the given accuracy. If
        /// none is enabled, the result is null and only a log entry is written. Updates are
        /// requested at most every 5000 ms and after a movement of at least 1 metre. When both
        /// location permissions are granted, this runs twice and the field keeps the second
        /// manager.
        /// </summary>
        private void InitializeLocationManager(Accuracy acc)
        {
            try
            {
                _locationManager = (LocationManager)GetSystemService(Context.LocationService);
                Criteria criteriaForLocationService = new Criteria { Accuracy = acc };
                _locationProvider = _locationManager.GetBestProvider(criteriaForLocationService, true);

                if (_locationProvider != null)
                {
                    _locationManager.RequestLocationUpdates(_locationProvider, 5000, 1, this);
                }
                else
                {
                    IXRIVAN.DAL.Loger.StartLog(new Exception(), "initialization not successful");
                }
            }
            catch (Exception ex)
            {
                IXRIVAN.DAL.Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread once a second. It does nothing while Cache.Updating is
        /// true, so the sync progress text written by Update is not overwritten. With LastMSGSt
        /// starting at 0, ticks 1 to 6 show the greeting or last-sync text, ticks 7 to 11 show
        /// today's date, and tick 12 shows the date and resets the counter, giving a 12-second
        /// cycle.
        /// </summary>
        void Timer_Tick()
        {
            int step =0;
            try
            {
                step =1;
                step = 2;
                if (Cache.Updating == false)
                {
                    step = 3;
                    string msg = "";
                    step = 4;
                    if (LastMSGSt >= 0 && LastMSGSt <= 5)
                    {
                        step = 5;
                        // A last-sync year of 2000 or earlier is treated as "never synced", so a
                        // fixed greeting is shown instead of a sync time.
                        if (IXRIVAN.Info.Settings.LastSyncM.Year <= 2000)
                        {
                            msg = "به حساب یار خوش آمدید!";
                        }
                        else
                        {
                            msg = "آخرین بروزرسانی:" + IXRIVAN.Info.Settings.LastSyncSH;
                        }
                        step = 6;
                        LastMSGSt++;
                    }
                    else if (LastMSGSt >= 6 && LastMSGSt <= 10)
                    {
                        step = 7;
                        // Builds the Persian (Shamsi) date in words plus the current time from the
                        // local clock.
                        IXRIVAN.Classes.PersianCalendar mdate = new IXRIVAN.Classes.PersianCalendar(DateTime.Now);
                        step = 8;
                        msg = " امروز" + mdate.ShamsiDateHorofi + " " + mdate.TimeFormat;
                        step = 9;
                        LastMSGSt++;
                        step =10;
                    }
                    else
                    {
                        step =11;
                        IXRIVAN.Classes.PersianCalendar mdate = new IXRIVAN.Classes.PersianCalendar(DateTime.Now);
                        step =12;
                        msg = " امروز" + mdate.ShamsiDateHorofi + " " + mdate.TimeFormat;
                        step = 13;
                        LastMSGSt = 0;
                        step = 14;
                    }
                    step = 15;
                    // The view is looked up again on every tick. The text is then set inside
                    // RunOnUiThread, because Android views may only be changed on the UI thread.
                    this._Status = _Toolbar.FindViewById<Android.Widget.TextView>(Resource.Id.material_drawer_account);

                    if (this._Status != null)
                    {
                        this.RunOnUiThread(() =>
                        {
                            this._Status.Text = msg;
                        });
                        this._Status.PostInvalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                // The logged step number shows which stage of the tick threw.
                Loger.StartLog(ex, step.ToString());
            }
        }
        /// <summary>
        /// The Total and Current arguments are ignored. The text is rebuilt from the percentages
        /// kept in DbStatus.Cls and posted to the UI thread, because the event may be raised from a
        /// background thread.
        /// </summary>
        private void Products_Update(int Total, int Current)
        {
            try
            {
                RunOnUiThread(() => { Update(); });
            }
            catch(Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Shows customer and product sync progress side by side. The decimal point is replaced
        /// with a slash, so a customer percentage of 45.5 appears as "45/5".
        /// </summary>
        private void Update()
        {
            try
            {
                string msg = "اشخاص(" + DbStatus.Cls.CustomerPercent.ToString().Replace(".", "/") + "%)";
                msg += "  کالا(" + DbStatus.Cls.ProductsPercent.ToString().Replace(".", "/") + "%)";
                this._Toolbar.FindViewById<Android.Widget.TextView>(Resource.Id.material_drawer_account).Text = msg;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Handled the same way as product progress, so either event refreshes both percentages.
        /// </summary>
        private void Customer_Update(int Total, int Current)
        {
            try
            {
                RunOnUiThread(() => { Update(); });
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        #region list button click
        /// <summary>
        /// SelectMode is passed as the string "false", not as a bool, so the list opens for
        /// browsing rather than for picking a customer.
        /// </summary>
        private void BTNListCustomers_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Customer_List_Activity));
                new_activity.PutExtra("SelectMode", "false");
                StartActivity(new_activity);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// FactorActivity receives FactorType as an int extra. Request code 0 has no branch in
        /// OnActivityResult, so the result is ignored.
        /// </summary>
        private void BTNAdd_PishFactor_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(FactorActivity));
                new_activity.PutExtra("FactorType", (int)IXRIVAN.FactorTypes.PishFactor);
                StartActivityForResult(new_activity, 0);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// HesabType picks bank accounts in the shared account list screen, and SelectMode "false"
        /// opens it for browsing.
        /// </summary>
        private void btn_main_banks_click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Hesab_List_Activity));
                new_activity.PutExtra("HesabType", (int)HesabTypes.Bank);
                new_activity.PutExtra("SelectMode", "false");
                StartActivityForResult(new_activity, 0);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Uses the same list screen as banks, with HesabType set to Sandogh. No SelectMode extra
        /// is sent here.
        /// </summary>
        private void btn_main_sandoghs_click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Hesab_List_Activity));
                new_activity.PutExtra("HesabType", (int)HesabTypes.Sandogh);
                StartActivityForResult(new_activity, 0);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Same as the other new-invoice handlers; only the FactorType value differs.
        /// </summary>
        private void BTNAdd_back_buy_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(FactorActivity));
                new_activity.PutExtra("FactorType", (int)IXRIVAN.FactorTypes.BackBuy);
                StartActivityForResult(new_activity, 0);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void BTNAdd_back_sell_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(FactorActivity));
                new_activity.PutExtra("FactorType", (int)IXRIVAN.FactorTypes.BackSell);
                StartActivityForResult(new_activity, 0);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void BTNAdd_buy_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(FactorActivity));
                new_activity.PutExtra("FactorType", (int)IXRIVAN.FactorTypes.Buy);
                StartActivityForResult(new_activity, 0);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void BTNAdd_sell_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(FactorActivity));
                new_activity.PutExtra("FactorType", (int)IXRIVAN.FactorTypes.Sell);
                StartActivityForResult(new_activity, 0);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Request code 20 has no branch in OnActivityResult, so the returned result is ignored.
        /// </summary>
        private void BTNList_Products_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Product_List_Activity));
                new_activity.PutExtra("SelectMode", "false");
                StartActivityForResult(new_activity, 20);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }




        /// <summary>
        /// Found in Initialize. The right drawer holds the UpdateFragment placed there by
        /// SetupUpdateFragment.
        /// </summary>
        DrawerLayout drawer;
        FrameLayout rightDrawer;
        /// <summary>
        /// Toggles the right drawer. If it is open, all drawers are closed; otherwise the right
        /// drawer is opened.
        /// </summary>
        private void img_Update_Click(object sender, EventArgs ea)
        {
            try
            {
                if (drawer.IsDrawerOpen(rightDrawer))
                {
                    drawer.CloseDrawers();
                }
                else
                {
                    drawer.OpenDrawer(rightDrawer);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Calls Cache.LoadAllData before opening the update screen. Request code 1002 has no
        /// branch in OnActivityResult.
        /// </summary>
        private void btn_main_update_Click(object sender, EventArgs ea)
        {
            try
            {
                IXRIVAN.DAL.Cache.LoadAllData();

                Intent activityIntent = new Intent(this, typeof(UpdateAPK_Activity));
                StartActivityForResult(activityIntent, 1002);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }

        }



        private void btn_reception_Click(object sender, EventArgs ea)
        {
            try
            {
                Intent activityIntent = new Intent(this, typeof(Reception_Activity));
                StartActivityForResult(activityIntent, 0);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Shows the payment choice as a dialog fragment under the tag "payment", instead of
        /// starting an activity.
        /// </summary>
        private void btn_pardakht_Click(object sender, EventArgs ea)
        {
            try
            {
                Fragments.PaymentAndReception.PaymentMultiChoiceDialogFragment.NewInstance().Show(SupportFragmentManager, "payment");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Passes isReception as a bool false to ReceptionListActivity. This is a different class
        /// from Reception_List_Activity, which the reception report button opens.
        /// </summary>
        private void btn_rpt_pardakht_Click(object sender, EventArgs ea)
        {
            try
            {
                Intent activityIntent = new Intent(this, typeof(ReceptionListActivity));
                activityIntent.PutExtra("isReception", false);
                StartActivity(activityIntent);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Opens without extras or a request code.
        /// </summary>
        private void btn_rpt_reception_Click(object sender, EventArgs ea)
        {
            try
            {
                Intent activityIntent = new Intent(this, typeof(Reception_List_Activity));
                StartActivity(activityIntent);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }



        #region report click button
        /// <summary>
        /// The list screens receive FactorType as the string form of the enum's int value, while
        /// FactorActivity receives it as an int. Each side must read the extra with the matching
        /// type.
        /// </summary>
        private void BTNList_PishFactor_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Factor_List_Activity));
                new_activity.PutExtra("FactorType", ((int)IXRIVAN.FactorTypes.PishFactor).ToString());
                StartActivity(new_activity);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        private void BTNList_Sell_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Factor_List_Activity));
                new_activity.PutExtra("FactorType", ((int)IXRIVAN.FactorTypes.Sell).ToString());
                StartActivity(new_activity);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void BTNList_BackSell_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Factor_List_Activity));
                new_activity.PutExtra("FactorType", ((int)IXRIVAN.FactorTypes.BackSell).ToString());
                StartActivity(new_activity);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void BTNList_Buy_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Factor_List_Activity));
                new_activity.PutExtra("FactorType", ((int)IXRIVAN.FactorTypes.Buy).ToString());
                StartActivity(new_activity);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void BTNList_BackBuy_Click(object sender, EventArgs ea)
        {
            try
            {
                var new_activity = new Intent(this, typeof(Factor_List_Activity));
                new_activity.PutExtra("FactorType", ((int)IXRIVAN.FactorTypes.BackBuy).ToString());
                StartActivity(new_activity);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        #endregion

        /// <summary>
        /// For 1111, the activity closes only if the result is not OK and there is still no user
        /// name. An OK result, or a user name that now exists, leads to the login screen unless it
        /// was already shown. For 2222, anything other than an OK result with a positive account id
        /// closes the activity, so the menu is never usable without a login.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                if (requestCode == 1111)
                {
                    // For example, if key transfer returns Ok but the name is still empty, this
                    // test is false and the else branch opens the login screen.
                    if ((resultCode != Result.Ok) && LoginInfo.UserName.Trim() == "")
                    {
                        Finish();
                    }
                    else if (!loginInflated)
                    {
                        Intent activityIntent = new Intent(this, typeof(User_login_Activity));
                        StartActivityForResult(activityIntent, 2222);
                        loginInflated = true;
                    }
                }

                if (requestCode == 2222)
                {
                    if ((resultCode != Result.Ok) || LoginInfo.GetUserAccId() <= 0)
                    {
                        Finish();
                    }
                }

                base.OnActivityResult(requestCode, resultCode, data);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        #endregion
        #endregion

        #region  access level
        /// <summary>
        /// Each action button is enabled or disabled according to AccessControl.GetValue for its
        /// matching State. Every Click handler is removed and then added again, so repeated resumes
        /// leave exactly one handler per button. Customers, products, software update and the
        /// refresh icon are wired without a permission check, so they keep their layout's enabled
        /// state.
        /// </summary>
        private void SetAccessLevel()
        {
            int step =0;
            try
            {
                step =1;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Reception_Insert))
                {
                    _main_btn_reception.Enabled = true;
                }
                else
                {
                    _main_btn_reception.Enabled = false;
                }
                _main_btn_reception.Click -= btn_reception_Click;
                _main_btn_reception.Click += btn_reception_Click;

                // Same rule as the if/else blocks, written as a single assignment.
                _btn_main_pardakht.Enabled = IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Pardakht_Insert);
                _btn_main_pardakht.Click -= btn_pardakht_Click;
                _btn_main_pardakht.Click += btn_pardakht_Click;

                _btn_main_rpt_pardakht.Enabled = IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Pardakht_Report);
                _btn_main_rpt_pardakht.Click -= btn_rpt_pardakht_Click;
                _btn_main_rpt_pardakht.Click += btn_rpt_pardakht_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.PishFactor_Insert))
                {
                    _btn_main_pish_factor.Enabled = true;
                }
                else
                {
                    _btn_main_pish_factor.Enabled = false;
                }
                _btn_main_pish_factor.Click -= BTNAdd_PishFactor_Click;
                _btn_main_pish_factor.Click += BTNAdd_PishFactor_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Sell_Insert))
                {
                    _btn_main_sell.Enabled = true;
                }
                else
                {
                    _btn_main_sell.Enabled = false;
                }
                _btn_main_sell.Click -= BTNAdd_sell_Click;
                _btn_main_sell.Click += BTNAdd_sell_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.BackSell_Insert))
                {
                    _btn_main_back_sell.Enabled = true;
                }
                else
                {
                    _btn_main_back_sell.Enabled = false;
                }
                _btn_main_back_sell.Click -= BTNAdd_back_sell_Click;
                _btn_main_back_sell.Click += BTNAdd_back_sell_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Buy_Insert))
                {
                    _btn_main_buy.Enabled = true;
                }
                else
                {
                    _btn_main_buy.Enabled = false;
                }
                _btn_main_buy.Click -= BTNAdd_buy_Click;
                _btn_main_buy.Click += BTNAdd_buy_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.BackBuy_Insert))
                {
                    _btn_main_back_buy.Enabled = true;
                }
                else
                {
                    _btn_main_back_buy.Enabled = false;
                }
                _btn_main_back_buy.Click -= BTNAdd_back_buy_Click;
                _btn_main_back_buy.Click += BTNAdd_back_buy_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Reception_Report))
                {
                    _main_btn_rpt_reception.Enabled = true;
                }
                else
                {
                    _main_btn_rpt_reception.Enabled = false;
                }
                _main_btn_rpt_reception.Click -= btn_rpt_reception_Click;
                _main_btn_rpt_reception.Click += btn_rpt_reception_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.PishFactor_Report))
                {
                    _btn_main_rpt_pish_factor.Enabled = true;
                }
                else
                {
                    _btn_main_rpt_pish_factor.Enabled = false;
                }
                _btn_main_rpt_pish_factor.Click -= BTNList_PishFactor_Click;
                _btn_main_rpt_pish_factor.Click += BTNList_PishFactor_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Sell_Report))
                {
                    _btn_main_rpt_sell.Enabled = true;
                }
                else
                {
                    _btn_main_rpt_sell.Enabled = false;
                }
                _btn_main_rpt_sell.Click -= BTNList_Sell_Click;
                _btn_main_rpt_sell.Click += BTNList_Sell_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.BackSell_Report))
                {
                    _btn_main_rpt_back_sell.Enabled = true;
                }
                else
                {
                    _btn_main_rpt_back_sell.Enabled = false;
                }
                _btn_main_rpt_back_sell.Click -= BTNList_BackSell_Click;
                _btn_main_rpt_back_sell.Click += BTNList_BackSell_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Buy_Report))
                {
                    _btn_main_rpt_buy.Enabled = true;
                }
                else
                {
                    _btn_main_rpt_buy.Enabled = false;
                }
                _btn_main_rpt_buy.Click -= BTNList_Buy_Click;
                _btn_main_rpt_buy.Click += BTNList_Buy_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.BackBuy_Report))
                {
                    _btn_main_rpt_back_buy.Enabled = true;
                }
                else
                {
                    _btn_main_rpt_back_buy.Enabled = false;
                }
                _btn_main_rpt_back_buy.Click -= BTNList_BackBuy_Click;
                _btn_main_rpt_back_buy.Click += BTNList_BackBuy_Click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Bank_See))
                {
                    _btn_main_banks.Enabled = true;
                }
                else
                {
                    _btn_main_banks.Enabled = false;
                }
                _btn_main_banks.Click -= btn_main_banks_click;
                _btn_main_banks.Click += btn_main_banks_click;

                if (IXRIVAN.Classes.AccessControl.GetValue(Classes.State.Sandogh_See))
                {
                    _btn_main_sandoghs.Enabled = true;
                }
                else
                {
                    _btn_main_sandoghs.Enabled = false;
                }
                _btn_main_sandoghs.Click -= btn_main_sandoghs_click;
                _btn_main_sandoghs.Click += btn_main_sandoghs_click;


                // The step numbers let the log show which wiring call threw, for example 104 if
                // the refresh icon is null.
                step = 98;
                _btn_main_customers.Click -= BTNListCustomers_Click;
                step = 99;
                _btn_main_customers.Click += BTNListCustomers_Click;
                step = 100;
                _btn_main_products.Click -= BTNList_Products_Click;
                step = 101;
                _btn_main_products.Click += BTNList_Products_Click;
                step = 102;
                _btn_main_update_software.Click -= btn_main_update_Click;
                step = 103;
                _btn_main_update_software.Click += btn_main_update_Click;

                step = 104;
                _RefreshIcon.Click -= img_Update_Click;
                step = 105;
                _RefreshIcon.Click += img_Update_Click;
                step =106;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, step.ToString());
            }
        }
        #endregion

        #region evants

        /// <summary>
        /// Required by ILocationListener. Provider enable, disable and status changes are ignored,
        /// and updates stay registered until OnDestroy.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }


        #endregion
        #region obsolete
        /// <summary>
        /// Copies the database file from the personal documents folder into an NPDataBaseBackup
        /// folder at the external storage root, overwriting any earlier copy. Nothing happens if
        /// the source file is missing or external storage is not mounted. The backup folder is
        /// created on first use.
        /// </summary>
        void CopyDatabase()
        {
            try
            {
                string dbname = "NP93_08_07";
                string docFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                string dbpath = System.IO.Path.Combine(docFolder, dbname);
                bool x = File.Exists(dbpath);
                if (x == true)
                {
                    if (isExternalStorageReadable())
                    {
                        string dbpath2 = "";
                        string path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory + "", "NPDataBaseBackup");
                        if (System.IO.Directory.Exists(path) == true)
                        {
                            dbpath2 = System.IO.Path.Combine(path, dbname);
                        }
                        else
                        {
                            // CreateDirectory returns the created folder, so its full path is
                            // joined with the file name in one step.
                            dbpath2 = System.IO.Path.Combine(System.IO.Directory.CreateDirectory(path).FullName, dbname);
                        }
                        System.IO.File.Copy(dbpath, dbpath2, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Copies in the opposite direction to CopyDatabase, from the external backup into the
        /// documents folder with overwrite. It checks only that the local file exists; if the
        /// backup file is missing, File.Copy throws and the error is logged.
        /// </summary>
        void SetDatabase()
        {
            try
            {
                string dbname = "NP93_08_07";
                string docFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                string dbpath = System.IO.Path.Combine(docFolder, dbname);
                bool x = File.Exists(dbpath);
                if (x == true)
                {
                    if (isExternalStorageReadable())
                    {
                        string dbpath2 = "";
                        string path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory + "", "NPDataBaseBackup");
                        if (System.IO.Directory.Exists(path) == true)
                        {
                            dbpath2 = System.IO.Path.Combine(path, dbname);
                        }
                        else
                        {
                            dbpath2 = System.IO.Path.Combine(System.IO.Directory.CreateDirectory(path).FullName, dbname);
                        }
                        System.IO.File.Copy(dbpath2, dbpath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Returns true when external storage is mounted, either writable or read-only. Any other
        /// state returns false.
        /// </summary>
        public bool isExternalStorageReadable()
        {
            string state = Android.OS.Environment.ExternalStorageState;
            if ((Android.OS.Environment.MediaMounted.Equals(state)) ||
                    (Android.OS.Environment.MediaMountedReadOnly.Equals(state)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the phone identifier if permission is already granted. Otherwise it asks once,
        /// using LoginInfo.IsIMEAccessRequested as the flag, and the REQUEST_PHONE_STATE branch of
        /// OnRequestPermissionsResult reads it once granted.
        /// </summary>
        void RequestIME()
        {
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadPhoneState) == Android.Content.PM.Permission.Granted)
            {
                LoginInfo.Get_IME();
            }
            else if (!LoginInfo.IsIMEAccessRequested)
            {
                LoginInfo.IsIMEAccessRequested = true;
                ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadPhoneState }, REQUEST_PHONE_STATE);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Makes the backup at once if write access is granted. Otherwise the backup waits for the
        /// WRITE_EXTERNAL_STORAGE result.
        /// </summary>
        void RequestExternalStorage()
        {
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted)
            {
                CopyDatabase();
            }
            else
            {
                ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.WriteExternalStorage }, WRITE_EXTERNAL_STORAGE);
            }
        }
        #endregion
        /// <summary>
        /// Runs at once the follow-up work for each permission already granted and removes it from
        /// the list. The loop walks backwards so that RemoveAt does not shift entries not yet
        /// visited. Whatever is left is requested in a single dialog under AGGREGATE. For example,
        /// if only phone state is denied, the list becomes just ReadPhoneState and that is
        /// requested. If all four are granted, nothing is requested.
        /// </summary>
        public void RequestAggregatedPermissions()
        {
            List<string> permissions = new List<string>();
            permissions.Add(Android.Manifest.Permission.WriteExternalStorage);
            permissions.Add(Android.Manifest.Permission.ReadPhoneState);
            permissions.Add(Android.Manifest.Permission.AccessCoarseLocation);
            permissions.Add(Android.Manifest.Permission.AccessFineLocation);

            for (int i = permissions.Count-1; i >= 0; i--)
            {
                string permission = permissions[i];
                if (ContextCompat.CheckSelfPermission(this, permission) == Android.Content.PM.Permission.Granted)
                {
                    switch (permission)
                    {
                        case Android.Manifest.Permission.WriteExternalStorage:
                            break;
                        case Android.Manifest.Permission.ReadPhoneState:
                            LoginInfo.Get_IME();
                            break;
                        case Android.Manifest.Permission.AccessFineLocation:
                            InitializeLocationManager(Accuracy.Fine);
                            break;
                        case Android.Manifest.Permission.AccessCoarseLocation:
                            InitializeLocationManager(Accuracy.Fine);
                            break;
                    }
                    permissions.RemoveAt(i);
                }
                else
                {
                    // A denied permission is logged on every resume, even after the one-time
                    // request has been made.
                    IXRIVAN.DAL.Loger.StartLog(new Exception(), "doesn't have permission " + permissions[i]);
                }
            }
            // Only one combined request is made per activity instance, so later resumes neither
            // ask again nor reset the flag.
            if (permissions.Count > 0 && !permissionsRequested)
            {
                permissionsRequested = true;
                ActivityCompat.RequestPermissions(this, permissions.ToArray(), AGGREGATE);
            }
        }

        /// <summary>
        /// Dispatches on the request code. The two single-permission codes look only at the first
        /// grant result. The AGGREGATE code walks every permission in the request and repeats the
        /// grant-time work done in RequestAggregatedPermissions for each one the user allowed.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            switch (requestCode)
            {
                case REQUEST_PHONE_STATE:
                    if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                    {
                        LoginInfo.Get_IME();
                    }
                    break;
                case WRITE_EXTERNAL_STORAGE:
                    if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                    {
                        CopyDatabase();
                    }
                    break;
                case AGGREGATE:
                    for (int i = 0; i < permissions.Length; i++)
                    {
                        // Guards against a grant array shorter than the permission array, such as
                        // an empty one, so no index past its end is read.
                        if (i >= grantResults.Length || grantResults[i] != Android.Content.PM.Permission.Granted)
                            continue;
                        switch (permissions[i])
                        {
                            case Android.Manifest.Permission.WriteExternalStorage:
                                break;
                            case Android.Manifest.Permission.ReadPhoneState:
                                LoginInfo.Get_IME();
                                break;
                            case Android.Manifest.Permission.AccessFineLocation:
                                InitializeLocationManager(Accuracy.Fine);
                                break;
                            case Android.Manifest.Permission.AccessCoarseLocation:
                                // A coarse-only grant starts updates with coarse accuracy. If both
                                // fine and coarse are granted, the manager is set up once for
                                // each.
                                InitializeLocationManager(Accuracy.Coarse);
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Static, so any code can log an event. It does nothing until an instance has run
        /// OnCreate, or when the event name is empty or the bundle is null, so callers need no
        /// checks of their own.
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
