/*
 * Shows and edits the header of an invoice (ClsPishFactor): date and time, counterparty,
 * description, discount amount and percent, item total, paid and remaining amounts, and the
 * customer's balance before and after. The invoice and its reception are kept only as XML strings
 * in the parent activity's intent extras "PishFactorCLS" and "ReceptionCLS". Every read of Factor
 * or Reception therefore deserializes a fresh copy, and a change is lost unless it is written back
 * through the setter; Factor_Items_Activity reads and writes the same extra. OnCreate takes the
 * counterparty, opens the customer picker when none is set, finds the views and runs Populate,
 * which wires handlers and the price-level spinner. RefreshForm redraws from the stored copy and
 * autosaves drafts, and SaveFactor stores the reception and then the invoice, prints finalized
 * ones and closes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Xml.Serialization;
using Android;
using Newtonsoft.Json;
using Android.Content.PM;
using Android.Util;
using IXRIVAN.Fragments;
using System.Runtime.CompilerServices;
using Android.Support.V7.App;
using IXRIVAN.DAL;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using IXRIVAN.ViewAux;
using Android.Database;
using IXRIVAN.Classes;
using IXRIVAN.Parameters;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace IXRIVAN.Activities
{
    /// <summary>
    /// Every state read goes through this.Parent.Intent, so the activity only works hosted inside a
    /// parent activity; without one, Factor and Reception log and return new objects, and OnCreate
    /// fails into its catch.
    /// </summary>
    [Activity(Label = "مشخصات فاکتور", MainLauncher = false,Theme = "@style/AppTheme", Icon = "@drawable/icon")]
    internal class Factor_Header_Activity : AppCompatActivity
    {

        #region " Define Varibales "

        /// <summary>
        /// View references filled by Initialize; they stay null until OnCreate has run it, so no
        /// handler or property below may run earlier.
        /// </summary>
        private EditText _factor_number_value;
        private PersianTextView _factor_date_value;
        private PersianTextView _factor_time_value1;
        private PersianTextView _factor_taraf_hesab_value;
        private PersianTextView _factor_pardakhti_value;
        private EditText _factor_description_value;
        private PersianTextView _factor_sum_aghlam_value;
        private EditText _factor_discount_value;
        private EditText _factor_discount_percent_value;
        private PersianTextView _factor_rem_value;

        /// <summary>
        /// Balance before the invoice and balance after invoice and payment, both written by
        /// UpdateBeforeAfter.
        /// </summary>
        private PersianTextView beforeAccount;
        private PersianTextView afterAccount;

        private PersianButton _btn_factor_save;
        private PersianButton _btn_factor_save_temp;

        /// <summary>
        /// Tapping the balance container opens the account statement; tapping descriptionMaker
        /// opens the description dialog.
        /// </summary>
        private LinearLayout beforeAfterContainer;
        private PersianTextView descriptionMaker;

        /// <summary>
        /// Price-level choice: position 0 leaves the prices unchanged, and position n applies level
        /// n - 1.
        /// </summary>
        private Spinner priceLevel;

        #endregion


        #region " Activity Events "
        protected override void OnStart()
        {
            base.OnStart();
        }
        protected override async void OnResume()
        {
            try
            {
                base.OnResume();

                // Positions above zero map to price level Position - 1. Position 0, or no
                // position before the spinner has its items, leaves the prices as they are.
                ClsPishFactor Cls = Factor;
                if (this.priceLevel.SelectedItemPosition > 0)
                {
                    Cls.ChangePriceLevel(this.priceLevel.SelectedItemPosition - 1);
                }
                // ChangePriceLevel changed only the deserialized copy, so it has to be written
                // back before RefreshForm reads the invoice again.
                Factor = Cls;

                await RefreshForm();
                _factor_description_value.RequestFocus();


            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        protected override async void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.factor_header);


                int HID = 0;
                // SelectedID comes as a string; a missing or non-numeric value leaves HID at 0,
                // and the stored counterparty is kept.
                Int32.TryParse( this.Parent.Intent.GetStringExtra("SelectedID"),out HID);

                if (HID > 0)
                {
                    ClsPishFactor CLS = Factor;
                    CLS.HId = HID;
                    this.Factor = CLS;
                }

                // With still no counterparty, the customer list opens in select mode; its answer
                // arrives in OnActivityResult with request code 1, while OnCreate goes on without
                // waiting.
                if (Factor.HId <= 0)
                {
                    Intent I = new Intent(this, typeof(Customer_List_Activity));
                    I.PutExtra("SelectMode", "true");
                    StartActivityForResult(I, 1);
                }

                // The order matters: Initialize must fill the view fields before Populate attaches
                // handlers to them and writes into them.
                SetFromTitle();
                Initialize();
                await Populate();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        #endregion


        #region " Methods & Functions "
        private void Initialize()
        {
            _btn_factor_save = this.FindViewById<PersianButton>(Resource.Id.factor_header_btn_factor_save);
            _btn_factor_save_temp = this.FindViewById<PersianButton>(Resource.Id.factor_header_btn_factor_save_temp);

            _factor_number_value = (EditText)this.FindViewById(Resource.Id.factor_header_factor_number_value);
            _factor_date_value = (PersianTextView)this.FindViewById(Resource.Id.factor_header_factor_date_value);
            _factor_time_value1 = (PersianTextView)this.FindViewById(Resource.Id.factor_header_factor_time_value1);
            _factor_taraf_hesab_value = (PersianTextView)this.FindViewById(Resource.Id.factor_header_factor_taraf_hesab_value);
            _factor_description_value = (EditText)this.FindViewById(Resource.Id.factor_header_factor_description_value);
            _factor_sum_aghlam_value = (PersianTextView)this.FindViewById(Resource.Id.factor_header_factor_sum_aghlam_value);
            _factor_discount_value = (EditText)this.FindViewById(Resource.Id.factor_header_factor_discount_value);
            _factor_discount_percent_value = (EditText)this.FindViewById(Resource.Id.factor_header_factor_discount_percent_value);

            _factor_pardakhti_value = (PersianTextView)this.FindViewById(Resource.Id.factor_header_factor_sum_pardakhti_value);
            _factor_rem_value = (PersianTextView)this.FindViewById(Resource.Id.factor_header_factor_rem_value);

            this.descriptionMaker = this.FindViewById<PersianTextView>(Resource.Id.factor_header_description_maker);
            this.beforeAccount = this.FindViewById<PersianTextView>(Resource.Id.factor_header_before_account);
            this.afterAccount = this.FindViewById<PersianTextView>(Resource.Id.factor_header_after_account);
            this.beforeAfterContainer = this.FindViewById<LinearLayout>(Resource.Id.factor_header_before_after_account);
            this.priceLevel = this.FindViewById<Spinner>(Resource.Id.factor_header_sanf);

        }
        /// <summary>
        /// Drafts (IsTemp) get the save and save-as-draft buttons; a stored invoice gets a reprint
        /// button and the draft button is hidden. Only ItemSelected is removed before it is added,
        /// so Populate must run once per set of views or the other handlers fire twice.
        /// </summary>
        private async Task Populate()
        {

            this.beforeAfterContainer.Click += BeforeAfterContainer_Click;
            this.descriptionMaker.Click += DescriptionMaker_Click;

            if (Factor.IsTemp == true)
            {
                _btn_factor_save.Click += btn_factor_save_Click;
                _btn_factor_save_temp.Click += btn_factor_save_temp_Click;
            }
            else
            {
                _btn_factor_save.SetText("چاپ مجدد", TextView.BufferType.Normal);
                _btn_factor_save.Click += btn_factor_Print_Mojadad_Click;

                _btn_factor_save_temp.Visibility = ViewStates.Invisible;
            }

            // The handlers are attached before RefreshForm, so its SetText calls reach them; the
            // two discount handlers act only while their own field has focus, while
            // Description_TextChanged writes back every time.
            _factor_discount_percent_value.TextChanged += Discount_Percent_TextChanged;
            _factor_discount_value.TextChanged += Discount_TextCahnged;
            _factor_description_value.TextChanged += Description_TextChanged;



            await RefreshForm();
            _factor_description_value.RequestFocus();


            Description = Factor.Description;

            _factor_discount_value.RequestFocus();
            Factor.Discount = Discount;
            // Writes the percent field with its own parsed value, so empty or unparsable text is
            // shown as 0.
            _factor_discount_percent_value.SetText(Discount_Percent.ToString(), TextView.BufferType.Normal);

            _factor_number_value.SetText(Factor.Id2.ToString(), TextView.BufferType.Normal);

            // Levels come from the sanf_param array resource; the handler is attached only after
            // the adapter, and a selection reported at position 0 is ignored.
            ArrayAdapter levelAdapter = ArrayAdapter.CreateFromResource(this, Resource.Array.sanf_param, Resource.Layout.support_simple_spinner_item);
            levelAdapter.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
            this.priceLevel.Adapter = levelAdapter;

            this.priceLevel.ItemSelected -= PriceLevel_ItemSelected;
            this.priceLevel.ItemSelected += PriceLevel_ItemSelected;
        }

        /// <summary>
        /// Example: choosing position 2 calls ChangePriceLevel(1) on a copy, stores it and redraws;
        /// position 0 does nothing, so returning to it does not undo an earlier level.
        /// </summary>
        private async void PriceLevel_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Position != 0)
            {
                ClsPishFactor CLS = Factor;
                CLS.ChangePriceLevel(e.Position -1);
                Factor = CLS;

                await RefreshForm();
            }
        }

        private void DescriptionMaker_Click(object sender, EventArgs e)
        {
            // The dialog is shown under the tag "descriptionDialog"; SetDescriptionText below is
            // public for adding text to the description.
            var fragment = DescriptionMakerDialogFragment.NewInstance();
            fragment.Show(this.SupportFragmentManager, "descriptionDialog");
        }

        void BeforeAfterContainer_Click(object sender, EventArgs e)
        {
            Intent i = new Intent(this, typeof(RPT_Sanad_Det_Activity));

            // The statement screen gets the counterparty ID and the account type 1, both as
            // strings.
            i.PutExtra("CustomerID", Factor.HId.ToString());
            i.PutExtra("HesabType", 1.ToString());

            StartActivity(i);
        }
        /// <summary>
        /// Example: balance 1,000,000 and invoice sum 300,000 show 700,000 after; with a linked
        /// reception (ReceptionId &gt; 0) summing 100,000, the after balance is 800,000. "N0" adds
        /// thousands separators and drops decimals.
        /// </summary>
        void UpdateBeforeAfter()
        {
            ClsReception reception = new ClsReception(Factor.ReceptionId);

            this.beforeAccount.Text = Factor.Cus.Account.ToString("N0");

            if (Factor.ReceptionId > 0)
            {
                this.afterAccount.Text = (Factor.Cus.Account - Factor.Sum + reception.Sum).ToString("N0");
            }
            else
            {
                this.afterAccount.Text = (Factor.Cus.Account - Factor.Sum).ToString("N0");
            }

        }
        private async void Discount_TextCahnged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // The focus check keeps RefreshForm's own SetText on an unfocused field from feeding
            // back into this handler.
            if (this._factor_discount_value.IsFocused == true)
            {
                if (Discount != Discount)
                { Discount = Discount; }

                decimal sum = Factor.AghlamSum;
                decimal value;
                // A zero or negative item total gives 0 % instead of dividing by zero. Example:
                // discount 15,000 on a total of 200,000 gives 15,000 * 100 / 200,000 = 7.5, kept
                // to 3 decimals.
                if (sum <= 0)
                {
                    value = 0;
                }
                else
                {
                    value = Discount * 100 / sum;
                }

                value = Math.Round(value, 3);
                // The percent setter writes the text and redraws; the percent field is not
                // focused, so its own handler stays idle.
                Discount_Percent = value;

                ClsPishFactor CLS = Factor;
                CLS.Discount = Discount;

                await AutoSave(CLS);

                await RefreshForm();
            }
        }
        /// <summary>
        /// Runs on every keystroke and on every programmatic SetText, storing the FixString'd and
        /// trimmed text in the invoice.
        /// </summary>
        private void Description_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            ClsPishFactor CLS = Factor;
            CLS.Description = Description;
            Factor = CLS;
        }
        /// <summary>
        /// Example: 7.5 % of 200,000 gives 15,000; amounts round to whole units with Math.Round's
        /// default to-even rule, so 2.5 % of 99 = 2.475 gives 2. The Discount setter then stores
        /// the amount and redraws.
        /// </summary>
        private async void Discount_Percent_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (this._factor_discount_percent_value.IsFocused == true)
            {
                decimal sum = Factor.AghlamSum;
                decimal value = sum * Discount_Percent / 100;
                value = Math.Round(value);

                Discount = value;

                await RefreshForm();
            }
        }
        public async void Change(object sender)
        {
            try
            {
                // Calls whose sender is this activity itself are ignored, so it does not redraw
                // for its own notice.
                if (sender != this)
                {
                    ReDraw();
                    await RefreshForm();
                }
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        private void ReDraw()
        {
            try
            {

            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }
        /// <summary>
        /// Fills every field from one deserialized copy, adjusts that copy to the field contents,
        /// and autosaves it last, so the stored invoice matches what is shown.
        /// </summary>
        private async Task RefreshForm()
        {
            try
            {

                ClsPishFactor CLS = Factor;
                this._factor_date_value.SetText(new PersianCalendar(CLS.Date).ToString(), TextView.BufferType.Normal);
                // Hour and minute are not zero-padded: 9:05 shows as "9:5".
                this._factor_time_value1.SetText(CLS.Date.Hour.ToString() + ":" + CLS.Date.Minute.ToString(), TextView.BufferType.Normal);

                // The counterparty's name is looked up by HId on each redraw.
                ClsCustomerDetail Cust = ClsCustomerDetail.GetCust(CLS.HId);

                this._factor_taraf_hesab_value.SetText(Cust.Name + " " + Cust.Family, TextView.BufferType.Normal);
                this._factor_description_value.SetText(CLS.Description, TextView.BufferType.Normal);
                // SetText above fired Description_TextChanged; reading the field back keeps CLS
                // equal to the fixed and trimmed text.
                CLS.Description = Description;


                this._factor_sum_aghlam_value.SetText(CLS.AghlamSum.ToString("N0"), TextView.BufferType.Normal);

                // A field the user is typing in is not overwritten; otherwise it shows the stored
                // discount, and CLS takes the parsed value back (empty text gives 0).
                if (this._factor_discount_value.IsFocused == false)
                {
                    this._factor_discount_value.SetText(CLS.Discount.ToString(), TextView.BufferType.Normal);
                    CLS.Discount = Discount;
                }

                if (_factor_discount_percent_value.IsFocused == false)
                {
                    this._factor_discount_percent_value.SetText(Discount_Percent.ToString(), TextView.BufferType.Normal);
                }

                // Paid comes from the Reception extra, and remaining is the invoice sum minus it:
                // 300,000 - 100,000 shows 200,000.
                this._factor_pardakhti_value.SetText(Reception.Sum.ToString("N0"), TextView.BufferType.Normal);
                this._factor_rem_value.SetText((CLS.Sum - Reception.Sum).ToString("N0"), TextView.BufferType.Normal);

                UpdateBeforeAfter();


                await AutoSave(CLS);
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown as a toast; the form may then be partly redrawn
                // and not saved.
                Loger.StartLog(ex);
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Writes the copy back before a draft's save is awaited; afterwards only the Id that the
        /// save gives is taken into the newer copy, so a change made meanwhile is kept.
        /// </summary>
        private async Task AutoSave(ClsPishFactor CLS)
        {
            Factor = CLS;
            if (CLS.IsTemp == true) { await CLS.AutoSaveOnThread(); }
            ClsPishFactor current = Factor;
            current.Id = CLS.Id;
            Factor = current;
        }
        /// <summary>
        /// CloseAfter true with ISTemp false finalizes a draft, prints and closes.
        /// </summary>
        private async void btn_factor_save_Click(object sender, EventArgs ea)
        {
            try
            {
                await SaveFactor(this.ApplicationContext, ea, true, false);
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }
        #endregion
        #region "Other Events"

        public decimal Discount_Percent
        {
            get
            {
                try
                {
                    decimal _Value = 0;
                    // "/", "," and "." are all mapped to Text.DecimalPoint before parsing, so
                    // "7/5", "7,5" and "7.5" all give 7.5; empty or unparsable text gives 0.
                    decimal.TryParse(this._factor_discount_percent_value.Text
                        .Replace("/", Text.DecimalPoint)
                        .Replace(",", Text.DecimalPoint)
                        .Replace(".", Text.DecimalPoint),
                        out _Value);
                    return _Value;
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
                    // Zero or negative clears the field; other values are shown with "/" as the
                    // separator, so 7.5 becomes "7/5", which the getter reads back as 7.5.
                    if (value <= 0)
                    {
                        this._factor_discount_percent_value.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        this._factor_discount_percent_value.SetText(value.ToString()
                            .Replace(".", "/")
                            .Replace(Text.DecimalPoint, "/")
                            , TextView.BufferType.Normal);
                    }

                    // RefreshForm is not awaited; its body runs at once up to its autosave, so the
                    // fields are redrawn before the setter returns.
                    RefreshForm();

                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
        }
        private async void btn_factor_save_temp_Click(object sender, EventArgs ea)
        {
            try
            {

                // CloseAfter true with ISTemp true keeps the invoice and reception as drafts,
                // skips printing and closes.
                await SaveFactor(this.ApplicationContext, ea, true, true);
            }
            catch (Exception ex) { Loger.StartLog(ex); }

        }
        private void btn_factor_Print_Mojadad_Click(object sender, EventArgs ea)
        {
            try
            {
                ClsPishFactor CLS = Factor;
                // The reprint totals the reception loaded by the invoice's ReceptionId, not the
                // one held in the Reception extra.
                ClsReception reception = new ClsReception(CLS.ReceptionId);

                IXRIVAN.Classes.Printer printer = new Printer(CLS.GetPrintStyle(reception.Sum));
                printer.Print();
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }
        /// <summary>
        /// Returns true when the save went through, false when a check stopped it or an exception
        /// was logged. CloseAfter true means a final save that closes the screen; ISTemp is the
        /// draft flag to keep.
        /// </summary>
        private async Task<bool> SaveFactor(Context sender, EventArgs ea, bool CloseAfter, bool ISTemp)
        {
            try
            {

                ClsPishFactor CLS = Factor;
                // The counterparty is required only when closing; the picker is reopened and
                // nothing is saved.
                if ((CLS.HId <= 0) && (CloseAfter))
                {
                    Toast.MakeText(sender, "طرف حساب فاکتور انتخاب نشده است!", ToastLength.Long).Show();

                    if (CLS.HId <= 0)
                    {
                        Intent I = new Intent(sender, typeof(Customer_List_Activity));
                        I.PutExtra("SelectMode", "true");
                        StartActivityForResult(I, 1);
                    }

                    return false;
                }

                // An empty invoice is never saved, even with CloseAfter false; it shows a toast
                // and reopens the customer picker.
                if (CLS.IsEmpty == true)
                {
                    Toast.MakeText(sender, "مبلغ تخفیف نادرست است", ToastLength.Long).Show();
                    Intent I = new Intent(sender, typeof(Customer_List_Activity));
                    I.PutExtra("SelectMode", "true");
                    StartActivityForResult(I, 1);
                    return false;
                }

                ClsReception rec = Reception;

                // Form values (user, description, discount, number field) are copied into the
                // invoice before it is stored.
                CLS.UserAccid = LoginInfo.GetUserAccId();

                CLS.Description = Description;
                CLS.Discount = Discount;
                CLS.Id2 = ID2;

                // The draft flag only goes from true to ISTemp: a finalized invoice never becomes
                // a draft again. The reception below follows the same rule.
                if (CLS.IsTemp == true)
                {
                    CLS.IsTemp = ISTemp;
                }

                rec.IdCustomer = CLS.HId;
                rec.Date = CLS.Date;
                // The reception description is a fixed label followed by the invoice number in
                // parentheses.
                rec.Description = "فروش (" + CLS.Id2.ToString() + ")";
                rec.IdUser = (short)LoginInfo.GetUserAccId();

                if (rec.IsTemp == true)
                {
                    rec.IsTemp = ISTemp;
                }

                // A draft reception is saved directly when closing and saved through
                // AutoSaveOnThread otherwise; a finalized one is always saved directly.
                if (rec.IsTemp == true)
                {
                    if (CloseAfter == true)
                    {
                        rec.Save();
                    }
                    else
                    {
                        await rec.AutoSaveOnThread();
                    }
                }
                else
                {
                    rec.Save();
                }

                // The reception is stored and saved before the invoice, so the Guid and Id linked
                // below come from that save.
                this.Reception = rec;


                CLS.ReceptionGuid = rec.Guid;
                CLS.ReceptionId = rec.Id;


                if (CloseAfter == true)
                {
                    if (CLS.IsTemp == true)
                    {
                        CLS.Save();
                    }
                    else
                    {
                        // The balances are frozen only when finalizing. Example: balance
                        // 1,000,000, invoice 300,000, reception 100,000 gives after = 1,000,000 -
                        // 300,000 + 100,000 = 800,000.
                        CLS.BeforeAccount = CLS.Cus.Account;
                        CLS.AfterAccount = CLS.BeforeAccount - CLS.Sum + this.Reception.Sum;

                        CLS.Save();
                    }
                }
                else
                {
                    // Without closing, only drafts are written; a finalized invoice is not saved
                    // again here.
                    if (CLS.IsTemp == true)
                    {
                        await CLS.AutoSaveOnThread();
                    }
                }


                // Stored before printing and closing, so the saved Id and links stay in the
                // parent's extra.
                Factor = CLS;

                if (CloseAfter == true)
                {
                    // Only finalized invoices print: the invoice first, then the reception slip
                    // when one is linked.
                    if (CLS.IsTemp == false)
                    {
                        Printer printer = new Printer(CLS.GetPrintStyle(rec.Sum));
                        printer.Print();

                        if (CLS.ReceptionId > 0)
                        {
                            Printer printer1 = new Printer(rec.GetPrintStyle());
                            printer1.Print();
                        }
                    }

                    // Result.Ok tells the caller a save finished before the screen closes.
                    SetResult(Result.Ok);
                    Finish();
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
        /// Each get deserializes a fresh copy from "PishFactorCLS"; a failure logs and returns a
        /// new ClsPishFactor. Each set stores value.ToXml(), replacing the whole invoice.
        /// </summary>
        public ClsPishFactor Factor
        {
            get
            {
                try
                {
                    return ClsPishFactor.FromXml(this.Parent.Intent.GetStringExtra("PishFactorCLS"));
                }
                catch (Exception ex) { Loger.StartLog(ex); return new ClsPishFactor(); }
            }
            set
            {
                try
                {
                    this.Parent.Intent.PutExtra("PishFactorCLS", value.ToXml());
                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
        }
        /// <summary>
        /// Same storage pattern for the reception under "ReceptionCLS".
        /// </summary>
        public ClsReception Reception
        {
            get
            {
                try
                {
                    return ClsReception.FromXml(this.Parent.Intent.GetStringExtra("ReceptionCLS"));
                }
                catch (Exception ex) { Loger.StartLog(ex); return new ClsReception(); }
            }
            set
            {
                try
                {
                    this.Parent.Intent.PutExtra("ReceptionCLS", value.ToXml());
                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                // Request code 1 is the customer picker opened by OnCreate and SaveFactor; the
                // picked ID becomes the counterparty, and a non-numeric answer sets it to 0.
                if (resultCode == Result.Ok && requestCode == 1)
                {
                    int HID = 0;
                    int.TryParse(data.GetStringExtra("SelectedID"), out HID);

                    ClsPishFactor CLS = Factor;
                    CLS.HId = HID;
                    // Written back at once too: OnResume runs while the save below is awaited and
                    // writes back the copy it reads.
                    Factor = CLS;

                    if (CLS.IsTemp == true) { await CLS.AutoSaveOnThread(); }
                    Factor = CLS;

                    await RefreshForm();
                }

                else if (resultCode == Result.Ok)
                {
                    if (requestCode == 2 || requestCode == 3)
                    {
                        int PRDID = data.GetStringExtra("PishFactorDets_PRDID").Parameter2int();
                        int _dptid = data.GetStringExtra("PishFactorDets_DPTID").Parameter2int();
                        short DptID = (short)_dptid;
 

                        // A negative depot ID is made positive: -4 becomes 4, and 0 stays 0.
                        if (DptID <= 0)
                        {
                            DptID = (short)(DptID * (-1));
                        }

                        string description = (data.GetStringExtra("PishFactorDets_Description")).Parameter2String("");

                        decimal Price = (data.GetStringExtra("PishFactorDets_UnitPrice")).Parameter2Decimal();

                        float qt = data.GetStringExtra("PishFactorDets_QT").Parameter2float();

                        decimal discount = data.GetStringExtra("PishFactorDets_Discount").Parameter2Decimal();
                        double V2QT = data.GetStringExtra("PishFactor_QT2").Parameter2float();
                        short VID = (short)data.GetStringExtra("PishFactor_VID").Parameter2int();

                        // Item fields arrive as strings and are parsed back with the Parameter2
                        // helpers; the line is built with Id 0.
                        ClsPishfactorDetails items = new ClsPishfactorDetails(0, PRDID, qt, Price, DptID, description, discount, VID, V2QT, 0, "") ;

                        // A new line (request code 2) is appended as Factor_Items_Activity does;
                        // this screen holds no line index for a replacement (request code 3).
                        if (requestCode == 2)
                        {
                            ClsPishFactor CLS = Factor;
                            CLS.Items.Add(items);
                            Factor = CLS;
                        }

                        await RefreshForm();
                    }

                }

                // Runs after every result, including a cancelled one: CloseAfter false skips the
                // counterparty check and the printing, and ISTemp true keeps drafts as drafts.
                await SaveFactor(this, new EventArgs(), false, true);
            }
            catch (Exception Ex1) { Loger.StartLog(Ex1); }
        }

        /// <summary>
        /// The amount field is parsed with no separator mapping, unlike the percent field;
        /// unparsable or empty text gives 0.
        /// </summary>
        public decimal Discount
        {
            get
            {
                try
                {
                    decimal _Value = 0;
                    Decimal.TryParse(this._factor_discount_value.Text, out _Value);
                    return _Value;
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
                    // Zero or negative clears the field, and the stored invoice then takes the
                    // value parsed back, which is 0.
                    if (value <= 0)
                    {
                        this._factor_discount_value.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        this._factor_discount_value.SetText(value.ToString(), TextView.BufferType.Normal);
                    }

                    ClsPishFactor cls = Factor;
                    cls.Discount = Discount;
                    // The draft save is started and not awaited, so Factor is written back before
                    // it finishes; RefreshForm is not awaited either.
                    if (cls.IsTemp == true) { cls.AutoSaveOnThread(); }
                    Factor = cls;

                    RefreshForm();

                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
        }
        public string Description
        {
            get
            {
                try
                {
                    // The text is passed through Text.FixString and trimmed, so surrounding spaces
                    // never reach the invoice.
                    return Text.FixString(this._factor_description_value.Text).Trim();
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
                    // The field is left alone when the text already matches, which spares a
                    // SetText and its Description_TextChanged round trip.
                    if (Description != value)
                    {
                        this._factor_description_value.SetText(value, TextView.BufferType.Normal);
                    }

                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
        }
        public int ID2
        {
            get
            {
                try
                {
                    int _Value = 0;
                    // The invoice number is read from its field; non-numeric text gives 0. The
                    // setter clears the field for zero or negative values.
                    Int32.TryParse(this._factor_number_value.Text, out _Value);
                    return _Value;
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
                    if (value <= 0)
                    {
                        this._factor_number_value.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        this._factor_number_value.SetText(value.ToString(), TextView.BufferType.Normal);
                    }
                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
        }
        #endregion
        private void SetFromTitle()
        {
            try
            {
                // The window title follows FactorType; any other value gets a fallback title.
                switch (Factor.FactorType)
                {
                    case FactorTypes.Sell:
                        this.Window.SetTitle( "فاکتور فروش");
                        break;
                    case FactorTypes.Buy:
                        this.Window.SetTitle( "فاکتور خرید");
                        break;
                    case FactorTypes.BackBuy:
                        this.Window.SetTitle( "فاکتور مرجوعی خرید");
                        break;
                    case FactorTypes.BackSell:
                        this.Window.SetTitle("فاکتور مرجوعی فروش");
                        break;
                    case FactorTypes.Zayeat:
                        this.Window.SetTitle("ضایعات");
                        break;
                    case FactorTypes.PishFactor:
                        this.Window.SetTitle("پیش فاکتور فروش");
                        break;
                    default:
                        this.Window.SetTitle("نامشخص");
                        break;
                }
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        /// <summary>
        /// Example: description "A" plus value "B" becomes "A\nB"; an empty or null description
        /// becomes just "B".
        /// </summary>
        public void SetDescriptionText(string value)
        {
            ClsPishFactor cls = this.Factor;
            if (!string.IsNullOrEmpty(cls.Description))
            {
                cls.Description = cls.Description + "\n" + value;
            }
            else
            {
                cls.Description = value;
            }
            this.Factor = cls;

            // RefreshForm, not awaited, puts the new text in the field; that SetText fires
            // Description_TextChanged, which stores the field's fixed and trimmed text.
            RefreshForm();

        }

    }
}
