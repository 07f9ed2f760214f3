/*
 * Shows a form for entering one havale record: a bank picked from a spinner, an amount, a number
 * and a description. On a valid save it builds or updates a ClsReceptionHavale or a
 * ClsPaymentHavale, depending on the isReception argument, and raises Save with the record, the
 * editing flag and an adapter position. NewInstance puts the flags and the JSON of the record into
 * the Arguments bundle. OnCreate reads them and loads the bank list, which must exist before
 * OnCreateView binds the spinner to it. The chosen bank lives in _BankID, which is set by spinner
 * selection, by Fill and by the user's default banks. Edit loads an item into the live form, and
 * either a successful save or the escape button returns the form to add mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.OS;
using Android.Views;
using System.Globalization;
using IXRIVAN.DAL;
using IXRIVAN.Classes.Misc;
using Android.Support.V4.App;
using Task = System.Threading.Tasks.Task;
using Android.Widget;
using Android.Content;
using Newtonsoft.Json;
using Firebase.Crash;

namespace IXRIVAN.Fragments.PaymentAndReception
{
    class ReceptionHavaleFragment : Fragment
    {
        #region Variables
        Button _btn_Havale_save;
        Button _btn_Havale_escape;
        EditText _reception_Havale_description_val;
        TextView _reception_Havale_horofi_lbl;
        EditText _reception_Havale_price_val;
        EditText _reception_havale_number_val;
        /// <summary>
        /// HesabId of the chosen bank; 0 means none, and CheckValidation refuses to save while it
        /// is 0 or less.
        /// </summary>
        int _BankID;

        private Spinner bank;

        /// <summary>
        /// Filled in OnCreate and used as the spinner's adapter data, so a spinner position is also
        /// an index into this list.
        /// </summary>
        private List<ClsHesabTree> banks;
        private bool isEditing;
        private bool isReception;
        /// <summary>
        /// Stays -1 unless Edit supplies a position; edits opened through the two-argument
        /// NewInstance keep -1.
        /// </summary>
        private int adapterPositionToEdit;
        private ClsReceptionHavale rec;
        private ClsPaymentHavale pay;
        #endregion
        #region Events
        public delegate void SaveEventHandler(object sender, HavaleEventArgs e);
        /// <summary>
        /// Raised once per successful save with a HavaleEventArgs holding the record, isEditing and
        /// adapterPositionToEdit.
        /// </summary>
        public event SaveEventHandler Save;
        #endregion
        #region Overrides
        /// <summary>
        /// In edit mode the stored record is filled in and the method returns early, so the stored
        /// bank is not overwritten. Otherwise each positive IdBank1 to IdBank4 in turn moves the
        /// spinner and _BankID, so the last one set wins. Example: IdBank1 = 5 and IdBank3 = 9,
        /// both present in banks, leaves 9 selected.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.reception_havale, container, false);
            FindObjectsAndHandleEvents(view);
            if (isEditing)
                Fill();
            try
            {
                if (isEditing)
                    return view;
                var user = new ClsUser(LoginInfo.GetUserAccId());
                if (user.IdBank1 > 0)
                {

                    try
                    {
                        // First throws when no bank has that HesabId. The catch then falls back to
                        // the first bank in the list, or to 0 when the list is empty, which
                        // CheckValidation later rejects.
                        bank.SetSelection(banks.IndexOf(banks.First(x => x.HesabId == user.IdBank1)));
                        _BankID = banks.First(x => x.HesabId == user.IdBank1).HesabId;
                    }
                    catch
                    {
                        if (banks.Count > 0)
                        {
                            _BankID = banks[0].HesabId;
                        }
                        else
                        {
                            _BankID = 0;
                        }
                    }
                }

                if (user.IdBank2 > 0)
                {

                    // Same lookup and fallback as for IdBank1; it overrides any earlier choice.
                    try
                    {
                        bank.SetSelection(banks.IndexOf(banks.First(x => x.HesabId == user.IdBank2)));
                        _BankID = banks.First(x => x.HesabId == user.IdBank2).HesabId;
                    }
                    catch
                    {
                        if (banks.Count > 0)
                        {
                            _BankID = banks[0].HesabId;
                        }
                        else
                        {
                            _BankID = 0;
                        }
                    }
                }

                if (user.IdBank3 > 0)
                {

                    try
                    {
                        bank.SetSelection(banks.IndexOf(banks.First(x => x.HesabId == user.IdBank3)));
                        _BankID = banks.First(x => x.HesabId == user.IdBank3).HesabId;

                    }
                    catch
                    {
                        if (banks.Count > 0)
                        {
                            _BankID = banks[0].HesabId;
                        }
                        else
                        {
                            _BankID = 0;
                        }
                    }
                }

                if (user.IdBank4 > 0)
                {

                    try
                    {
                        bank.SetSelection(banks.IndexOf(banks.First(x => x.HesabId == user.IdBank4)));
                        _BankID = banks.First(x => x.HesabId == user.IdBank4).HesabId;

                    }
                    catch
                    {
                        if (banks.Count > 0)
                        {
                            _BankID = banks[0].HesabId;
                        }
                        else
                        {
                            _BankID = 0;
                        }
                    }
                }


            }
            catch (Exception e)
            {
                // Any failure is logged and reported, and the view is still returned with whatever
                // selection was reached.
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
            return view;
        }

        /// <summary>
        /// Expects Arguments to be set, as both NewInstance overloads do. The record JSON is read
        /// from the key that matches isReception.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            isEditing = this.Arguments.GetBoolean("isEditing");
            isReception = this.Arguments.GetBoolean("isReception");
            if (isEditing && isReception)
            {
                rec = JsonConvert.DeserializeObject<ClsReceptionHavale>(this.Arguments.GetString("receptionForEdit"));
            }
            else if (isEditing && !isReception)
            {
                pay = JsonConvert.DeserializeObject<ClsPaymentHavale>(this.Arguments.GetString("paymentForEdit"));
            }
            adapterPositionToEdit = -1;
            // Loaded here because FindObjectsAndHandleEvents, called from OnCreateView, builds the
            // spinner adapter from this list.
            banks = ClsHesabTree.GetAll(HesabTypes.Bank).ToList();
        }

        /// <summary>
        /// Add-mode factory: isEditing is false and no record JSON is stored.
        /// </summary>
        public static ReceptionHavaleFragment NewInstance(bool isReception)
        {
            var fragment = new ReceptionHavaleFragment();
            var args = new Bundle();
            args.PutBoolean("isEditing", false);
            args.PutBoolean("isReception", isReception);
            fragment.Arguments = args;
            return fragment;
        }
        /// <summary>
        /// Edit-mode factory. The JSON is written under receptionForEdit or paymentForEdit, which
        /// is the key OnCreate reads for the same isReception value.
        /// </summary>
        public static ReceptionHavaleFragment NewInstance(bool isReception, ClsReceptionHavale rec)
        {
            var fragment = new ReceptionHavaleFragment();
            var args = new Bundle();
            args.PutBoolean("isEditing", true);
            args.PutBoolean("isReception", isReception);
            args.PutString(isReception ? "receptionForEdit" : "paymentForEdit", JsonConvert.SerializeObject(rec));
            fragment.Arguments = args;
            return fragment;
        }

        /// <summary>
        /// Must run before Fill, the properties or Edit touch the form, since they use the fields
        /// assigned here. Any exception, including a missing stored bank, is logged and leaves the
        /// rest of the wiring undone.
        /// </summary>
        void FindObjectsAndHandleEvents(View view)
        {
            try
            {
                _btn_Havale_save = view.FindViewById<global::Android.Widget.Button>(Resource.Id.reception_Havale_add_btn);
                _btn_Havale_escape = view.FindViewById<global::Android.Widget.Button>(Resource.Id.reception_Havale_escape_btn);
                _reception_Havale_description_val = view.FindViewById<global::Android.Widget.EditText>(Resource.Id.reception_Havale_description_val);
                _reception_Havale_horofi_lbl = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.reception_Havale_horofi_lbl);
                _reception_Havale_price_val = view.FindViewById<global::Android.Widget.EditText>(Resource.Id.reception_Havale_price_val);
                _reception_havale_number_val = view.FindViewById<global::Android.Widget.EditText>(Resource.Id.reception_Havale_number_val);
                bank = view.FindViewById<Spinner>(Resource.Id.reception_havale_bank);

                // Keeps the amount label in step with every keystroke in the price field.
                _reception_Havale_price_val.TextChanged += delegate { RefreshSum(); };
                _btn_Havale_save.Click += Save_clicked;
                // Returns to add mode without raising Save. This handler is anonymous, so
                // OnDestroyView does not detach it.
                _btn_Havale_escape.Click += delegate
                {
                    ClearForm();
                    isEditing = false;
                    adapterPositionToEdit = -1;
                    // Restores the add caption, the same text Save_clicked sets after a save.
                    _btn_Havale_save.Text = "اضافه کردن";
                };

                // ArrayAdapter shows each ClsHesabTree by its ToString text, in the order of
                // banks.
                var adapter = new ArrayAdapter(this.Activity, Resource.Layout.spinner_layout_black, banks);
                adapter.SetDropDownViewResource(Resource.Layout.spinner_layout_Bold);
                bank.Adapter = adapter;

                bank.ItemSelected += Bank_ItemSelected;

                // When editing, the stored bank is preselected by its HesabId. First throws if that
                // bank is no longer in the list, and the outer catch logs it.
                if (rec != null && rec.BankId > 0)
                {
                    bank.SetSelection(banks.IndexOf(banks.First(x => x.HesabId == rec.BankId)));
                }
                if (pay != null && pay.BankId > 0)
                {
                    bank.SetSelection(banks.IndexOf(banks.First(x => x.HesabId == pay.BankId)));
                }
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        private void Bank_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Valid only because the adapter was built from the same banks list, so the selected
            // position indexes it directly.
            _BankID = banks[bank.SelectedItemPosition].HesabId;
        }

        /// <summary>
        /// Copies the record into the form and into _BankID; rec is used when both rec and pay are
        /// set. FindIndex returns -1 instead of throwing, so a bank missing from the list leaves
        /// the spinner where it was while _BankID keeps the stored id.
        /// </summary>
        private void Fill()
        {
            if (rec == null && pay == null)
                return;
            if (rec != null)
            {
                Description = rec.Description;
                Price = rec.Price;
                Number = rec.Number;
                _BankID = rec.BankId;
            }
            else
            {
                Description = pay.Description;
                Price = pay.Price;
                Number = pay.Number;
                _BankID = pay.BankId;
            }
            var bankH = new ClsHesabTree(HesabTypes.Bank, _BankID);
            var bankIndex = banks.FindIndex(x => x.HesabId == _BankID);
            if (bankIndex >= 0)
                bank.SetSelection(bankIndex);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Thousands separators are removed before parsing, so "1,250,000" gives 1250000. Empty or
        /// unparsable text gives 0, because TryParse leaves the out value at zero.
        /// </summary>
        public decimal Price
        {
            get
            {
                try
                {
                    decimal _price;
                    decimal.TryParse(_reception_Havale_price_val.Text.Replace(",", ""), out _price);
                    return _price;

                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                    return 0;
                }
            }

            set
            {
                try
                {
                    // Zero or negative amounts are shown as an empty field instead of "0".
                    if (value <= 0)
                    {
                        _reception_Havale_price_val.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        _reception_Havale_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
                    }
                    // Also called here because a value set from code must update the label the
                    // same way typing does.
                    RefreshSum();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                }

            }
        }

        /// <summary>
        /// The getter returns the current time, so a saved record gets the moment of saving. The
        /// setter stores nothing.
        /// </summary>
        public DateTime DateM
        {
            get
            {
                try
                {
                    return DateTime.Now;
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                    return DateTime.MinValue;
                }
            }
            set
            {

            }
        }

        public string Description
        {
            get
            {
                try
                {
                    // The text goes through FixString and is then trimmed before it is returned.
                    return _reception_Havale_description_val.Text.FixString().Trim();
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
                    // A null value makes ToString throw; the catch logs it and the field keeps its
                    // old text.
                    _reception_Havale_description_val.SetText(value.ToString(), TextView.BufferType.Normal);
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
                    return _reception_havale_number_val.Text.FixString().Trim();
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
                    _reception_havale_number_val.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                    FirebaseCrash.Report(e);
                }
            }
        }

        private void RefreshSum()
        {
            try
            {
                // N0 drops the decimals and groups thousands by the current culture; for example,
                // 1250000 gives "1,250,000" followed by the rial word.
                _reception_Havale_horofi_lbl.Text = Price.ToString("N0") + " ریال";
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }
        #endregion
        #region handler
        /// <summary>
        /// Validates, builds the record and raises Save, then resets the form. ClearForm runs after
        /// the event, so subscribers get a record already filled from the fields. The caption
        /// change is posted to the button's message queue.
        /// </summary>
        private void Save_clicked(object sender, EventArgs e)
        {
            if (CheckValidation())
            {
                if (isReception)
                    SaveReception();
                else
                    SavePayment();
                ClearForm();
                isEditing = false;
                adapterPositionToEdit = -1;
                _btn_Havale_save.Post(() => _btn_Havale_save.Text = "اضافه کردن");
            }
        }

        private void SaveReception()
        {
            // In add mode a new object is made on each save, so a record handed out earlier is not
            // changed later. In edit mode the instance from Edit or the Arguments is updated in
            // place.
            if (!isEditing)
            {
                rec = new ClsReceptionHavale
                {
                    Date = DateM,
                    BankId = _BankID,
                    Description = Description,
                    Price = Price,
                    Number = Number,
                    Type = 0,
                    Modified = DateTime.Now
                };
            }
            else
            {
                rec.Date = DateM;
                rec.BankId = _BankID;
                rec.Description = Description;
                rec.Price = Price;
                rec.Number = Number;
                // Type is always written as 0 for receptions made here.
                rec.Type = 0;
                rec.Modified = DateTime.Now;
            }
            OnSave(new HavaleEventArgs(rec, isEditing, adapterPositionToEdit));
        }

        private void SavePayment()
        {
            // Mirrors SaveReception for payments, which carry no Type field.
            if (!isEditing)
            {
                pay = new ClsPaymentHavale
                {
                    DateM = DateM,
                    BankId = _BankID,
                    Description = Description,
                    Price = Price,
                    Number = Number,
                    Modified = DateTime.Now
                };
            }
            else
            {
                pay.DateM = DateM;
                pay.BankId = _BankID;
                pay.Description = Description;
                pay.Price = Price;
                pay.Number = Number;
                pay.Modified = DateTime.Now;
            }
            OnSave(new HavaleEventArgs(pay, isEditing, adapterPositionToEdit));
        }

        private void OnSave(HavaleEventArgs checkEventArgs)
        {
            // With no subscribers, nothing happens and the record is dropped.
            Save?.Invoke(this, checkEventArgs);
        }
        #endregion
        #region methods
        /// <summary>
        /// The bank is checked before the amount, and only the first failure is shown, with focus
        /// moved to the control at fault.
        /// </summary>
        private bool CheckValidation()
        {
            try
            {
                if (_BankID <= 0)
                {
                    Toast.MakeText(this.Activity, "کد بانک مشخص نشده است", ToastLength.Long).Show();
                    bank.RequestFocus();
                    return false;
                }
                if (Price <= 0)
                {
                    Toast.MakeText(this.Activity, "مبلغ مشخص نشده", ToastLength.Long).Show();
                    _reception_Havale_price_val.RequestFocus();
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
        /// Clears only the text fields. _BankID and the spinner keep their values, so the next
        /// entry defaults to the same bank.
        /// </summary>
        private void ClearForm()
        {
            _reception_Havale_price_val.Text = "";
            _reception_Havale_description_val.Text = "";
            // Set directly because the cleared price would otherwise leave the label to
            // RefreshSum.
            _reception_Havale_horofi_lbl.Text = "0 ریال";
            _reception_havale_number_val.Text = "";
        }
        #endregion
        #region Edit And Remove
        /// <summary>
        /// Needs the view already created, since Fill and the button are used. Fill runs first,
        /// then the form switches to edit mode for this adapter position.
        /// </summary>
        public void Edit(ClsReceptionHavale item, int adapterPosition)
        {
            PersianCalendar pCalendar = new PersianCalendar();
            rec = item;
            Fill();
            isEditing = true;
            adapterPositionToEdit = adapterPosition;
            _btn_Havale_save.Post(() => _btn_Havale_save.Text = "ویرایش");

        }

        /// <summary>
        /// Payment counterpart of the Edit above; it sets pay and leaves rec as it was.
        /// </summary>
        public void Edit(ClsPaymentHavale item, int adapterPosition)
        {
            PersianCalendar pCalendar = new PersianCalendar();
            pay = item;
            Fill();
            isEditing = true;
            adapterPositionToEdit = adapterPosition;
            _btn_Havale_save.Post(() => _btn_Havale_save.Text = "ویرایش");
        }
        #endregion
        #region Destrroy
        public override void OnDestroy()
        {
            // Clears subscribers and cached data so they are not held past the fragment's life.
            Save = null;
            rec = null;
            banks = null;
            base.OnDestroy();
        }

        public override void OnDestroyView()
        {
            // Detaches the named handlers from the views being destroyed; the anonymous price and
            // escape handlers remain attached to those views.
            _btn_Havale_save.Click -= Save_clicked;
            bank.ItemSelected -= Bank_ItemSelected;
            base.OnDestroyView();
        }
        #endregion
    }
}
