/*
 * Main menu screen of the app. OnCreate checks the software state and ends the process if that
 * check fails. It starts a login screen when no user name or account is set, then sizes the
 * buttons, starts a one-second timer and requests location updates. SetAccessLevel runs at
 * creation and again after every returning activity; it attaches or detaches each button's click
 * handler and swaps its picture according to AccessControl. The timer and the two DBStatus
 * progress events all write the same label, Main_lbl_LastSync, through RunOnUiThread, and location
 * fixes are passed to CLSGPS.SaveLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using Java.IO;
using Android.Bluetooth;
using Android.Graphics;
using Uri = Android.Net.Uri;
using Android.Locations;

namespace IXRIVAN
{
	[Serializable]
	[Activity (Label = "حسابداری همراه",MainLauncher=false, Icon = "@drawable/icon",Theme="@android:style/Theme.NoTitleBar")]

	public class Main_Activity : Activity, ILocationListener
	{		
		/// <summary>
		/// Created in OnCreate and disposed and nulled in OnDestroy, so no tick is scheduled after
		/// the screen is gone.
		/// </summary>
		System.Threading.Timer _timer;

        #region Define Controls
        /// <summary>
        /// Sync status icon. Timer_Tick2 sets its picture through DBStatus.SetImgIcon every second,
        /// and SetAccessLevel wires its click to img_Update_Click.
        /// </summary>
        ImageView img_Update;
        /// <summary>
        /// Phase counter for the rotating label text in Timer_Tick2. Values 0 to 5 show the last
        /// sync, 6 to 10 show today's date, and any other value shows the date and resets to 0. It
        /// is static, so the phase carries over when the activity is recreated.
        /// </summary>
        public static int LastMSGSt = 0;
        /// <summary>
        /// Static reference to the most recently created main screen. It is assigned first in
        /// OnCreate, so other classes can reach a Context from it.
        /// </summary>
        public static Context MainContext;
        public Main_Activity()
        {
        }
        #endregion
        #region OnCreate

        /// <summary>
        /// Runs the startup sequence in order: software check, login routing, button lookup and
        /// sizing, timer, version check, access wiring and location start. SetAccessLevel must come
        /// after the buttons are found because it dereferences every button field.
        /// </summary>
        protected override void OnCreate (Bundle bundle)
		{
            // Any exception that escapes is logged through Loger.StartLog, and the screen stays in
            // whatever state the steps before the failure left it.
            try
            {
                MainContext = this;
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.Main_Test_Layout);

                // When the check fails, the process ends here, before any event handler, timer or
                // location request is set up.
                if (!CheckSoftwareState.Check())
                {
                    System.Environment.Exit(0);
                }
                // These handlers are attached to a static object and removed again in OnDestroy.
                DBStatus.cls.Customer_Update += Customer_Update;
                DBStatus.cls.Products_Update += Products_Update;
                // The two conditions exclude each other, so at most one login screen starts. An
                // empty trimmed name opens Transfer_Key_Activity; a name with UserAccID <= 0 opens
                // User_login_Activity. StartActivityForResult does not block, so the rest of
                // OnCreate still runs and the results arrive later in OnActivityResult.
                if (LoginInfo.UserName.Trim() == "")
                {
                    Intent LoginIntent = new Intent(this, typeof(Transfer_Key_Activity));
                    StartActivityForResult(LoginIntent, 1111);
                }
                if (LoginInfo.UserAccID <= 0 && LoginInfo.UserName.Trim() != "")
                {
                    Intent LoginIntent = new Intent(this, typeof(User_login_Activity));
                    StartActivityForResult(LoginIntent, 2222);
                }
                #region Set Buttons
                // If any lookup or assignment in this block throws, the remaining steps here are
                // skipped. The message is only read into a local, and OnCreate continues with
                // img_Update.
                try
                {
                    _btn_main_back_buy = FindViewById<Button>(Resource.Id.btn_main_back_buy);
                    _btn_main_back_sell = FindViewById<Button>(Resource.Id.btn_main_back_sell);
                    _btn_main_sell = FindViewById<Button>(Resource.Id.btn_main_sell);
                    _btn_main_buy = FindViewById<Button>(Resource.Id.btn_main_buy);
                    _btn_main_pish_factor = FindViewById<Button>(Resource.Id.btn_main_pish_factor);

                    _btn_main_rpt_back_buy = FindViewById<Button>(Resource.Id.btn_main_rpt_back_buy);
                    _btn_main_rpt_back_sell = FindViewById<Button>(Resource.Id.btn_main_rpt_back_sell);
                    _btn_main_rpt_sell = FindViewById<Button>(Resource.Id.btn_main_rpt_sell);
                    _btn_main_rpt_buy = FindViewById<Button>(Resource.Id.btn_main_rpt_buy);
                    _btn_main_rpt_pish_factor = FindViewById<Button>(Resource.Id.btn_main_rpt_pish_factor);
                    _btn_main_customers = FindViewById<Button>(Resource.Id.btn_main_customers);
                    _btn_main_products = FindViewById<Button>(Resource.Id.btn_main_products);
                    _btn_main_banks = FindViewById<Button>(Resource.Id.btn_main_banks);
                    _btn_main_sandoghs = FindViewById<Button>(Resource.Id.btn_main_sandoghs);
                    _btn_main_update_software = FindViewById<Button>(Resource.Id.btn_main_update_software);
                    _main_btn_reception = FindViewById<Button>(Resource.Id.main_btn_reception);
                    _main_btn_rpt_reception = FindViewById<Button>(Resource.Id.main_btn_rpt_reception);
                    _btn_main_pardakht = FindViewById<Button>(Resource.Id.btn_main_pardakht);
                    _btn_main_rpt_pardakht = FindViewById<Button>(Resource.Id.btn_main_rpt_pardakht);
                    _btn_main_check = FindViewById<Button>(Resource.Id.btn_main_check);

                    // One LayoutParams object, taken from the back-buy button, is given to all 20
                    // buttons, so they share the same instance and height. The height is a fifth
                    // of Info.Screen.Width as read at this point; for example, a width of 1080
                    // gives 216.
                    ViewGroup.LayoutParams layoutParams = _btn_main_back_buy.LayoutParameters;
                    layoutParams.Height = Info.Screen.Width / 5;
                    _btn_main_sell.LayoutParameters = layoutParams;
                    _btn_main_back_sell.LayoutParameters = layoutParams;
                    _btn_main_back_buy.LayoutParameters = layoutParams;
                    _btn_main_buy.LayoutParameters = layoutParams;
                    _btn_main_pish_factor.LayoutParameters = layoutParams;

                    _btn_main_rpt_back_buy.LayoutParameters = layoutParams;
                    _btn_main_rpt_back_sell.LayoutParameters = layoutParams;
                    _btn_main_rpt_sell.LayoutParameters = layoutParams;
                    _btn_main_rpt_buy.LayoutParameters = layoutParams;
                    _btn_main_rpt_pish_factor.LayoutParameters = layoutParams;
                    _btn_main_customers.LayoutParameters = layoutParams;
                    _btn_main_products.LayoutParameters = layoutParams;
                    _btn_main_banks.LayoutParameters = layoutParams;
                    _btn_main_sandoghs.LayoutParameters = layoutParams;
                    _btn_main_update_software.LayoutParameters = layoutParams;
                    _main_btn_reception.LayoutParameters = layoutParams;
                    _main_btn_rpt_reception.LayoutParameters = layoutParams;
                    _btn_main_pardakht.LayoutParameters = layoutParams;
                    _btn_main_rpt_pardakht.LayoutParameters = layoutParams;
                    _btn_main_check.LayoutParameters = layoutParams;

                    // SetAccessLevel does not touch these three buttons, so their pictures are set
                    // only here.
                    _btn_main_pardakht.SetBackgroundResource(Resource.Drawable.img_button_add_pardakht);
                    _btn_main_rpt_pardakht.SetBackgroundResource(Resource.Drawable.img_button_rpt_pardakht);
                    _btn_main_check.SetBackgroundResource(Resource.Drawable.img_button_customer);
                }
                catch (Exception eeee)
                {
                    var s = eeee.Message;
                }
                #endregion
                // Looked up outside the button block, so img_Update is found even when button
                // setup failed. The timer tick and SetAccessLevel both use it.
                img_Update = FindViewById<ImageView>(Resource.Id.img_Update);
                Info.Screen.GetResolotion(this);
                // The timer fires at once and then every second on a pool thread. Timer_Tick moves
                // the work to the UI thread. The timer is disposed in OnDestroy.
                _timer = new System.Threading.Timer(o =>
                {
                    Timer_Tick();
                }, null, 0, 1000);

                // Order matters: the version check, then the handler wiring that needs the buttons
                // found above, then location updates.
                Info.Application.CheckForNewVersion(this);
                SetAccessLevel();
                InitializeLocationManager();
            }
            catch (Exception ee)
            {
                Loger.StartLog("OnCreate(Bundle bundle)", "OnCreate(Bundle bundle)", ee);
            }
		}
        #endregion
        #region OnResume

        /// <summary>
        /// Location updates are requested again because OnPause removes them. Any exception here is
        /// swallowed, so the screen resumes even when no provider could be set up.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                InitializeLocationManager();

            }
            catch (Exception ee)
            {
            }
        }
        /// <summary>
        /// Stops location updates while the screen is not in the foreground. The null check covers
        /// an OnCreate that threw before InitializeLocationManager ran.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (_locationManager != null)
                _locationManager.RemoveUpdates(this);
        }
        /// <summary>
        /// DBStatus.cls is static and its event delegates point at this instance. Unsubscribing
        /// keeps the static publisher from holding this activity and calling RunOnUiThread on a
        /// destroyed screen. Disposing the timer stops the one-second ticks.
        /// </summary>
        protected override void OnDestroy()
        {
            DBStatus.cls.Customer_Update -= Customer_Update;
            DBStatus.cls.Products_Update -= Products_Update;
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
            if (_locationManager != null)
                _locationManager.RemoveUpdates(this);
            base.OnDestroy();
        }
        #endregion
        #region ILocationListener
        /// <summary>
        /// Set by InitializeLocationManager on every OnCreate and OnResume, and checked for null
        /// before RemoveUpdates in OnPause and OnDestroy.
        /// </summary>
        LocationManager _locationManager;
        string _locationProvider;
        Android.Locations.Location _currentLocation;

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        /// <summary>
        /// The latest fix is kept in _currentLocation, and only a non-null fix is passed on to
        /// CLSGPS.SaveLocation.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            _currentLocation = location;
            if (_currentLocation == null)
            {

            }
            else
            {
                CLSGPS.SaveLocation(_currentLocation);
            }

        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Asks for the best enabled provider that meets fine accuracy, then registers this
        /// activity as the listener. Updates come at most every 5000 ms and after at least 1 m of
        /// movement.
        /// </summary>
        void InitializeLocationManager()
        {
            _locationManager = (LocationManager)GetSystemService(LocationService);
            Criteria criteriaForLocationService = new Criteria
            {
                Accuracy = Accuracy.Fine
            };
            _locationProvider = _locationManager.GetBestProvider(criteriaForLocationService, true);
            _locationManager.RequestLocationUpdates(_locationProvider, 5000, 1, this);
        }
        #endregion
        #region Timers and Updates
        /// <summary>
        /// Called on a thread-pool thread by System.Threading.Timer. Views can only be touched on
        /// the UI thread, so the work is posted there; an exception from posting is swallowed.
        /// </summary>
        private void Timer_Tick()
        {
            try
            {
                RunOnUiThread(() =>
                {
                    Timer_Tick2();
                });
            }
            catch (Exception ee)
            {
            }
        }
        /// <summary>
        /// Refreshes the sync icon on every tick. While DAL.DAL.Updating is true, the label is left
        /// alone so that the progress text written by Update stays visible.
        /// </summary>
        private void Timer_Tick2()
        {
            try
            {

                DBStatus.SetImgIcon(img_Update, this);
                if (!DAL.DAL.Updating)
                {
                    string ss = "";
                    // Trace at one tick per second: phases 0 to 5 show the last sync for six ticks
                    // (LastMSGSt ends at 6). Phases 6 to 10 show the date for five ticks (ends at
                    // 11). Phase 11 falls to the else branch, shows the date once and resets to 0,
                    // so each text stays for six seconds of a twelve-second cycle.
                    if (LastMSGSt >= 0 && LastMSGSt <= 5)
                    {
                        ss = "آخرین بروزرسانی:" + Info.Settings.LastSyncSH;
                        LastMSGSt++;
                    }
                    else if (LastMSGSt >= 6 && LastMSGSt <= 10)
                    {
                        // The date and time text is built from Classes.PersianCalendar for the
                        // current moment.
                        Classes.PersianCalendar ps = new Classes.PersianCalendar(DateTime.Now);
                        ss = " امروز" + ps.ShamsiDateHorofi + " " + ps.TimeFormat;
                        LastMSGSt++;
                    }
                    else
                    {
                        // Same text as the branch above; only the reset of the counter differs.
                        Classes.PersianCalendar ps = new Classes.PersianCalendar(DateTime.Now);
                        ss = " امروز" + ps.ShamsiDateHorofi + " " + ps.TimeFormat;
                        LastMSGSt = 0;
                    }
                    // The label is looked up on each tick rather than kept in a field.
                    FindViewById<TextView>(Resource.Id.Main_lbl_LastSync).SetText(ss, TextView.BufferType.Normal);
                }
            }
            catch (Exception eee)
            {
            }
        }
        #region Module Update_Customer
        #region Progress
        /// <summary>
        /// Progress callback from DBStatus.cls, which may fire on a non-UI thread. Total and
        /// Current are ignored, and Update reads both percentages from DBStatus.cls instead.
        /// </summary>
        void Products_Update(int Total, int Current)
        {
            try
            {
                RunOnUiThread(() =>
                {
                    Update();
                });
            }
            catch (Exception ccc)
            { }
        }
        void Update()
        {
            // The decimal point in each percentage is replaced with '/', so 42.5 shows as "42/5".
            // Both the customer and the product figures are always shown, whichever event fired.
            string ss = "اشخاص(" + DBStatus.cls.CustomerPercent.ToString().Replace(".", "/") + "%)";
            ss += "  کالا(" + DBStatus.cls.ProductsPercent.ToString().Replace(".", "/") + "%)";
            FindViewById<TextView>(Resource.Id.Main_lbl_LastSync).SetText(ss, TextView.BufferType.Normal);
        }



        /// <summary>
        /// Does the same as Products_Update: it posts Update to the UI thread for the customer sync
        /// event.
        /// </summary>
        void Customer_Update(int Total, int Current)
        {
            try
            {
                RunOnUiThread(() =>
                {
                    Update();
                });
            }
            catch (Exception ccc)
            { }
        }
        #endregion
        #endregion

        #endregion

        #region Special

        /// <summary>
        /// Searches the bonded Bluetooth devices for names that, trimmed and lower-cased, contain
        /// "r200". It builds one byte packet and sends it to each match over an RFCOMM socket with
        /// a fixed service UUID. The socket work runs on the caller's thread, so each device costs
        /// at least four seconds of sleeping.
        /// </summary>
        async void Print()
        {
            BluetoothAdapter mBluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            ICollection<BluetoothDevice> pairedDevices = mBluetoothAdapter.BondedDevices;
            foreach (BluetoothDevice device in pairedDevices)
            {
                // `device.Name` is dereferenced directly inside the bonded-device loop, so a
                // device without a name throws out of the whole loop. This is easy to miss when
                // changing the match rule.
                if (device.Name.ToString().Trim().ToLower().Contains("r200"))
                {
                    Java.Util.UUID uuid = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");
                    BluetoothSocket mBluetoothSocket = device.CreateRfcommSocketToServiceRecord(uuid);

                    // Fixed prefix bytes, sent unchanged before the text.
                    List<byte> Packet = new List<byte>();
                    Packet.Add(0x1b); Packet.Add(0x74); Packet.Add(0x00);
                    Packet.Add(0x57); Packet.Add(0x09); Packet.Add(0x1d);
                    Packet.Add(0x21); Packet.Add(0x00); Packet.Add(0x1b);
                    Packet.Add(0x74); Packet.Add(0x1b);

                    ConvertWindowsPersianToDos ppc = new ConvertWindowsPersianToDos();
                    string sss = "حساب1234یار";
                    // The sample text is passed through InverthLatin and then converted by
                    // get_Unicode_To_IranSystem into a byte list.
                    sss = ConvertWindowsPersianToDos.InverthLatin(sss);
                    List<byte> ddd = ppc.get_Unicode_To_IranSystem(sss);
                    // Copies the converted bytes in reverse order from the last index down to
                    // index 1; index 0 is not copied. With 5 bytes, indices 4, 3, 2, 1 are added.
                    // A line feed (0x0a) ends the packet.
                    for (int ss = ddd.Count - 1; ss > 0; ss--)
                        Packet.Add(ddd[ss]);
                    Packet.Add(0x0a);

                    try
                    {
                        // Connect, wait 2 s, write the whole packet, wait 2 s, then close. On an
                        // exception, the message is kept only in a local and the loop moves on to
                        // the next device.
                        mBluetoothSocket.Connect();
                        System.Threading.Thread.Sleep(2000);
                        mBluetoothSocket.OutputStream.Write(Packet.ToArray(), 0, Packet.ToArray().Length);
                        System.Threading.Thread.Sleep(2000);

                        mBluetoothSocket.Close();
                    }
                    catch (Exception excc)
                    {
                        string exc = excc.Message;
                    }

                }
            }
        }

        #endregion
        #region BTNList_Customers_Click
        /// <summary>
        /// Opens the customer list in browse mode; SelectMode is passed as the string "false".
        /// OnActivityResult handles request code 7896 only through its SetAccessLevel call.
        /// </summary>
        async void BTNListCustomers_Click(object sender, EventArgs ea)
        {
            Intent BTNListCustomersIntent = new Intent(this, typeof(IXRIVAN.Customer_List_Activity));
            BTNListCustomersIntent.PutExtra("SelectMode", "false");
            StartActivityForResult(BTNListCustomersIntent, 7896);
        }
        #endregion

        #region خروجی
        /// <summary>
        /// Each insert handler opens Factor_Activity with FactorType set to the FactorKind's
        /// integer value as a string, using request code 0. The list handlers further down pass the
        /// same extra to Factor_List_Activity.
        /// </summary>
        private void BTNAdd_PishFactor_Click(object sender, EventArgs ea)
        {
            Intent BTNAdd_PishFactor_Intent = new Intent(this, typeof(IXRIVAN.Factor_Activity));
            BTNAdd_PishFactor_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.پیش_فاکتور_خروج).ToString());
            StartActivityForResult(BTNAdd_PishFactor_Intent, 0);
        }
        /// <summary>
        /// Bank and cash-box buttons share Hesab_List_Activity, which tells them apart by
        /// HesabType, the AccTypesCode integer as a string.
        /// </summary>
        private void btn_main_banks_click(object sender, EventArgs ea)
        {

            Intent btn_main_banks_click_Intent = new Intent(this, typeof(Hesab_List_Activity));
            btn_main_banks_click_Intent.PutExtra("HesabType", ((int)Classes.AccTypesCode.بانک).ToString());
            StartActivityForResult(btn_main_banks_click_Intent, 0);
        }
        private void btn_main_sandoghs_click(object sender, EventArgs ea)
        {
            Intent btn_main_sandoghs_click_Intent = new Intent(this, typeof(Hesab_List_Activity));
            btn_main_sandoghs_click_Intent.PutExtra("HesabType", ((int)Classes.AccTypesCode.صندوق).ToString());
            StartActivityForResult(btn_main_sandoghs_click_Intent, 0);
        }
        #region BTNAdd_back_buy_Click
        private void BTNAdd_back_buy_Click(object sender, EventArgs ea)
        {
            Intent BTNAdd_back_buy_Intent = new Intent(this, typeof(IXRIVAN.Factor_Activity));
            BTNAdd_back_buy_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.برگشت_از_خرید).ToString());
            StartActivityForResult(BTNAdd_back_buy_Intent, 0);
        }
        #endregion
        #region BTNAdd_back_sell_Click
        private void BTNAdd_back_sell_Click(object sender, EventArgs ea)
        {
            Intent BTNAdd_back_sell_Intent = new Intent(this, typeof(IXRIVAN.Factor_Activity));
            BTNAdd_back_sell_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.برگشت_از_فروش).ToString());
            StartActivityForResult(BTNAdd_back_sell_Intent, 0);
        }
        #endregion
        #region BTNAdd_buy_Click
        private void BTNAdd_buy_Click(object sender, EventArgs ea)
        {
            Intent BTNAdd_Add_buy_Intent = new Intent(this, typeof(IXRIVAN.Factor_Activity));
            BTNAdd_Add_buy_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.خرید).ToString());
            StartActivityForResult(BTNAdd_Add_buy_Intent, 0);
        }
        #endregion
        #region BTNAdd_sell_Click
        private void BTNAdd_sell_Click(object sender, EventArgs ea)
        {
            Intent BTNAdd_sell_Intent = new Intent(this, typeof(IXRIVAN.Factor_Activity));
            BTNAdd_sell_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.فروش).ToString());
            StartActivityForResult(BTNAdd_sell_Intent, 0);
        }
        #endregion

        /// <summary>
        /// Images are loaded before the product list opens; the list returns with request code 20.
        /// </summary>
        private void BTNList_Products_Click(object sender, EventArgs ea)
        {
            IXRIVAN.DAL.Images.LoadImages();
            Intent BTNList_Products_Intent = new Intent(this, typeof(IXRIVAN.Product_List_Activity));
            BTNList_Products_Intent.PutExtra("SelectMode", "false");
            StartActivityForResult(BTNList_Products_Intent, 20);
        }
        /// <summary>
        /// Refreshes the progress label before the full data reload, between it and the version
        /// check, and after the check.
        /// </summary>
        private void img_Update_Click(object sender, EventArgs ea)
        {
            Update();
            IXRIVAN.DAL.DAL.LoadAllData();
            Update();
            Info.Application.CheckForNewVersion(this);
            Update();
        }
        /// <summary>
        /// Reloads all data first, then opens UpdateAPK_Activity with the UpdateAPK request code.
        /// </summary>
        private void btn_main_update_Click(object sender, EventArgs ea)
        {
            IXRIVAN.DAL.DAL.LoadAllData();
            Intent btn_main_update_software_Intent = new Intent(this, typeof(IXRIVAN.UpdateAPK_Activity));
            StartActivityForResult(btn_main_update_software_Intent, (int)ActivityResultState.UpdateAPK);
        }
        private void btn_reception_Click(object sender, EventArgs ea)
        {
            Intent ReceptionIntent = new Intent(this, typeof(Reception_Activity));
            StartActivityForResult(ReceptionIntent, 0);
        }
        /// <summary>
        /// Opens Reception_List_Activity with request code 0 and no extras.
        /// </summary>
        private void btn_rpt_reception_Click(object sender, EventArgs ea)
        {
            Intent WorkLogList = new Intent(this, typeof(Reception_List_Activity));
            StartActivityForResult(WorkLogList, 0);
        }
        #endregion
        #region گزارشات
        /// <summary>
        /// Report handlers mirror the insert handlers but open Factor_List_Activity. Which
        /// FactorKind is passed decides the list shown.
        /// </summary>
        private void BTNList_PishFactor_Click(object sender, EventArgs ea)
        {
            Intent BTNList_PishFactor_Intent = new Intent(this, typeof(Factor_List_Activity));
            BTNList_PishFactor_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.پیش_فاکتور_خروج).ToString());
            StartActivityForResult(BTNList_PishFactor_Intent, 0);
        }
        private void BTNList_Sell_Click(object sender, EventArgs ea)
        {
            Intent BTNList_Sell_Intent = new Intent(this, typeof(Factor_List_Activity));
            BTNList_Sell_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.فروش).ToString());
            StartActivityForResult(BTNList_Sell_Intent, 0);
        }
        private void BTNList_BackSell_Click(object sender, EventArgs ea)
        {
            Intent BTNList_BackSell_Intent = new Intent(this, typeof(Factor_List_Activity));
            BTNList_BackSell_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.برگشت_از_فروش).ToString());
            StartActivityForResult(BTNList_BackSell_Intent, 0);
        }
        private void BTNList_Buy_Click(object sender, EventArgs ea)
        {
            Intent BTNList_Buy_Intent = new Intent(this, typeof(Factor_List_Activity));
            BTNList_Buy_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.خرید).ToString());
            StartActivityForResult(BTNList_Buy_Intent, 0);
        }
        private void BTNList_BackBuy_Click(object sender, EventArgs ea)
        {
            Intent BTNList_BackBuy_Intent = new Intent(this, typeof(Factor_List_Activity));
            BTNList_BackBuy_Intent.PutExtra("FactorType", ((int)Classes.FactorKind.برگشت_از_خرید).ToString());
            StartActivityForResult(BTNList_BackBuy_Intent, 0);
        }
        #endregion

        #region Buttons
        //foroosh
        Button _btn_main_back_buy;
        /// <summary>
        /// Button fields are assigned in OnCreate and stay null until then. SetAccessLevel
        /// dereferences all of them except the three pardakht and check buttons.
        /// </summary>
        Button _btn_main_back_sell;
        Button _btn_main_buy;
        Button _btn_main_sell;
        Button _btn_main_pish_factor;
        //reports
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
        #endregion

        #region OnActivityResult

        /// <summary>
        /// SetAccessLevel runs first for every returning activity, so the buttons reflect any
        /// change in the login or its rights. The login branches can then close the screen.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            SetAccessLevel();

            string UserName = LoginInfo.UserName;
            string PassWord = LoginInfo.Password;
            // Result from the transfer-key screen started when no user name was set.
            if (requestCode == ((int)Classes.ActivityResultState.TransferKeyName_Login))
            {
                // -1 is Result.Ok. Either an Ok result or a now non-empty user name moves on: all
                // data is loaded and the user login is started, whose result later comes back
                // through the next branch. Anything else closes the main screen.
                if ((int)resultCode == -1 || LoginInfo.UserName.Trim() != "")
                {
                    DAL.DAL.LoadAllData();
                    Intent btn_main_account_see_Intent = new Intent(this, typeof(User_login_Activity));
                    StartActivityForResult(btn_main_account_see_Intent, (int)ActivityResultState.UserNameLogin);
                }
                else
                {
                    Finish();
                }
            }
            // The user login must return Ok and leave a positive UserAccID; otherwise the main
            // screen finishes.
            if (requestCode == ((int)Classes.ActivityResultState.UserNameLogin))
            {
                if ((int)resultCode == -1 && LoginInfo.UserAccID > 0)
                {
                }
                else
                {
                    Finish();
                }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        #endregion

        #region CheckUserLogin
        /// <summary>
        /// Called from OnCreate and from every OnActivityResult. Each handler is removed before it
        /// is conditionally added, so repeated calls never attach it twice, and a denied right
        /// leaves the button without a handler. Denied buttons get the picture resource ending in
        /// "_d". Any exception is shown as a long toast, and the steps after it are skipped.
        /// </summary>
        async void SetAccessLevel()
        {
            #region Access
            try
            {
                // Each AccessControl.GetValue flag decides both the click handler and the picture
                // of one button.
                if (Classes.AccessControl.GetValue(Classes.State.Reception_Insert))
                {
                    _main_btn_reception.Click -= btn_reception_Click;
                    _main_btn_reception.Click += btn_reception_Click;
                    _main_btn_reception.SetBackgroundResource(Resource.Drawable.main_img_reception);
                }
                else
                {
                    _main_btn_reception.Click -= btn_reception_Click;
                    _main_btn_reception.SetBackgroundResource(Resource.Drawable.main_img_reception_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.PishFactor_Insert))
                {
                    _btn_main_pish_factor.Click -= BTNAdd_PishFactor_Click;
                    _btn_main_pish_factor.Click += BTNAdd_PishFactor_Click;
                    _btn_main_pish_factor.SetBackgroundResource(Resource.Drawable.img_button_pish_factor);
                }
                else
                {
                    _btn_main_pish_factor.Click -= BTNAdd_PishFactor_Click;
                    _btn_main_pish_factor.SetBackgroundResource(Resource.Drawable.img_button_pish_factor_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.Sell_Insert))
                {
                    _btn_main_sell.Click -= BTNAdd_sell_Click;
                    _btn_main_sell.Click += BTNAdd_sell_Click;
                    _btn_main_sell.SetBackgroundResource(Resource.Drawable.img_button_sell);
                }
                else
                {
                    _btn_main_sell.Click -= BTNAdd_sell_Click;
                    _btn_main_sell.SetBackgroundResource(Resource.Drawable.img_button_sell_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.BackSell_Insert))
                {
                    _btn_main_back_sell.Click -= BTNAdd_back_sell_Click;
                    _btn_main_back_sell.Click += BTNAdd_back_sell_Click;
                    _btn_main_back_sell.SetBackgroundResource(Resource.Drawable.img_button_back_sell);
                }
                else
                {
                    _btn_main_back_sell.Click -= BTNAdd_back_sell_Click;
                    _btn_main_back_sell.SetBackgroundResource(Resource.Drawable.img_button_back_sell_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.Buy_Insert))
                {
                    _btn_main_buy.Click -= BTNAdd_buy_Click;
                    _btn_main_buy.Click += BTNAdd_buy_Click;
                    _btn_main_buy.SetBackgroundResource(Resource.Drawable.img_button_buy);
                }
                else
                {
                    _btn_main_buy.Click -= BTNAdd_buy_Click;
                    _btn_main_buy.SetBackgroundResource(Resource.Drawable.img_button_buy_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.BackBuy_Insert))
                {
                    _btn_main_back_buy.Click -= BTNAdd_back_buy_Click;
                    _btn_main_back_buy.Click += BTNAdd_back_buy_Click;
                    _btn_main_back_buy.SetBackgroundResource(Resource.Drawable.img_button_back_buy);
                }
                else
                {
                    _btn_main_back_buy.Click -= BTNAdd_back_buy_Click;
                    _btn_main_back_buy.SetBackgroundResource(Resource.Drawable.img_button_back_buy_d);
                }

                #region report

                if (Classes.AccessControl.GetValue(Classes.State.Reception_Report))
                {
                    _main_btn_rpt_reception.Click -= btn_rpt_reception_Click;
                    _main_btn_rpt_reception.Click += btn_rpt_reception_Click;
                    _main_btn_rpt_reception.SetBackgroundResource(Resource.Drawable.main_img_rpt_reception);
                }
                else
                {
                    _main_btn_rpt_reception.Click -= btn_rpt_reception_Click;
                    _main_btn_rpt_reception.SetBackgroundResource(Resource.Drawable.main_img_rpt_reception_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.PishFactor_Report))
                {
                    _btn_main_rpt_pish_factor.Click -= BTNList_PishFactor_Click;
                    _btn_main_rpt_pish_factor.Click += BTNList_PishFactor_Click;
                    _btn_main_rpt_pish_factor.SetBackgroundResource(Resource.Drawable.img_button_rpt_pish_factor);
                }
                else
                {
                    _btn_main_rpt_pish_factor.Click -= BTNList_PishFactor_Click;
                    _btn_main_rpt_pish_factor.SetBackgroundResource(Resource.Drawable.img_button_rpt_pish_factor_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.Sell_Report))
                {
                    _btn_main_rpt_sell.Click -= BTNList_Sell_Click;
                    _btn_main_rpt_sell.Click += BTNList_Sell_Click;
                    _btn_main_rpt_sell.SetBackgroundResource(Resource.Drawable.img_button_rpt_sell);
                }
                else
                {
                    _btn_main_rpt_sell.Click -= BTNList_Sell_Click;
                    _btn_main_rpt_sell.SetBackgroundResource(Resource.Drawable.img_button_rpt_sell_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.BackSell_Report))
                {
                    _btn_main_rpt_back_sell.Click -= BTNList_BackSell_Click;
                    _btn_main_rpt_back_sell.Click += BTNList_BackSell_Click;
                    _btn_main_rpt_back_sell.SetBackgroundResource(Resource.Drawable.img_button_rpt_back_sell);
                }
                else
                {
                    _btn_main_rpt_back_sell.Click -= BTNList_BackSell_Click;
                    _btn_main_rpt_back_sell.SetBackgroundResource(Resource.Drawable.img_button_rpt_back_sell_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.Buy_Report))
                {
                    _btn_main_rpt_buy.Click -= BTNList_Buy_Click;
                    _btn_main_rpt_buy.Click += BTNList_Buy_Click;
                    _btn_main_rpt_buy.SetBackgroundResource(Resource.Drawable.img_button_rpt_buy);
                }
                else
                {
                    _btn_main_rpt_buy.Click -= BTNList_Buy_Click;
                    _btn_main_rpt_buy.SetBackgroundResource(Resource.Drawable.img_button_rpt_buy_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.BackBuy_Report))
                {
                    _btn_main_rpt_back_buy.Click -= BTNList_BackBuy_Click;
                    _btn_main_rpt_back_buy.Click += BTNList_BackBuy_Click;
                    _btn_main_rpt_back_buy.SetBackgroundResource(Resource.Drawable.img_button_rpt_back_buy);
                }
                else
                {
                    _btn_main_rpt_back_buy.Click -= BTNList_BackBuy_Click;
                    _btn_main_rpt_back_buy.SetBackgroundResource(Resource.Drawable.img_button_rpt_back_buy_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.Bank_See))
                {
                    _btn_main_banks.Click -= btn_main_banks_click;
                    _btn_main_banks.Click += btn_main_banks_click;
                    _btn_main_banks.SetBackgroundResource(Resource.Drawable.img_button_banks);
                }
                else
                {
                    _btn_main_banks.Click -= btn_main_banks_click;
                    _btn_main_banks.SetBackgroundResource(Resource.Drawable.img_button_banks_d);
                }

                if (Classes.AccessControl.GetValue(Classes.State.Sandogh_See))
                {
                    _btn_main_sandoghs.Click -= btn_main_sandoghs_click;
                    _btn_main_sandoghs.Click += btn_main_sandoghs_click;
                    _btn_main_sandoghs.SetBackgroundResource(Resource.Drawable.img_button_sandogh);
                }
                else
                {
                    _btn_main_sandoghs.Click -= btn_main_sandoghs_click;
                    _btn_main_sandoghs.SetBackgroundResource(Resource.Drawable.img_button_sandogh_d);
                }

                #region other
                // These buttons and the sync icon are not gated by rights. They use the same
                // remove-then-add pattern, so each keeps exactly one handler.
                _btn_main_customers.Click -= BTNListCustomers_Click;
                _btn_main_customers.Click += BTNListCustomers_Click;

                _btn_main_products.Click -= BTNList_Products_Click;
                _btn_main_products.Click += BTNList_Products_Click;

                _btn_main_update_software.Click -= btn_main_update_Click;
                _btn_main_update_software.Click += btn_main_update_Click;

                img_Update.Click -= img_Update_Click;
                img_Update.Click += img_Update_Click;
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                // The message is shown to the user; buttons later in the sequence keep their
                // previous handlers and pictures.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            #endregion
        }
        #endregion
    }
}
