/*
 * Collects one received cheque (bank name, account number, serial, amount and a Persian-calendar
 * due date) in an Android form and passes it to whoever subscribes to Save. The fragment is
 * created through NewInstance; OnCreate reads the arguments to decide between add and edit mode,
 * and OnCreateView then binds the widgets and fills them from the record when there is one. The
 * typed properties read and write the widgets directly, so the record is built only in
 * Save_clicked, after CheckValidation accepts the input. After each save the form is cleared and
 * put back in add mode, so one instance can take several cheques in a row.
 */
using System;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using IXRIVAN.Classes;
using Newtonsoft.Json;
using IXRIVAN.DAL;
using IXRIVAN.Classes.Misc;
using Square.Picasso;
using Android.Graphics;
using Android.Util;

namespace IXRIVAN.Fragments
{
    class ReceptionCheckFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// The save button's caption shows the mode: Edit and Save_clicked set it to the edit or
        /// add label.
        /// </summary>
        Button _btn_Check_save;
        Button _btn_Check_escape;

        EditText _reception_check_bank_name_val;
        EditText _reception_check_day_val;
        EditText _reception_check_month_val;
        EditText _reception_check_year_val;
        EditText _reception_check_serial_val;
        EditText _reception_check_price_val;
        /// <summary>
        /// Shows the amount typed into the price box, grouped by thousands, and is refreshed on
        /// every text change.
        /// </summary>
        TextView _reception_check_price_hoofi_lbl;
        EditText _reception_check_hesab_no_val;

        /// <summary>
        /// Decides whether Save_clicked builds a new record or updates rec in place. It is set in
        /// OnCreate or Edit, and reset after each save or escape.
        /// </summary>
        bool isEditing = false;
        /// <summary>
        /// The row position given to Edit, passed unchanged in CheckEventArgs. It is -1 when no row
        /// is being edited.
        /// </summary>
        int adapterPositionToEdit = -1;
        /// <summary>
        /// The record being edited. Save_clicked replaces it with a new object when a new cheque is
        /// saved.
        /// </summary>
        CLSReceptionCheck rec = null;

        /// <summary>
        /// Fired once per accepted save. OnDestroy removes every handler.
        /// </summary>
        public event SaveEventHandler Save;
        public delegate void SaveEventHandler(object sender, CheckEventArgs e);

        public ReceptionCheckFragment()
        {

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Views are bound and filled here rather than in OnCreate, because the widgets exist
            // only after inflation. By this point OnCreate has already set rec in edit mode.
            var view = inflater.Inflate(Resource.Layout.ReceptionCheckFragment, container, false);
            FindObjectsAndHandleEvents(view);
            Fill();
            return view;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Arguments must have been set, which both NewInstance overloads do. Creating the
            // fragment through the bare constructor leaves Arguments null here.
            isEditing = Arguments.GetBoolean("isEditing");

            if (isEditing)
            {
                // In edit mode the record comes back from JSON as a separate object, so changes
                // made in this fragment reach the caller only through the Save event.
                rec = JsonConvert.DeserializeObject<CLSReceptionCheck>(Arguments.GetString("receptionForEdit"));
            }

            adapterPositionToEdit = -1;
        }
        public static ReceptionCheckFragment NewInstance()
        {
            var fragment = new ReceptionCheckFragment();
            var arguments = new Bundle();
            arguments.PutBoolean("isEditing", false);
            fragment.Arguments = arguments;
            return fragment;
        }
        public static ReceptionCheckFragment NewInstance(CLSReception rec)
        {
            var fragment = new ReceptionCheckFragment();
            var arguments = new Bundle();
            arguments.PutBoolean("isEditing", true);
            // The record is stored as JSON under receptionForEdit and deserialized again in
            // OnCreate.
            arguments.PutString("receptionForEdit", JsonConvert.SerializeObject(rec));
            fragment.Arguments = arguments;
            return fragment;
        }

        void FindObjectsAndHandleEvents(View view)
        {
            try
            {
                _btn_Check_save = view.FindViewById<Button>(Resource.Id.reception_check_save_btn);
                _btn_Check_escape = view.FindViewById<Button>(Resource.Id.reception_check_escape_btn);

                _reception_check_bank_name_val = view.FindViewById<EditText>(Resource.Id.reception_check_bank_name_edt);
                _reception_check_serial_val = view.FindViewById<EditText>(Resource.Id.reception_check_serial_val);
                _reception_check_price_val = view.FindViewById<EditText>(Resource.Id.reception_check_price_val);
                _reception_check_hesab_no_val = view.FindViewById<EditText>(Resource.Id.reception_check_hesab_no_val);
                _reception_check_price_hoofi_lbl = view.FindViewById<TextView>(Resource.Id.reception_check_price_hoofi_lbl);
                _reception_check_day_val = view.FindViewById<EditText>(Resource.Id.reception_check_day_val);
                _reception_check_month_val = view.FindViewById<EditText>(Resource.Id.reception_check_month_val);
                _reception_check_year_val = view.FindViewById<EditText>(Resource.Id.reception_check_year_val);

                // Any edit to the amount, including the ones made by the Price setter and
                // ClearForm, rewrites the formatted label.
                _reception_check_price_val.TextChanged += (sender, e) => RefreshSum();

                _btn_Check_save.Click += Save_clicked;
                // Escape wipes the form and returns it to add mode.
                _btn_Check_escape.Click += delegate { ClearForm(); isEditing = false; adapterPositionToEdit = -1; _btn_Check_save.Text = "اضافه کردن"; };
                _btn_Check_escape.Click += delegate { Escape(); };
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        void Fill()
        {
            // In add mode rec is null and the form stays empty.
            if (rec == null)
            {
                return;
            }
            Price = rec.Price;
            BankName = rec.BankName;
            HesabNO = rec.HesabNum;
            Number = rec.Number;
            // Goes last, and the DateM setter fills the day, month and year boxes from rec.Date.
            DateM = rec.Date;
        }

        public decimal Price
        {
            get
            {
                try
                {
                    decimal result = 0;
                    // Commas are removed before parsing, so "1,250,000" becomes 1250000. Text that
                    // fails to parse, including an empty box, leaves result at 0, which
                    // CheckValidation rejects.
                    string temp = _reception_check_price_val.Text.Replace(",", "");
                    decimal.TryParse(temp, out result);

                    return result;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }
            }
            set
            {
                try
                {
                    // Zero or a negative amount leaves the box empty instead of showing "0".
                    if (value <= 0)
                    {
                        _reception_check_price_val.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        _reception_check_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
                    }
                    RefreshSum();
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }
        public DateTime DateM
        {
            get
            {
                try
                {
                    // The date is rebuilt from the three boxes on every read and is never cached.
                    // Each invalid read shows a toast and moves focus to the faulty box.
                    int year=0, month=0, day=0;
                            
                    int.TryParse(_reception_check_day_val.Text.Trim(), out day) ;

                    int.TryParse(_reception_check_month_val.Text.Trim(), out month);
                    int.TryParse(_reception_check_year_val.Text.Trim(), out year);

                    #region Test Year Month Day
                    //روز بیشتر از 31 نباشد
                    if (day > 31 || day <= 0)
                    {
                        Toast.MakeText(Activity, "روز وارد شده معتبر نمیباشد", ToastLength.Short).Show();
                        _reception_check_day_val.RequestFocus();
                        return DateTime.MinValue;
                    }
                    //روز بیشتر از 31 نباشد
                    if (day > 31 || day <= 0)
                    {
                        Toast.MakeText(Activity, "روز وارد شده معتبر نمیباشد", ToastLength.Short).Show();
                        _reception_check_day_val.RequestFocus();
                        return DateTime.MinValue;
                    }

                    //ماه بزرگتر از 12 نباشد
                    if (month > 12 || month <= 0)
                    {
                        Toast.MakeText(Activity, "ماه وارد شده معتبر نمیباشد", ToastLength.Short).Show();
                        _reception_check_month_val.RequestFocus();
                        return DateTime.MinValue;
                    }

                    //سال بایستی بزرگتر از 1350 و کوچکتر از 1500 باشد
                    if (year < 100)
                    {
                        year = 1300 + year;
                    }
                    // Only years 1351 to 1500 are accepted, so "50", which becomes 1350, fails.
                    if (year > 1500 || year <= 1350)
                    {
                        Toast.MakeText(Activity, "سال وارد شده معتبر نمیباشد", ToastLength.Short).Show();
                        _reception_check_year_val.RequestFocus();
                        return DateTime.MinValue;
                    }
                    #endregion


                    // The Persian date is converted to a Gregorian DateTime. A null result, like
                    // every rejected input above, gives DateTime.MinValue, whose year of 1 fails
                    // the range check in CheckValidation.
                    DateTime? v = Calendar.Shamsi2Miladi(year, month, day);

                    if (v.HasValue)
                        return v.Value;

                    return DateTime.MinValue;

                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    // When an exception is thrown, it is logged and the current time is returned
                    // instead of MinValue.
                    return DateTime.Now;
                }
            }
            set
            {
                // Reads rec.Date, not the assigned value, and splits it into Persian day, month
                // and year with the framework's PersianCalendar. For example, 21 March 2019 shows
                // as 1/1/1398.
                System.Globalization.PersianCalendar pCalender = new System.Globalization.PersianCalendar();
                _reception_check_day_val.Text = (pCalender.GetDayOfMonth(rec.Date).ToString());
                _reception_check_month_val.Text = (pCalender.GetMonth(rec.Date).ToString());
                _reception_check_year_val.Text = (pCalender.GetYear(rec.Date).ToString());
            }
        }
        public string BankName
        {
            get
            {
                try
                {
                    // FixString comes from IXRIVAN.Classes.Misc and is applied before trimming.
                    // Any failure is logged and treated as an empty name.
                    return _reception_check_bank_name_val.Text.FixString().Trim();
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
            set
            {
                try
                {
                    _reception_check_bank_name_val.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }
        /// <summary>
        /// Always empty, and assignments are ignored. Save_clicked copies this value into the
        /// record.
        /// </summary>
        public string PoshtNomreh
        {
            get
            {
                return "";
            }
            set
            {

            }
        }
        /// <summary>
        /// Always false, and assignments are ignored. Save_clicked copies this value into the
        /// record.
        /// </summary>
        public bool Personal
        {
            get
            {
                return false;
            }
            set
            {

            }
        }
        public string HesabNO
        {
            get
            {
                try
                {
                    return _reception_check_hesab_no_val.Text.FixString().Trim();
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
            set
            {
                try
                {
                    _reception_check_hesab_no_val.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }
        public string Number
        {
            get
            {
                try
                {
                    return _reception_check_serial_val.Text.FixString().Trim();
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
            set
            {
                try
                {
                    _reception_check_serial_val.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }

        void RefreshSum()
        {
            try
            {
                // "N0" groups thousands using the current culture and drops decimals, so 1250000
                // shows as "1,250,000 ریال".
                _reception_check_price_hoofi_lbl.Text = Price.ToString("N0") + " ریال";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        void Escape()
        {

        }
        void Save_clicked(object sender, EventArgs e)
        {
            // Checks the amount first, then the serial, then the date, and stops at the first
            // failure with a toast.
            if (CheckValidation())
            {
                if (!isEditing)//new rec
                {
                    // Status 1, Aval2re false and an empty Description are fixed for every cheque
                    // saved from this form.
                    rec = new CLSReceptionCheck()
                    {
                        Date = DateM,
                        HesabNum = HesabNO,
                        BankName = BankName,
                        Personal = Personal,
                        PoshtNomreh = PoshtNomreh,
                        Price = Price,
                        Number = Number,
                        Description = "",
                        Status = 1,
                        Aval2re = false,
                        Modified = DateTime.Now
                    };
                }
                else
                {
                    rec.Modified = DateTime.Now;
                    // DateM is read again here and parsed a second time. It has already passed
                    // validation, so it returns the same date.
                    rec.Date = DateM;
                    rec.HesabNum = HesabNO;
                    rec.BankName = BankName;
                    rec.Personal = Personal;
                    rec.PoshtNomreh = PoshtNomreh;
                    rec.Price = Price;
                    rec.Number = Number;
                    rec.Description = "";
                    rec.Status = 1;
                    rec.Aval2re = false;
                }

                // Listeners receive the record, whether it was an edit, and the row position. They
                // run before the form is cleared, so they get the values just entered.
                OnSave(new CheckEventArgs(rec, isEditing, adapterPositionToEdit));
                ClearForm();

                isEditing = false;
                adapterPositionToEdit = -1;
                // The caption change is posted to the button's message queue, so it runs after the
                // current click handling finishes.
                _btn_Check_save.Post(delegate
                {
                    _btn_Check_save.Text = "اضافه کردن";
                });
            }
        }
        void OnSave(CheckEventArgs checkEventArgs)
        {
            Save?.Invoke(this, checkEventArgs);
        }
        void ClearForm()
        {
            // The label is set directly, although clearing the price box also triggers RefreshSum
            // and writes the same text.
            _reception_check_price_hoofi_lbl.Text = "0 ریال";
            _reception_check_price_val.Text = "";
            _reception_check_hesab_no_val.Text = "";
            _reception_check_serial_val.Text = "";
            _reception_check_day_val.Text = "";
            _reception_check_month_val.Text = "";
            _reception_check_year_val.Text = "";
            _reception_check_bank_name_val.Text = "";
        }
        bool CheckValidation()
        {
            try
            {
                // Price is 0 for empty or unparsable text, so this also catches non-numeric input.
                if (Price <= 0)
                {
                    Toast.MakeText(Activity, "مبلغ مشخص نشده", ToastLength.Short).Show();
                    _reception_check_price_val.RequestFocus();
                    return false;
                }
                if (Number.Trim() == "")
                {
                    Toast.MakeText(Activity, "سریال چک را وارد کنید", ToastLength.Short).Show();
                    _reception_check_serial_val.RequestFocus();
                    return false;
                }

                // The date is accepted only if its Gregorian year is between 1900 and 2050. DateM
                // returns MinValue, year 1, for any invalid input, so that input fails here.
                if (DateM.Year > 2050 || DateM.Year < 1900)
                {
                    Toast.MakeText(Activity, "تاریخ وارد شده صحیح نمیباشد", ToastLength.Short).Show();
                    _reception_check_day_val.RequestFocus();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }
        }
        /// <summary>
        /// Switches an already-shown form to edit mode for an item from the list. It must run after
        /// OnCreateView, because Fill and the button post use the bound widgets.
        /// </summary>
        public void Edit(CLSReceptionCheck item, int adapterPosition)
        {
            rec = item;
            isEditing = true;
            Fill();
            adapterPositionToEdit = adapterPosition;
            // The edit caption is posted, so it appears after any caption change already waiting
            // in the queue.
            _btn_Check_save.Post(delegate
            {
                _btn_Check_save.Text = "ویرایش";
            });
        }

        public override void OnDestroy()
        {

            // Dropping the handlers keeps this fragment from holding its subscribers after it is
            // destroyed.
            Save = null;
            rec = null;
            base.OnDestroy();
        }
    }
}
