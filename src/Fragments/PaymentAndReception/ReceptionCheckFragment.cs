/*
 * Collects the details of a received cheque (amount, bank name, account number, serial, a
 * day/month/year date and a description) and raises Save with a ClsReceptionCheck instead of
 * storing it. OnCreate reads the edit flag and any serialized cheque from Arguments. OnCreateView
 * then binds the views, and Fill copies that cheque into them. Save_clicked validates the input,
 * builds or updates rec, raises Save and returns to add mode, while Escape and Edit switch between
 * add and edit mode. The date is entered as three Persian calendar parts, which the setter writes
 * with PersianCalendar and the getter turns into a DateTime through Calendar.Shamsi2Miladi.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using IXRIVAN.Classes.Misc;
using Firebase.Crash;

namespace IXRIVAN.Fragments.PaymentAndReception
{
    internal class ReceptionCheckFragment : Fragment, ICheck
    {
        private Button _btn_Check_save;

        private Button _btn_Check_escape;

        private EditText _reception_check_bank_name_val;

        private EditText _reception_check_day_val;

        private EditText _reception_check_month_val;

        private EditText _reception_check_year_val;
        
        private EditText _reception_check_serial_val;

        private EditText _reception_check_price_val;

        private TextView _reception_check_price_hoofi_lbl;

        private EditText _reception_check_hesab_no_val;

        bool isEditing;
        /// <summary>
        /// -1 means no list item is being edited. The value is passed unchanged in CheckEventArgs.
        /// </summary>
        int adapterPositionToEdit = -1;
        /// <summary>
        /// Read and written directly by the Description property, without the try/catch that wraps
        /// the other fields.
        /// </summary>
        PersianEditText description;
        ClsReceptionCheck rec;
        /// <summary>
        /// Raised once per valid save with the cheque, the edit flag and the row position.
        /// </summary>
        public event EventHandler<CheckEventArgs> Save;


        public ReceptionCheckFragment() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ReceptionCheckFragment, container, false);
            // The views must be bound before Fill, because every property Fill sets writes into
            // one of these views.
            FindObjectsAndHandleEvents(view);
            Fill();
            return view;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Both factories set Arguments, and this line reads it without a null check.
            isEditing = Arguments.GetBoolean("isEditing");
            if (isEditing)
            {
                // The JSON was written from a ClsReception by the edit factory and is read back as
                // ClsReceptionCheck. Json.NET fills only the members whose names match and leaves
                // the rest at their defaults.
                rec = JsonConvert.DeserializeObject<ClsReceptionCheck>(Arguments.GetString("receptionForEdit"));
            }
            adapterPositionToEdit = -1;
        }

        /// <summary>
        /// Add-mode factory. rec stays null, so Fill returns at once and the form starts empty.
        /// </summary>
        public static ReceptionCheckFragment NewInstance()
        {
            var fragment = new ReceptionCheckFragment {Arguments = new Bundle()};
            fragment.Arguments.PutBoolean("isEditing", false);
            return fragment;
        }

        public static ReceptionCheckFragment NewInstance(ClsReception rec)
        {
            var fragment = new ReceptionCheckFragment {Arguments = new Bundle()};
            fragment.Arguments.PutBoolean("isEditing", true);
            fragment.Arguments.PutString("receptionForEdit", JsonConvert.SerializeObject(rec));
            return fragment;
        }

        private void FindObjectsAndHandleEvents(View view)
        {
            try
            {
                _btn_Check_save = view.FindViewById<Button>(Resource.Id.btn_Check_save);
                _btn_Check_escape = view.FindViewById<Button>(Resource.Id.btn_Check_escape);
                _reception_check_bank_name_val = view.FindViewById<EditText>(Resource.Id.reception_check_bank_name_val);
                _reception_check_serial_val = view.FindViewById<EditText>(Resource.Id.reception_check_serial_val);
                _reception_check_price_val = view.FindViewById<EditText>(Resource.Id.reception_check_price_val);
                _reception_check_hesab_no_val = view.FindViewById<EditText>(Resource.Id.reception_check_hesab_no_val);
                _reception_check_price_hoofi_lbl = view.FindViewById<TextView>(Resource.Id.reception_check_price_hoofi_lbl);
                _reception_check_day_val = view.FindViewById<EditText>(Resource.Id.reception_check_day_val);
                _reception_check_month_val = view.FindViewById<EditText>(Resource.Id.reception_check_month_val);
                _reception_check_year_val = view.FindViewById<EditText>(Resource.Id.reception_check_year_val);
                description = view.FindViewById<PersianEditText>(Resource.Id.reception_check_description_val);

                // Each change to the amount reformats the label below it with the culture's group
                // separators.
                _reception_check_price_val.TextChanged +=
                    (sender, e) =>
                        {
                            RefreshSum();
                        };
                _btn_Check_save.Click += Save_clicked;
                // These two handlers run in the order they were added: first the fields are
                // emptied, then Escape clears the edit state and relabels the button.
                _btn_Check_escape.Click += (sender, e) => ClearForm();
                _btn_Check_escape.Click += (sender, e) => Escape();
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        /// <summary>
        /// In add mode rec is null and nothing is written. Otherwise every field is taken from rec,
        /// with a price of zero or less shown as a blank field.
        /// </summary>
        private void Fill()
        {
            if(rec == null)return;
            Price = rec.Price;
            BankName = rec.BankName;
            HesabNO = rec.HesabNum;
            Number = rec.Number;
            DateM = rec.Date;
            Description = rec.Description;
        }
        public decimal Price
        {
            get
            {
                try
                {
                    var price = decimal.Zero;
                    // Commas are removed before parsing, so 2,500,000 reads as 2500000. Unparsable
                    // text gives zero, which validation rejects.
                    decimal.TryParse(_reception_check_price_val.Text.Replace(",", ""), out price);
                    return price;
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                    return decimal.Zero;
                }
            }
            set
            {
                try
                {
                    // A value of zero or less shows an empty field instead of 0. RefreshSum then
                    // updates the label.
                    if (value <= 0)
                        _reception_check_price_val.SetText("", TextView.BufferType.Normal);
                    else _reception_check_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
                    RefreshSum();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                }
            }
        }

        string Description
        {
            get {return description.Text;}
            set { description.Text = value; }
        }

        public DateTime DateM
        {
            // Parses the three fields, treating unparsable text as 0. At the first part that is
            // out of range it shows a message, focuses that field and returns DateTime.MinValue,
            // whose year 1 then fails the year check in CheckValidation.
            get
            {
                try
                {
                    var year = 0;
                    var month = 0;
                    var day = 0;
                    int.TryParse(_reception_check_day_val.Text.Trim(), out day);
                    int.TryParse(_reception_check_month_val.Text.Trim(), out month);
                    int.TryParse(_reception_check_year_val.Text.Trim(), out year);
                    // The day is only checked against 1..31, whatever the month.
                    if (day > 31 || day <= 0)
                    {
                        Toast.MakeText(Activity, "روز وارد شده معتبر نمیباشد", ToastLength.Short).Show();
                        _reception_check_day_val.RequestFocus();
                        return DateTime.MinValue;
                    }
                    if (day > 31 || day <= 0)
                    {
                        Toast.MakeText(Activity, "روز وارد شده معتبر نمیباشد", ToastLength.Short).Show();
                        _reception_check_day_val.RequestFocus();
                        return DateTime.MinValue;
                    }
                    if (month > 12 || month <= 0)
                    {
                        Toast.MakeText(Activity, "ماه وارد شده معتبر نمیباشد", ToastLength.Short).Show();
                        _reception_check_month_val.RequestFocus();
                        return DateTime.MinValue;
                    }
                    // A year below 100 is read as 13xx. For example, 99 becomes 1399 and passes,
                    // while 5 becomes 1305 and an empty field becomes 1300, and both of those fail
                    // the 1351 to 1500 range below.
                    if (year < 100) year = 1300 + year;
                    if (year > 1500 || year <= 1350)
                    {
                        Toast.MakeText(Activity, "سال وارد شده معتبر نمیباشد", ToastLength.Short).Show();
                        _reception_check_year_val.RequestFocus();
                        return DateTime.MinValue;
                    }
                    // A null result from the conversion also gives MinValue.
                    var date = IXRIVAN.Classes.Calendar.Shamsi2Miladi(year, month, day);
                    if (date != null)
                        return (DateTime) date;
                    return DateTime.MinValue;
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                    return DateTime.Now;
                }
            }
            set
            {
                // Splits rec.Date into Persian day, month and year, not the assigned value. This
                // needs rec to be non-null, which Fill guarantees before it assigns.
                var persian = new System.Globalization.PersianCalendar();
                _reception_check_day_val.Text = persian.GetDayOfMonth(rec.Date).ToString();
                _reception_check_month_val.Text = persian.GetMonth(rec.Date).ToString();
                _reception_check_year_val.Text = persian.GetYear(rec.Date).ToString();
            }
        }

        public string BankName
        {
            get
            {
                try
                {
                    return _reception_check_bank_name_val.Text.FixString().Trim();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                    return "";
                }
            }
            set
            {
                try
                {
                    _reception_check_bank_name_val.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                }
            }
        }

        /// <summary>
        /// Returns a constant empty string, and its setter does nothing, so every saved cheque gets
        /// an empty PoshtNomreh.
        /// </summary>
        public string PoshtNomreh
        {
            get {return "";}
            set
            {

            }
        }

        /// <summary>
        /// Always false, so every saved cheque has Personal set to false.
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
                    // The result of FixString is trimmed. An exception is logged and gives an
                    // empty string.
                    return _reception_check_hesab_no_val.Text.FixString().Trim();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                    return "";
                }
            }
            set
            {
                try
                {
                    _reception_check_hesab_no_val.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                }
            }
        }


        public string Number
        {
            get
            {
                try
                {
                    // Because this getter already trims, CheckValidation's empty test catches a
                    // serial made only of spaces.
                    return _reception_check_serial_val.Text.FixString().Trim();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                    return "";
                }
            }
            set
            {
                try
                {
                    _reception_check_serial_val.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                }
            }
        }

        /// <summary>
        /// Reads Price from the field, so unparsable text shows as 0.
        /// </summary>
        void RefreshSum()
        {
            try
            {
                _reception_check_price_hoofi_lbl.Text = Price.ToString("N0") + " ریال";
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        /// <summary>
        /// Resets only the edit state and the button label. The field clearing comes from the
        /// separate handler that runs before it.
        /// </summary>
        private void Escape()
        {
            isEditing = false;
            adapterPositionToEdit = -1;
            _btn_Check_save.Text = "اضافه کردن";
        }

        /// <summary>
        /// Raises Save before resetting, so listeners receive the edit flag and position that
        /// applied to this entry.
        /// </summary>
        private void Save_clicked(object sender, EventArgs e)
        {
            if (CheckValidation())
            {
                SaveReception();
                ClearForm();
                isEditing = false;
                adapterPositionToEdit = -1;
                _btn_Check_save.Post(() => _btn_Check_save.Text = "اضافه کردن");
            }
        }

        /// <summary>
        /// Status is set to 1 and Aval2Re to false on both new and edited cheques, so an edit
        /// overwrites whatever those members held before. In add mode a new object replaces rec
        /// each time.
        /// </summary>
        private void SaveReception()
        {
            if (!isEditing)
            {
                rec = new ClsReceptionCheck
                {
                    Date = DateM,
                    HesabNum = HesabNO,
                    BankName = BankName,
                    Personal = Personal,
                    PoshtNomreh = PoshtNomreh,
                    Price = Price,
                    Number = Number,
                    Description = Description,
                    Status = 1,
                    Aval2Re = false,
                    Modified = DateTime.Now
                };
            }
            else
            {
                rec.Modified = DateTime.Now;
                rec.Date = DateM;
                rec.HesabNum = HesabNO;
                rec.BankName = BankName;
                rec.Personal = Personal;
                rec.PoshtNomreh = PoshtNomreh;
                rec.Price = Price;
                rec.Number = Number;
                rec.Description = Description;
                rec.Status = 1;
                rec.Aval2Re = false;
            }
            OnSave(new CheckEventArgs(rec,isEditing,adapterPositionToEdit));
        }

        private void OnSave(CheckEventArgs checkEventArgs)
        {
            Save?.Invoke(this, checkEventArgs);
        }

        /// <summary>
        /// Leaves the description field as it was. Emptying the price also fires TextChanged, which
        /// writes the label again from a zero Price.
        /// </summary>
        private void ClearForm()
        {
            _reception_check_price_hoofi_lbl.Text = "0 ریال";
            _reception_check_price_val.Text = "";
            _reception_check_hesab_no_val.Text = "";
            _reception_check_serial_val.Text = "";
            _reception_check_day_val.Text = "";
            _reception_check_month_val.Text = "";
            _reception_check_year_val.Text = "";
            _reception_check_bank_name_val.Text = "";
        }

        /// <summary>
        /// Checks the amount, then the serial, then the date, and stops at the first failure. The
        /// bank name and account number may be empty.
        /// </summary>
        private bool CheckValidation()
        {
            try
            {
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
                // DateM is parsed twice here and once more in SaveReception, re-reading the fields
                // each time. An invalid part shows the getter's own message first, then returns
                // MinValue, which fails the lower bound and shows this message too.
                if (DateM.Year > 2050 || DateM.Year < 1900)
                {
                    Toast.MakeText(Activity, "تاریخ وارد شده صحیح نمیباشد", ToastLength.Short).Show();
                    _reception_check_day_val.RequestFocus();
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
                return false;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException back to the caller for any item that is not a
        /// ClsReceptionCheck. Fill runs before the position is stored, and the button label change
        /// is posted to its message queue.
        /// </summary>
        public void Edit(object item,int adapterPosition)
        {
            rec = (ClsReceptionCheck) item;
            isEditing = true;
            Fill();
            adapterPositionToEdit = adapterPosition;
            _btn_Check_save.Post(() => _btn_Check_save.Text = "ویرایش");
        }

        /// <summary>
        /// Removes the Save subscribers and the held cheque when the fragment ends.
        /// </summary>
        public override void OnDestroy()
        {
            Save = null;
            rec = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Only the save handler is detached here, and the view fields stay set.
        /// </summary>
        public override void OnDestroyView()
        {
            _btn_Check_save.Click -= Save_clicked;
            base.OnDestroyView();
        }
    }
}
