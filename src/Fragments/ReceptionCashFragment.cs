/*
 * A form for one naghd receipt line: a price, a description and a sandogh account picked from a
 * spinner. Save_Clicked validates the input, builds a new CLSReceptionNaghd or updates the one
 * being edited, and raises Save with a CashEventArgs holding the item, the edit flag and the
 * adapter position; it then resets the form. Edit mode starts either from NewInstance(rec)
 * arguments at creation or later through Edit. isEditing, rec and adapterPositionToEdit carry that
 * mode between calls, and both the escape button and a successful save reset them.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using System;
using System.Linq;

namespace IXRIVAN.Fragments
{
    class ReceptionCashFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Set by the spinner selection and by Fill; CheckValidation rejects any value of 0 or
        /// less.
        /// </summary>
        int _SandoghID;

        Button _btn_naghd_save;
        Button _btn_naghd_escape;
        EditText _reception_naghd_description_val;
        TextView _reception_naghd_horofi_lbl;
        EditText _reception_naghd_price_val;
        Spinner sandogh;

        bool isEditing;
        int adapterPositionToEdit;
        /// <summary>
        /// The item being edited, or the last one saved; Save_Clicked replaces it when not editing
        /// and changes it in place when editing.
        /// </summary>
        CLSReceptionNaghd rec;

        public event SaveEventHandler Save;

        public ReceptionCashFragment()
        {}

        /// <summary>
        /// FindObjectsAndHandleEvents must run first, because Fill writes into the views it binds.
        /// </summary>
        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ReceptionNaghd, container, false);
            FindObjectsAndHandleEvents(view);
            Fill();

            return view;
        }

        /// <summary>
        /// Arguments must already be set, as both NewInstance overloads do. Editing starts with
        /// position -1 because no adapter position comes with the arguments.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            isEditing = Arguments.GetBoolean("isEditing");

            if (isEditing)
            {
                rec = JsonConvert.DeserializeObject<CLSReceptionNaghd>(Arguments.GetString("receptionForEdit"));
            }
            adapterPositionToEdit = -1;
        }

        public static ReceptionCashFragment NewInstance()
        {
            var frag = new ReceptionCashFragment();
            Bundle arg = new Bundle();
            arg.PutBoolean("isEditing",false);
            frag.Arguments = arg;
            return frag;
        }

        public static ReceptionCashFragment NewInstance(CLSReceptionNaghd rec)
        {
            var frag = new ReceptionCashFragment();
            Bundle arg = new Bundle();
            arg.PutBoolean("isEditing", true);
            // The item goes into the bundle as JSON, so OnCreate works on a deserialized copy, not
            // on the caller's object.
            arg.PutString("receptionForEdit", JsonConvert.SerializeObject(rec));
            frag.Arguments = arg;
            return frag;
        }

        void FindObjectsAndHandleEvents(View view)
        {
            try
            {
                _btn_naghd_save = view.FindViewById<Button>(Resource.Id.btn_reception_naghd_save);
                _btn_naghd_escape = view.FindViewById<Button>(Resource.Id.btn_reception_naghd_escape);
                _reception_naghd_description_val = view.FindViewById<EditText>(Resource.Id.reception_naghd_description_value);
                _reception_naghd_horofi_lbl = view.FindViewById<TextView>(Resource.Id.reception_naghd_horofi_value);
                _reception_naghd_price_val = view.FindViewById<EditText>(Resource.Id.reception_naghd_price_value);
                sandogh = view.FindViewById<Spinner>(Resource.Id.reception_naghd_sandogh_value);
                // Each change to the price text updates the amount label through RefreshSum.
                _reception_naghd_price_val.TextChanged += (sender, e) => { RefreshSum(); };
                _btn_naghd_save.Click += Save_Clicked;
                // Escape drops any edit in progress and puts the form back into add mode.
                _btn_naghd_escape.Click += (sender, e) => { ClearForm(); isEditing = false; adapterPositionToEdit = -1; _btn_naghd_save.Text = "اضافه کردن"; };

                var user = new CLSUser(LoginInfo.GetUserAccId());

                // The spinner holds every sandogh account in the order GetAll returns them, and
                // Sandogh_ItemSelected depends on that same order.
                var _SandoghItems = CLSHesabTree.GetAll(HesabTypes.Sandogh).ToList();
                var adapter = new ArrayAdapter(Activity, Resource.Layout.Bank_Cart_Row, _SandoghItems);
                adapter.SetDropDownViewResource(Resource.Layout.Bank_Cart_Row_Dropdown);
                sandogh.Adapter = adapter;
                sandogh.ItemSelected += Sandogh_ItemSelected;
                // Preselects the edited item's account; if no account has that HesabID, First
                // throws, and the catch below logs it.
                if (rec != null && rec.IDSandogh > 0)
                {
                    {
                        sandogh.SetSelection(_SandoghItems.IndexOf(_SandoghItems.Where(x => x.HesabID == rec.IDSandogh).First()));
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }


        }

        /// <summary>
        /// Copies the held item into the fields; with no item it does nothing. The Price setter
        /// also refreshes the amount label.
        /// </summary>
        void Fill()
        {
            if (rec == null)
                return;

            Price = rec.Price;
            Description = rec.Description;
            _SandoghID = rec.IDSandogh;
            if(!isEditing)
            {
                var san = new CLSHesabTree(HesabTypes.Sandogh, _SandoghID);               
            }
            else
            {
                var san = new CLSHesabTree(HesabTypes.Sandogh, rec.IDSandogh);
            }
        }

        /// <summary>
        /// Maps the spinner position back to a HesabID by reloading the account list, which assumes
        /// the list still has the order used to fill the spinner.
        /// </summary>
        private void Sandogh_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var _SandoghItems = CLSHesabTree.GetAll(HesabTypes.Sandogh);
            _SandoghID = _SandoghItems[sandogh.SelectedItemPosition].HesabID;
        }
       

        #region Properties
        /// <summary>
        /// Strips commas before parsing, so "1,250,000" reads as 1250000; empty or invalid text
        /// gives 0. The setter clears the field for any value of 0 or less.
        /// </summary>
        public decimal Price
        {
            get
            {
                try
                {
                    var _price = 0m;
                    var value = _reception_naghd_price_val.Text.Replace(",","");
                    decimal.TryParse(value, out _price);
                    return _price;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0M;
                }
            }
            set
            {
                try
                {
                    if (value <= 0)
                        _reception_naghd_price_val.SetText("", TextView.BufferType.Normal);
                    else
                        _reception_naghd_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
                    RefreshSum();
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }

        /// <summary>
        /// Always returns the current time; assigned values are ignored.
        /// </summary>
        public DateTime DateM
        {
            get { return DateTime.Now; }
            set { }
        }

        /// <summary>
        /// Returns the description after Text.FixString and trimming, or "" on failure.
        /// </summary>
        public string Description
        {
            get
            {
                try
                {
                    return Classes.Misc.Text.FixString(_reception_naghd_description_val.Text).Trim();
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
                    _reception_naghd_description_val.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }
        #endregion

        void RefreshSum()
        {
            try
            {
                // Shows the price with N0 grouping followed by the currency word.
                _reception_naghd_horofi_lbl.Text = Price.ToString("N0") + " ریال";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// In edit mode the same rec object is changed and sent in the event, so the receiver gets
        /// the updated instance. The form is reset only after OnSave returns, and the button label
        /// is restored through Post.
        /// </summary>
        void Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (CheckValidation())
                {
                    if(!isEditing)
                    {
                        rec = new CLSReceptionNaghd
                        {
                            DateM = DateM,
                            Description = Description,
                            IDSandogh = _SandoghID,
                            Price = Price,
                            Modified = DateTime.Now,
                            IDSanad = 0
                        };
                    }
                    else
                    {
                        rec.DateM = DateM;
                        rec.Description = Description;
                        rec.IDSandogh = _SandoghID;
                        rec.Price = Price;
                        rec.Modified = DateTime.Now;
                        rec.IDSanad = 0;
                    }
                    
                    OnSave(new CashEventArgs(rec, isEditing, adapterPositionToEdit));
                    ClearForm();
                    isEditing = false;
                    adapterPositionToEdit = -1; 
                    _btn_naghd_save.Post(() => { _btn_naghd_save.Text = "اضافه کردن"; });
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// With no subscriber the save is dropped silently.
        /// </summary>
        private void OnSave(CashEventArgs cashEventArgs)
        {
            if (Save != null)
                Save(this, cashEventArgs);
        }

        /// <summary>
        /// Clearing the price text fires TextChanged and so RefreshSum. The spinner and _SandoghID
        /// are left as they are, so the next item keeps the same account.
        /// </summary>
        void ClearForm()
        {
            _reception_naghd_description_val.Text =  "";
            _reception_naghd_horofi_lbl.Text = "0 ریال";
            _reception_naghd_price_val.Text = "";
        }

        /// <summary>
        /// Checks the account first and then the price; the first failure shows a toast, focuses
        /// the field and returns false.
        /// </summary>
        bool CheckValidation()
        {
            try
            {
                if (_SandoghID <= 0)
                {
                    Toast.MakeText(Activity, "کد صندوق مشخص نشده است", ToastLength.Short).Show();
                    sandogh.RequestFocus();
                    return false;
                }

                if (Price <= 0)
                {
                    Toast.MakeText(Activity, "مبلغ مشخص نشده", ToastLength.Short).Show();
                    _reception_naghd_price_val.RequestFocus();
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

        #region توابع عمومی کلاس
        /// <summary>
        /// Called by the parent to load an existing item; adapterPosition is stored after Fill and
        /// sent back in the next Save event.
        /// </summary>
        public void Edit(CLSReceptionNaghd item, int adapterPosition)
        {
            rec = item;
            isEditing = true;
            Fill();
            adapterPositionToEdit = adapterPosition;
            _btn_naghd_save.Post(() => { _btn_naghd_save.Text = "ویرایش"; });
        }
        #endregion

        /// <summary>
        /// Clearing Save detaches the parent's handler, so nothing is raised after the fragment is
        /// destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            rec = null;
            Save = null;
            sandogh = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Drops the view references once the view hierarchy is gone.
        /// </summary>
        public override void OnDestroyView()
        {
            _btn_naghd_save = _btn_naghd_escape = null;
            _reception_naghd_description_val = _reception_naghd_price_val = null;
            _reception_naghd_horofi_lbl = null;
            base.OnDestroyView();
        }

        public delegate void SaveEventHandler(object sender, CashEventArgs e);
    }
}
