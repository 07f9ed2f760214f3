/*
 * Edits one receipt document, a ClsReception holding cash, cheque and transfer items. OnCreate
 * loads it by the "ReceptionID" extra, opens the customer list when it has no customer, and
 * RefreshForm redraws the header and item list from _CLS after every change. Buttons open item
 * screens with even request codes. The item adapter calls EditReceptionItem, which opens the same
 * screens with odd codes and keeps the item in _editItem. OnActivityResult rebuilds an item from
 * the returned string extras and either adds it or puts it in _editItem's slot. A receipt whose Id
 * is above 0 is shown read-only, and BTNSave_Click validates, saves and sends.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace IXRIVAN
{
    [Activity(Label = "سند دریافت", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    public class Reception_Activity : Activity, Interfaces.IReception
    {
        private EditText _reception_number_value;
        private TextView _reception_date_value;
        private TextView _reception_time_value;
        private TextView _reception_taraf_hesab_value;
        private EditText _reception_description_value;
        private Button _btn_reception_save;
        private Button _btn_add_havale;
        private Button _btn_add_check;
        private Button _btn_add_naghd;
        private Android.Support.V7.Widget.RecyclerView Aghlam_ListView;
        /// <summary>
        /// The receipt being edited; every handler reads or changes this one object, and
        /// RefreshForm shows it.
        /// </summary>
        private IXRIVAN.DAL.ClsReception _CLS;
        /// <summary>
        /// The item passed to EditReceptionItem, kept until its screen returns so the odd request
        /// codes can find the slot to replace.
        /// </summary>
        private object _editItem;

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                SetContentView(2130903055);
                _reception_number_value = (EditText)FindViewById(2131099772);
                _reception_date_value = (TextView)FindViewById(2131099774);
                _reception_time_value = (TextView)FindViewById(2131099775);
                _reception_taraf_hesab_value = (TextView)FindViewById(2131099777);
                _reception_description_value = (EditText)FindViewById(2131099779);
                _btn_reception_save = (Button)FindViewById(2131099783);
                _btn_add_havale = (Button)FindViewById(2131099782);
                _btn_add_check = (Button)FindViewById(2131099781);
                _btn_add_naghd = (Button)FindViewById(2131099780);
                Aghlam_ListView = (Android.Support.V7.Widget.RecyclerView)FindViewById(2131099784);

                _btn_reception_save.Click += BTNSave_Click;
                _btn_add_havale.Click += BTNHavale_Click;
                _btn_add_check.Click += BTNCheck_Click;
                _btn_add_naghd.Click += BTNNaghd_Click;
                Aghlam_ListView.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this));

                // Created once per activity from the extra; Parameter2int is given 0 as the
                // default for a missing "ReceptionID".
                if (_CLS == null)
                {
                    int receptionId = IXRIVAN.Parameters.ParametersManagment.Parameter2int(Intent.GetStringExtra("ReceptionID"), 0);
                    _CLS = new IXRIVAN.DAL.ClsReception(receptionId);
                }
                // Without a customer the picker opens; RefreshForm still runs at once with the
                // receipt as it is, and the pick arrives later as request code 1.
                if (_CLS.IdCustomer <= 0)
                {
                    Intent intent = new Intent(this, typeof(Customer_List_Activity));
                    intent.PutExtra("SelectMode", "true");
                    StartActivityForResult(intent, 1);
                }
                RefreshForm();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Request codes: 1 is customer selection, 2/3 cash items, 4/5 cheque items, 6/7 transfer
        /// items. The even codes add an item; the odd codes put it in place of the one being edited.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok && requestCode == 1)
            {
                int customerId = 0;
                // A SelectedID that does not parse gives 0 through TryParse, which BTNSave_Click
                // later rejects.
                int.TryParse(data.GetStringExtra("SelectedID"), out customerId);
                _CLS.IdCustomer = customerId;
                // Redraws so the chosen customer's name appears.
                RefreshForm();
                return;
            }
            // The three Ok blocks are tried in turn; a matching block returns, so each request
            // code reaches only its own block.
            if (resultCode == Result.Ok)
            {
                if (requestCode == 2 || requestCode == 3)
                {
                    // Each missing extra falls back to its default: date to now, price to 0,
                    // account to 0, description to empty.
                    DateTime date = IXRIVAN.Parameters.ParametersManagment.Parameter2Date(data.GetStringExtra("ItemDateM"), DateTime.Now);
                    decimal price = IXRIVAN.Parameters.ParametersManagment.Parameter2Decimapl(data.GetStringExtra("ItemPrice"), 0m);
                    int hesabId = IXRIVAN.Parameters.ParametersManagment.Parameter2int(data.GetStringExtra("ItemHID"), 0);
                    string description = IXRIVAN.Parameters.ParametersManagment.Parameter2String(data.GetStringExtra("ItemDescription"), "");
                    IXRIVAN.DAL.ClsReceptionNaghd naghd = new IXRIVAN.DAL.ClsReceptionNaghd(0, hesabId, price, date, description, DateTime.Now);
                    if (requestCode == 2)
                    {
                        _CLS.ItemsNaghd.Add(naghd);
                    }
                    else _CLS.ItemsNaghd[_CLS.ItemsNaghd.IndexOf((IXRIVAN.DAL.ClsReceptionNaghd)_editItem)] = naghd;
                    RefreshForm();
                    return;
                }
            }
            if (resultCode == Result.Ok)
            {
                if (requestCode == 6 || requestCode == 7)
                {
                    DateTime date = IXRIVAN.Parameters.ParametersManagment.Parameter2Date(data.GetStringExtra("ItemDateM"), DateTime.Now);
                    decimal price = IXRIVAN.Parameters.ParametersManagment.Parameter2Decimapl(data.GetStringExtra("ItemPrice"), 0m);
                    int hesabId = IXRIVAN.Parameters.ParametersManagment.Parameter2int(data.GetStringExtra("ItemHID"), 0);
                    string description = IXRIVAN.Parameters.ParametersManagment.Parameter2String(data.GetStringExtra("ItemDescription"), "");
                    string number = IXRIVAN.Parameters.ParametersManagment.Parameter2String(data.GetStringExtra("ItemNumber"), "");
                    // New and edited transfers always start with state 0.
                    short state = 0;
                    IXRIVAN.DAL.ClsReceptionHavale havale = new IXRIVAN.DAL.ClsReceptionHavale(0, number, hesabId, price, date, description, DateTime.Now, state);
                    if (requestCode == 6)
                    {
                        _CLS.ItemsHavale.Add(havale);
                    }
                    else _CLS.ItemsHavale[_CLS.ItemsHavale.IndexOf((IXRIVAN.DAL.ClsReceptionHavale)_editItem)] = havale;
                    RefreshForm();
                    return;
                }
            }
            if (resultCode == Result.Ok)
            {
                // Besides date and price, cheque screens return ItemBankName, ItemHesabNO,
                // ItemNumber, ItemPoshtNomreh and ItemPersonal.
                if (requestCode == 4 || requestCode == 5)
                {
                    DateTime date = IXRIVAN.Parameters.ParametersManagment.Parameter2Date(data.GetStringExtra("ItemDateM"), DateTime.Now);
                    decimal price = IXRIVAN.Parameters.ParametersManagment.Parameter2Decimapl(data.GetStringExtra("ItemPrice"), 0m);
                    string bankName = IXRIVAN.Parameters.ParametersManagment.Parameter2String(data.GetStringExtra("ItemBankName"), "");
                    string hesabNo = IXRIVAN.Parameters.ParametersManagment.Parameter2String(data.GetStringExtra("ItemHesabNO"), "");
                    string number = IXRIVAN.Parameters.ParametersManagment.Parameter2String(data.GetStringExtra("ItemNumber"), "");
                    string poshtNomreh = IXRIVAN.Parameters.ParametersManagment.Parameter2String(data.GetStringExtra("ItemPoshtNomreh"), "");
                    // Defaults to "false" so bool.Parse has a value when the extra is missing;
                    // bool.Parse ignores case, so "True" gives true, and it throws on any other
                    // text.
                    string personal = IXRIVAN.Parameters.ParametersManagment.Parameter2String(data.GetStringExtra("ItemPersonal"), "false");
                    IXRIVAN.DAL.ClsReceptionCheck check = new IXRIVAN.DAL.ClsReceptionCheck(0, false, number, bankName, price, (short)1, bool.Parse(personal), date, hesabNo, poshtNomreh, "", DateTime.Now);
                    if (requestCode == 4)
                    {
                        _CLS.ItemsCheck.Add(check);
                    }
                    else _CLS.ItemsCheck[_CLS.ItemsCheck.IndexOf((IXRIVAN.DAL.ClsReceptionCheck)_editItem)] = check;
                    // Last block, so no return is needed.
                    RefreshForm();
                }
            }
        }

        private void RefreshForm()
        {
            try
            {
                // The item list is rebuilt first, so it updates even if a header step below
                // throws.
                List_Reception_Details();
                _reception_date_value.SetText(_CLS.DateSh, TextView.BufferType.Normal);
                // Hour and minute are not zero-padded: 9:05 shows as 9:5.
                _reception_time_value.SetText(_CLS.Date.Hour.ToString() + ":" + _CLS.Date.Minute.ToString(), TextView.BufferType.Normal);
                _reception_taraf_hesab_value.SetText(_CLS.CustomerInfo.FullName, TextView.BufferType.Normal);
                _reception_description_value.SetText(_CLS.Description, TextView.BufferType.Normal);
                Description = _CLS.Description;
                // A saved receipt hides the save and add buttons; nothing in this class shows them
                // again.
                if (_CLS.Id > 0)
                {
                    _btn_reception_save.Visibility = ViewStates.Invisible;
                    _btn_add_havale.Visibility = ViewStates.Invisible;
                    _btn_add_check.Visibility = ViewStates.Invisible;
                    _btn_add_naghd.Visibility = ViewStates.Invisible;
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        protected void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        /// <summary>
        /// Removes the item from the list that matches its runtime type and ignores any other
        /// object; the form is not redrawn here.
        /// </summary>
        public void RemoveReceptionItem(object item)
        {
            if (item is IXRIVAN.DAL.ClsReceptionNaghd) _CLS.ItemsNaghd.Remove((IXRIVAN.DAL.ClsReceptionNaghd)item);
            else if (item is IXRIVAN.DAL.ClsReceptionCheck) _CLS.ItemsCheck.Remove((IXRIVAN.DAL.ClsReceptionCheck)item);
            else if (item is IXRIVAN.DAL.ClsReceptionHavale) _CLS.ItemsHavale.Remove((IXRIVAN.DAL.ClsReceptionHavale)item);
        }

        /// <summary>
        /// Opens the item's screen with the odd request code (3 cash, 5 cheque, 7 transfer).
        /// </summary>
        public void EditReceptionItem(object item, int positionToEdit)
        {
            // Anything that is neither a cash nor a cheque item opens the transfer screen.
            Type screen = item is IXRIVAN.DAL.ClsReceptionNaghd ? typeof(Reception_Naghd_Activity) : item is IXRIVAN.DAL.ClsReceptionCheck ? typeof(Reception_Check_Activity) : typeof(Reception_Havale_Activity);
            Intent intent = new Intent(this, screen);
            // Only SelectMode is passed, not the item's current values, and the returned result
            // replaces the item as a whole.
            intent.PutExtra("SelectMode", "false");
            // Must be set before the screen returns, since OnActivityResult reads it for codes 3,
            // 5 and 7.
            _editItem = item;
            StartActivityForResult(intent, screen == typeof(Reception_Naghd_Activity) ? 3 : screen == typeof(Reception_Check_Activity) ? 5 : 7);
        }

        /// <summary>
        /// Reads and writes the description box itself, so BTNSave_Click gets what the user typed.
        /// </summary>
        public string Description
        {
            get
            {
                return _reception_description_value.Text;
            }
            set
            {
                _reception_description_value.SetText(value, TextView.BufferType.Normal);
            }
        }

        /// <summary>
        /// Cash screen with code 2; its result is appended to ItemsNaghd.
        /// </summary>
        private void BTNNaghd_Click(object sender, EventArgs ea)
        {
            Intent intent = new Intent(this, typeof(Reception_Naghd_Activity));
            intent.PutExtra("SelectMode", "false");
            StartActivityForResult(intent, 2);
        }

        /// <summary>
        /// Cheque screen with code 4; its result is appended to ItemsCheck.
        /// </summary>
        private void BTNCheck_Click(object sender, EventArgs ea)
        {
            Intent intent = new Intent(this, typeof(Reception_Check_Activity));
            intent.PutExtra("SelectMode", "false");
            StartActivityForResult(intent, 4);
        }

        /// <summary>
        /// Transfer screen with code 6; its result is appended to ItemsHavale.
        /// </summary>
        private void BTNHavale_Click(object sender, EventArgs ea)
        {
            Intent intent = new Intent(this, typeof(Reception_Havale_Activity));
            intent.PutExtra("SelectMode", "false");
            StartActivityForResult(intent, 6);
        }

        /// <summary>
        /// Fills in user, description and IsTemp before checking. Then it rejects, in this order, a
        /// total of 0 or less, a missing user and a missing customer, and each rejection shows a
        /// toast and leaves the screen open.
        /// </summary>
        private void BTNSave_Click(object sender, EventArgs ea)
        {
            // The id is cast to short; in an unchecked context 32768 wraps to -32768 and then
            // fails the user check below.
            _CLS.IdUser = (short)LoginInfo.GetUserAccId();
            _CLS.Description = Description;
            // A receipt saved here is final (ClsReception starts temporary), so the send below has it to send.
            _CLS.IsTemp = false;
            if (_CLS.Sum <= 0m)
            {
                Toast.MakeText(this, "سند دریافت با مبلغ صفر یا منفی قابل ثبت نمیباشد!", ToastLength.Long).Show();
                return;
            }
            if (_CLS.IdUser <= 0)
            {
                Toast.MakeText(this, "کاربر صادر کننده سند دریافت مشخص نشده است!", ToastLength.Long).Show();
                return;
            }
            if (_CLS.IdCustomer <= 0)
            {
                Toast.MakeText(this, "طرف حساب سند دریافت انتخاب نشده است!", ToastLength.Long).Show();
                return;
            }
            // Finish only schedules the close, so SendReception2Server still runs in this handler
            // after it.
            if (_CLS.Save())
            {
                SetResult(Result.Ok);
                Finish();
                IXRIVAN.DAL.Cache.SendReception2Server();
                return;
            }
            // A failed Save keeps the screen open with everything entered.
            Toast.MakeText(this, "خطا در ثبت فاکتور", ToastLength.Long).Show();
        }

        private void List_Reception_Details()
        {
            try
            {
                // A new adapter on each refresh, given all items, the read-only flag (true once Id
                // is above 0) and the RecyclerView itself.
                Aghlam_ListView.SetAdapter(new Reception_add_Adapter(this, _CLS.AllItems, _CLS.Id > 0, Aghlam_ListView));
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات اقلام سند دریافت : " + ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
