/*
 * Collects one bank transfer (bank account, amount, reference number and description) in an
 * Android form and passes it to whoever subscribes to Save. The bank comes from a spinner filled
 * with all bank-type accounts; in add mode a default bank is chosen from the logged-in user's
 * configured banks, and in edit mode from the record. The selected bank's HesabID is held in
 * _BankID, which is written by the spinner handler, the default-bank code and Fill. Save_clicked
 * validates the input, builds or updates the record, raises Save, then clears the form and returns
 * it to add mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Android.Content.PM;

namespace IXRIVAN.Fragments
{
    class ReceptionHavaleFragment : Android.Support.V4.App.Fragment
    {

        /// <summary>
        /// The HesabID of the chosen bank. It stays 0 until a bank is selected, and CheckValidation
        /// rejects 0.
        /// </summary>
        int _BankID = 0;

        Button _btn_Havale_save;
        Button _btn_Havale_escape;

        EditText _reception_Havale_description_val;
        TextView _reception_Havale_horofi_lbl;
        EditText _reception_Havale_price_val;
        EditText _reception_havale_number_val;

        Spinner bank;
        /// <summary>
        /// Backs the spinner adapter, so a spinner position is also an index into this list.
        /// </summary>
        List<CLSHesabTree> banks = null;




        bool isEditing = false;
        int adapterPositionToEdit = -1;
        CLSReceptionHavale rec = null;

        public event SaveEventHandler Save;
        public delegate void SaveEventHandler(object sender, HavaleEventArgs e);

        public ReceptionHavaleFragment()
        {

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ReceptionHavaleFragment, container, false);
            FindObjectsAndHandleEvents(view);

            // Picks a default bank only in add mode. Each of the user's four bank IDs that is
            // positive is tried in order, and a later one overrides an earlier one, so the last
            // configured bank that is present in the list wins. For example, with IDBank1 = 12 and
            // IDBank3 = 40, both present, the spinner ends on 40.
            if (!isEditing)
            try
            {
                CLSUser userr = new CLSUser(LoginInfo.GetUserAccId());
                if (userr.IDBank1 > 0)
                {
                    try
                    {
                        bank.SetSelection(banks.IndexOf(banks.Where(x => x.HesabID == userr.IDBank1).First()));
                        _BankID = banks.Where(x => x.HesabID == userr.IDBank1).First().HesabID;
                    }
                    catch
                    {
                        if (banks.Count > 0)
                        {
                            _BankID = banks[0].HesabID;
                        }
                        else
                        {
                            _BankID = 0;
                        }
                    }
                }

                if (userr.IDBank2 > 0)
                {
                    try
                    {
                        bank.SetSelection(banks.IndexOf(banks.Where(x => x.HesabID == userr.IDBank2).First()));
                        _BankID = banks.Where(x => x.HesabID == userr.IDBank2).First().HesabID;
                    }
                    catch
                    {
                        if (banks.Count > 0)
                        {
                            _BankID = banks[0].HesabID;
                        }
                        else
                        {
                            _BankID = 0;
                        }
                    }

                }
                if (userr.IDBank3 > 0)
                {
                    try
                    {
                        bank.SetSelection(banks.IndexOf(banks.Where(x => x.HesabID == userr.IDBank3).First()));
                        _BankID = banks.Where(x => x.HesabID == userr.IDBank3).First().HesabID;
                    }
                    catch
                    {
                        if (banks.Count > 0)
                        {
                            _BankID = banks[0].HesabID;
                        }
                        else
                        {
                            _BankID = 0;
                        }
                    }
                }
                if (userr.IDBank4 > 0)
                {
                    try
                    {
                        bank.SetSelection(banks.IndexOf(banks.Where(x => x.HesabID == userr.IDBank4).First()));
                        _BankID = banks.Where(x => x.HesabID == userr.IDBank4).First().HesabID;
                    }
                    catch
                    {
                        if (banks.Count > 0)
                        {
                            _BankID = banks[0].HesabID;
                        }
                        else
                        {
                            _BankID = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
            // Fill runs after the default-bank block is skipped, so the record's own bank and
            // fields take precedence in edit mode.
            if (isEditing)
            {
                Fill();
            }
            return view;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            isEditing = Arguments.GetBoolean("isEditing");

            if (isEditing)
            {
                // In edit mode the record is rebuilt from the JSON written by the second
                // NewInstance overload, so it is a separate object from the caller's.
                rec = JsonConvert.DeserializeObject<CLSReceptionHavale>(Arguments.GetString("receptionForEdit"));
            }

            adapterPositionToEdit = -1;
        }
        public static ReceptionHavaleFragment NewInstance()
        {
            var fragment = new ReceptionHavaleFragment();
            var arguments = new Bundle();
            arguments.PutBoolean("isEditing", false);
            fragment.Arguments = arguments;
            return fragment;
        }
        public static ReceptionHavaleFragment NewInstance(CLSReceptionHavale rec)
        {
            var fragment = new ReceptionHavaleFragment();
            var arguments = new Bundle();
            arguments.PutBoolean("isEditing", true);
            arguments.PutString("receptionForEdit", JsonConvert.SerializeObject(rec));
            fragment.Arguments = arguments;
            return fragment;
        }

        void FindObjectsAndHandleEvents(View view)
        {
            try
            {
                _btn_Havale_save = view.FindViewById<Button>(Resource.Id.reception_Havale_save_btn);
                _btn_Havale_escape = view.FindViewById<Button>(Resource.Id.reception_Havale_escape_btn);

                _reception_Havale_description_val = view.FindViewById<EditText>(Resource.Id.reception_Havale_description_val);
                _reception_Havale_horofi_lbl = view.FindViewById<TextView>(Resource.Id.reception_Havale_horofi_lbl);
                _reception_Havale_price_val = view.FindViewById<EditText>(Resource.Id.reception_Havale_price_val);
                _reception_havale_number_val = view.FindViewById<EditText>(Resource.Id.reception_havale_number_val);

                bank = view.FindViewById<Spinner>(Resource.Id.reception_Havale_banks);

                _reception_Havale_price_val.TextChanged += (sender, e) => RefreshSum();

                _btn_Havale_save.Click += Save_clicked;
                // Escape clears the text boxes and returns to add mode. The spinner and _BankID
                // keep the last bank.
                _btn_Havale_escape.Click += delegate { ClearForm(); isEditing = false; adapterPositionToEdit = -1; _btn_Havale_save.Text = "اضافه کردن"; };

                // The list is loaded once per view creation. The ArrayAdapter shows each account
                // through its ToString.
                banks = CLSHesabTree.GetAll(HesabTypes.Bank).ToList();

                ArrayAdapter spinnerArrayAdapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleSpinnerItem, banks);
                spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

                bank.Adapter = spinnerArrayAdapter;
                // Handlers are attached after the adapter is set, and every later selection
                // updates _BankID.
                bank.ItemSelected += Bank_ItemSelected;

                // OnCreate runs before OnCreateView, so rec is already set here in edit mode. This
                // lookup matches on HesabID, as the selection handler stores.
                if (rec != null && rec.BankID > 0)
                {
                    bank.SetSelection(banks.IndexOf(banks.Where(x => x.HesabID == rec.BankID).First()));
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void Bank_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Reads the spinner's current position, not the event's, and maps it to a HesabID
            // through the same list the adapter shows.
            _BankID = banks[bank.SelectedItemPosition].HesabID;
        }

        void Fill()
        {
            if (rec == null)
            {
                return;
            }
            Description = rec.Description;
            Price = rec.Price;
            Number = rec.Number;
            // _BankID is set directly from the record, even when that bank is missing from the
            // list.
            _BankID = rec.BankID;
            var bankHesab = new CLSHesabTree(HesabTypes.Bank, _BankID);
            // FindIndex returns -1 for a bank that is not listed. The spinner is then left
            // unchanged, while _BankID still holds the record's value.
            var bankIndex = banks.FindIndex(x => x.HesabID == _BankID);
            if (bankIndex >= 0)
                bank.SetSelection(bankIndex);
        }

        public decimal Price
        {
            get
            {
                try
                {
                    decimal result = 0;
                    // Commas are removed before parsing, so "2,000,000" becomes 2000000.
                    // Unparsable or empty text leaves 0, which CheckValidation rejects.
                    string temp = _reception_Havale_price_val.Text.Replace(",", "");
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
                    // Zero or a negative amount leaves the box empty. RefreshSum then shows "0
                    // ریال".
                    if (value <= 0)
                    {
                        _reception_Havale_price_val.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        _reception_Havale_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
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
                    // The getter always returns the current time and the setter does nothing, so
                    // each saved or edited transfer is dated at the moment Save is pressed.
                    return DateTime.Now;

                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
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
                    // The text goes through FixString from IXRIVAN.Classes.Misc and is then
                    // trimmed. A failure is logged and gives an empty string.
                    return _reception_Havale_description_val.Text.FixString().Trim();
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
                    _reception_Havale_description_val.SetText(value.ToString(), TextView.BufferType.Normal);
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
                    // The reference number is optional, because CheckValidation does not check it.
                    return _reception_havale_number_val.Text.FixString().Trim();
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
                    _reception_havale_number_val.SetText(value.ToString(), TextView.BufferType.Normal);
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
                // "N0" groups thousands using the current culture and drops decimals.
                _reception_Havale_horofi_lbl.Text = Price.ToString("N0") + " ریال";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        void Save_clicked(object sender, EventArgs e)
        {
            if (CheckValidation())
            {
                if (!isEditing)//new rec
                {
                    // Type is always 0 for transfers entered here.
                    rec = new CLSReceptionHavale()
                    {
                        Date = DateM,
                        BankID = _BankID,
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
                    rec.BankID = _BankID;
                    rec.Description = Description;
                    rec.Price = Price;
                    rec.Number = Number;
                    rec.Type = 0;
                    rec.Modified = DateTime.Now;
                }
                // Listeners get the record, whether it was an edit, and the row position given to
                // Edit (-1 otherwise), before the form is cleared.
                OnSave(new HavaleEventArgs(rec, isEditing, adapterPositionToEdit));
                ClearForm();
                isEditing = false;
                adapterPositionToEdit = -1;
                // The caption reset is posted to the button's queue, so it runs after the click
                // handling completes.
                _btn_Havale_save.Post(delegate
                {
                    _btn_Havale_save.Text = "اضافه کردن";
                });
            }
        }
        void OnSave(HavaleEventArgs checkEventArgs)
        {
            Save?.Invoke(this, checkEventArgs);
        }
        bool CheckValidation()
        {
            try
            {
                // The bank is checked before the amount, so a form missing both only reports the
                // bank.
                if (_BankID <=0)
                {
                    Toast.MakeText(Activity, "کد بانک مشخص نشده است", ToastLength.Short).Show();
                    bank.RequestFocus();
                    return false;
                }
                if (Price <= 0)
                {
                    Toast.MakeText(Activity, "مبلغ مشخص نشده", ToastLength.Short).Show();
                    _reception_Havale_price_val.RequestFocus();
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
        void ClearForm()
        {
            // Only the text widgets are reset. The chosen bank stays as the default for the next
            // entry.
            _reception_Havale_price_val.Text = "";
            _reception_Havale_description_val.Text = "";
            _reception_Havale_horofi_lbl.Text = "0 ریال";
            _reception_havale_number_val.Text = "";
        }
        /// <summary>
        /// Puts an already-shown form into edit mode for a list item. It needs the widgets and the
        /// bank list bound in OnCreateView.
        /// </summary>
        public void Edit(CLSReceptionHavale item, int adapterPosition)
        {
            System.Globalization.PersianCalendar _pCalender = new System.Globalization.PersianCalendar();
            rec = item;
            Fill();
            isEditing = true;
            adapterPositionToEdit = adapterPosition;
            _btn_Havale_save.Post(delegate
            {
                _btn_Havale_save.Text = "ویرایش";
            });


        }

        public override void OnDestroy()
        {

            // Releases the handlers, the record and the bank list, so nothing outlives the
            // destroyed fragment through these fields.
            Save = null;
            rec = null;
            banks = null;
            base.OnDestroy();
        }
    }
}
