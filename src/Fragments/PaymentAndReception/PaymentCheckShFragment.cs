/*
 * Presents a form for one cheque entry: a due date typed as Persian calendar day, month and year,
 * an amount, a serial, a description and a bank account chosen in a spinner. OnCreate reads the
 * edit flag and any payment from the arguments and loads the bank accounts. OnCreateView then
 * binds the widgets, fills the spinner and, when a payment exists, the fields. Saving validates
 * the form, builds a new ClsPaymentCheckSh or updates the one being edited, raises Save with it,
 * and puts the form back into add mode. Edit switches a live form to editing an item the host
 * passes in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using Firebase.Crash;
using Fragment = Android.Support.V4.App.Fragment;

namespace IXRIVAN.Fragments.PaymentAndReception
{
    internal class PaymentCheckShFragment : Fragment, ICheck
    {
        private PersianButton save;
        private PersianButton escape;
        private PersianEditText day, month, year, price, description, serial;
        private Spinner bank;

        private ClsPaymentCheckSh pay;
        /// <summary>
        /// Edit mode comes on from the arguments of NewInstance(pay) or from Edit; Save_Click turns
        /// it off after each successful save.
        /// </summary>
        private bool isEditing = false;
        /// <summary>
        /// Only Edit sets this, so an edit started through NewInstance(pay) reports -1 in
        /// CheckEventArgs; it goes back to -1 after each save.
        /// </summary>
        private int adapterPositionToEdit = -1;

        /// <summary>
        /// Loaded in OnCreate and read by Populate; Edit sets it to null, and Populate then loads
        /// it again.
        /// </summary>
        private List<ClsHesabTree> bankHesabs = null;
        private List<int> banksHesabIdList = new List<int>();
        private List<string> banksNameList = new List<string>();

        /// <summary>
        /// Raised once per valid save with the payment, the edit flag and the list position;
        /// OnDestroy drops all handlers.
        /// </summary>
        public event EventHandler<CheckEventArgs> Save;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                isEditing = Arguments.GetBoolean("isEditing");
                if (isEditing)
                    pay = JsonConvert.DeserializeObject<ClsPaymentCheckSh>(Arguments.GetString("paymentForEdit"));
            }
            bankHesabs = ClsHesabTree.GetAll(HesabTypes.Bank);
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            View view = inflater.Inflate(Resource.Layout.fragment_payment_check_sh, container, false);
            Initialize(view);
            Populate();
            return view;
        }

        /// <summary>
        /// Add mode: the arguments hold isEditing false and no payment, so Fill leaves the form as
        /// laid out.
        /// </summary>
        public static PaymentCheckShFragment NewInstance()
        {
            var fragment = new PaymentCheckShFragment();
            Bundle args = new Bundle();
            args.PutBoolean("isEditing", false);
            fragment.Arguments = args;
            return fragment;
        }

        public static PaymentCheckShFragment NewInstance(ClsPaymentCheckSh pay)
        {
            var fragment = new PaymentCheckShFragment();
            Bundle args = new Bundle();
            args.PutBoolean("isEditing", true);
            // The payment is stored as a JSON string, which OnCreate turns back into an object.
            args.PutString("paymentForEdit", JsonConvert.SerializeObject(pay));
            fragment.Arguments = args;
            return fragment;
        }

        private void Initialize(View view)
        {
            save = view.FindViewById<PersianButton>(Resource.Id.fragment_payment_check_save);
            escape = view.FindViewById<PersianButton>(Resource.Id.fragment_payment_check_reset);
            day = view.FindViewById<PersianEditText>(Resource.Id.fragment_payment_check_date_day);
            month = view.FindViewById<PersianEditText>(Resource.Id.fragment_payment_check_date_month);
            year = view.FindViewById<PersianEditText>(Resource.Id.fragment_payment_check_date_year);

            description = view.FindViewById<PersianEditText>(Resource.Id.fragment_desc);
            serial = view.FindViewById<PersianEditText>(Resource.Id.fragment_payment_check_serial);
            price = view.FindViewById<PersianEditText>(Resource.Id.fragment_payment_check_price);

            bank = view.FindViewById<Spinner>(Resource.Id.fragment_payment_check_spinner_hesab);
        }

        private void Populate()
        {
            // The two lists are parallel: spinner position i shows banksNameList[i] and stands for
            // the account id banksHesabIdList[i]. Edit clears bankHesabs, so a view built again
            // without OnCreate reloads it.
            if (bankHesabs == null)
                bankHesabs = ClsHesabTree.GetAll(HesabTypes.Bank);
            foreach (var item in bankHesabs)
            {
                banksHesabIdList.Add(item.HesabId);
                banksNameList.Add(item.Name);
            }

            // Spinner rows show the names in the same order as banksHesabIdList, which the Bank
            // property relies on to map a position to an id.
            ArrayAdapter aa = new ArrayAdapter(Activity, Resource.Layout.spinner_hesabs_action_layout, banksNameList.ToArray());
            aa.SetDropDownViewResource(Resource.Layout.spinner_hesabs_custom_layout);
            bank.Adapter = aa;

            // Fill runs after the lists and adapter exist, because the Bank setter looks the id up
            // in banksHesabIdList and selects that spinner position.
            Fill();

            // Handlers are attached to this view's widgets; OnDestroyView removes them.
            save.Click += Save_Click;
            escape.Click += Escape_Click;

        }

        private void Fill()
        {
            if (pay == null)
                return;
            Price = pay.Price;
            Bank = pay.IDbank;
            Serial = pay.Number;
            DateSarresid = pay.DateSaresid;
            Description = pay.Description;
        }

        /// <summary>
        /// Reads and writes the due date through three text fields in the Persian calendar; for
        /// example 1400/1/15 converts to 4 April 2021 at midnight, and the setter splits that back
        /// into 15, 1 and 1400.
        /// </summary>
        private DateTime DateSarresid
        {
            get
            {
                var pc = new PersianCalendar();
                var ci = CultureInfo.CreateSpecificCulture("fa-IR");
                string scDay = day.Text;
                string scMonth = month.Text;
                string scYear = year.Text;
                // Empty or non-numeric text makes int.Parse throw FormatException, which this
                // getter does not catch; CheckValidation's outer catch handles it.
                int intDay = int.Parse(scDay, NumberStyles.Number, ci);
                int intMonth = int.Parse(scMonth, NumberStyles.Number, ci);
                int intYear = int.Parse(scYear, NumberStyles.Number, ci);
                try
                {
                    return pc.ToDateTime(intYear
                        , intMonth
                        , intDay, 0, 0, 0, 0);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // A day, month or year outside the Persian calendar's range, such as month 13,
                    // clears all three fields before the exception passes on to the caller.
                    day.Text = month.Text = year.Text = "";
                    throw;
                }
            }
            set
            {
                var pc = new PersianCalendar();
                var readValue = value;
                day.Text = pc.GetDayOfMonth(readValue).ToString();
                month.Text = pc.GetMonth(readValue).ToString();
                year.Text = pc.GetYear(readValue).ToString();
            }
        }

        private string Description
        {
            get { return description.Text; }
            set { description.Text = value; }
        }

        private decimal Price
        {
            get
            {
                decimal result;

                // Text that does not parse leaves result at 0, which CheckValidation rejects as no
                // amount.
                decimal.TryParse(price.Text, NumberStyles.Number, CultureInfo.CreateSpecificCulture("fa-IR"),
                    out result);

                return result;
            }
            set
            {
                // The N format adds group separators and two decimals in the fa-IR culture; the
                // getter's NumberStyles.Number accepts that form, so a value written here reads
                // back.
                price.Text = value.ToString("N", CultureInfo.CreateSpecificCulture("fa-IR"));
            }
        }

        private string Serial
        {
            get { return serial.Text; }
            set { serial.Text = value; }
        }

        private int Bank
        {
            get
            {
                // The selected spinner position indexes the id list, giving the account id rather
                // than its name.
                return banksHesabIdList[bank.SelectedItemPosition];
            }

            set
            {
                // An id not in the list selects the first entry instead.
                if (banksHesabIdList.Contains(value))
                    bank.SetSelection(banksHesabIdList.IndexOf(value));
                else
                    bank.SetSelection(0);
            }
        }

        private void Escape_Click(object sender, EventArgs e)
        {
            ClearForm();
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // An invalid form shows its message and saves nothing; the fields and edit state stay
            // as they are.
            if (CheckValidation())
            {
                if (!isEditing)
                {
                    // Add mode builds a new object; edit mode below updates in place the object
                    // Fill read from.
                    pay = new ClsPaymentCheckSh
                    {
                        DateSaresid = DateSarresid,
                        Price = Price,
                        Number = Serial,
                        Description = Description,
                        IDbank = Bank,
                    };
                }
                else
                {
                    pay.DateSaresid = DateSarresid;
                    pay.Price = Price;
                    pay.Number = Serial;
                    pay.Description = Description;
                    pay.IDbank = Bank;
                }
                // The event goes out before the reset, so CheckEventArgs carries the edit flag and
                // position that are still set.
                OnSave(new CheckEventArgs(pay, isEditing, adapterPositionToEdit));
                ClearForm();
                isEditing = false;
                adapterPositionToEdit = -1;
                // Post queues the change on the button, putting its label back to the add text.
                save.Post(() => save.Text = "اضافه کردن");
            }
        }

        private void OnSave(CheckEventArgs checkEventArgs)
        {
            Save?.Invoke(this, checkEventArgs);
        }

        private void ClearForm()
        {
            // Amount 0, empty serial and description, today's date and the first bank account if
            // any exists; pay and the edit flag are not touched here.
            Price = 0;
            Serial = "";
            DateSarresid = DateTime.Now;
            Description = "";
            if (banksHesabIdList.Count > 0)
                Bank = banksHesabIdList[0];
        }

        /// <summary>
        /// Checks amount, serial and date in that order and stops at the first failure with a
        /// toast; the amount and serial checks also move focus to their field.
        /// </summary>
        private bool CheckValidation()
        {
            try
            {
                if (Price <= 0)
                {
                    Toast.MakeText(Activity, "مبلغ مشخص نشده", ToastLength.Long).Show();
                    price.RequestFocus();
                    return false;
                }

                // A serial of only spaces counts as empty.
                if (Serial.Trim() == "")
                {
                    Toast.MakeText(Activity, "سریال چک را وارد کنید", ToastLength.Long).Show();
                    serial.RequestFocus();
                    return false;
                }

                try
                {
                    var date = DateSarresid; // Can throw error if user enter no correct datetime
                    // The range applies to the Gregorian year of the converted date; Persian year
                    // 1200, for example, gives about 1821 and is refused.
                    if (date.Year > 2050 || date.Year < 1900)
                    {
                        Toast.MakeText(Activity, "تاریخ وارد شده صحیح نمیباشد", ToastLength.Long).Show();
                        return false;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Reached when PersianCalendar refuses the numbers; the getter has already
                    // cleared the date fields.
                    Toast.MakeText(Activity, "تاریخ وارد شده صحیح نمیباشد", ToastLength.Long).Show();
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Any other exception, such as FormatException from an empty date field, is logged
                // and reported without a toast, and the form counts as invalid.
                Loger.StartLog(e, "");
                FirebaseCrash.Report(e);
                return false;
            }
        }

        /// <summary>
        /// item must be a ClsPaymentCheckSh or the cast throws; adapterPosition is handed back in
        /// CheckEventArgs on the next save.
        /// </summary>
        public void Edit(object item, int adapterPosition)
        {
            pay = (ClsPaymentCheckSh)item;
            isEditing = true;
            Fill();
            adapterPositionToEdit = adapterPosition;
            save.Post(() => save.Text = "ویرایش");
            // The bank list is cleared after Edit; Populate reloads it if the view is built again.
            bankHesabs?.Clear();
            bankHesabs = null;
        }

        public override void OnDestroy()
        {
            // Dropping the handlers and the payment keeps a destroyed fragment from raising Save
            // or holding the item.
            Save = null;
            pay = null;
            base.OnDestroy();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Handlers come off with the view; Populate attaches them again on a new one.
            save.Click -= Save_Click;
            escape.Click -= Escape_Click;
        }
    }
}
