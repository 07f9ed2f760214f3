/*
 * Collects a cash amount, a description and a cash box for either a receipt or a payment, and
 * hands the finished record to listeners through the Save event instead of storing it here.
 * OnCreate loads the cash-box list and reads the mode and any record to edit from Arguments.
 * OnCreateView then binds the views, builds the spinner on that list and calls Fill to copy the
 * record into the form. Save_Clicked validates the input, builds or updates the record, raises
 * Save, then clears the form and returns to add mode. Edit lets the host switch an existing form
 * to editing a list item, and the two destroy overrides detach handlers and drop references.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using IXRIVAN.DAL;
using IXRIVAN.Classes.Misc;
using System.Linq;
using Firebase.Crash;
using System.Collections.Generic;

namespace IXRIVAN.Fragments.PaymentAndReception
{
    internal class ReceptionCashFragment : Fragment
    {
        /// <summary>
        /// HesabId of the chosen cash box. Fill and every spinner selection set it, and validation
        /// and both save paths read it. A value of zero or less means no box has been chosen, and
        /// CheckValidation rejects that.
        /// </summary>
        private int _SandoghID;

        private Button _btn_naghd_save;

        private Button _btn_naghd_escape;

        private EditText _reception_naghd_description_val;

        private TextView _reception_naghd_horofi_lbl;

        private EditText _reception_naghd_price_val;

        private Spinner sandogh;

        /// <summary>
        /// True while a save should update rec or pay in place instead of creating a new object.
        /// Each successful save clears it, and so does Escape.
        /// </summary>
        bool isEditing;
        /// <summary>
        /// List position of the item being edited, passed unchanged in CashEventArgs. -1 means the
        /// entry is new.
        /// </summary>
        int adapterPositionToEdit;
        /// <summary>
        /// Picks rec or pay in Fill and Save_Clicked. OnCreate defaults it to true when the
        /// argument is missing, but it stays false when Arguments itself is null.
        /// </summary>
        bool isReception;
        ClsReceptionNaghd rec;
        ClsPaymentNaghd pay;

        /// <summary>
        /// Loaded once in OnCreate. The spinner adapter is built on this list, so spinner positions
        /// are indexes into it.
        /// </summary>
        List<ClsHesabTree> sandoghs;
        public delegate void SaveEventHandler(object sender, CashEventArgs e);

        /// <summary>
        /// Raised once per valid save, carrying the record, the edit flag and the row position.
        /// </summary>
        public event SaveEventHandler Save;

        public ReceptionCashFragment() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ReceptionNaghdFragment, container, false);
            // The views must be bound before Fill runs, because Fill writes through the Price and
            // Description properties into these views.
            FindObjectsAndHandleEvents(view);
            Fill();
            return view;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Loaded here, before OnCreateView, because the adapter and the initial selection in
            // FindObjectsAndHandleEvents read this list.
            sandoghs = ClsHesabTree.GetAll(HesabTypes.Sandogh).ToList();

            if (Arguments != null)
            {
                isEditing = Arguments.GetBoolean("isEditing");
                isReception = Arguments.GetBoolean("isReception",true);
                if (isEditing)
                {
                    // Only the record that matches the mode is deserialized. The other one stays
                    // null, and Fill and the initial spinner selection test for that.
                    if(isReception)rec = JsonConvert.DeserializeObject<ClsReceptionNaghd>(Arguments.GetString("receptionForEdit"));
                    else pay = JsonConvert.DeserializeObject<ClsPaymentNaghd>(Arguments.GetString("paymentForEdit"));
                }
                adapterPositionToEdit = -1;
            }
        }

        /// <summary>
        /// Add-mode factory. OnCreate leaves rec and pay null, so Fill returns at once and the form
        /// starts empty.
        /// </summary>
        public static ReceptionCashFragment NewInstance(bool isReception)
        {
            var fragment = new ReceptionCashFragment {Arguments = new Bundle()};
            fragment.Arguments.PutBoolean("isEditing", false);
            fragment.Arguments.PutBoolean("isReception", isReception);
            return fragment;
        }

        /// <summary>
        /// Edit-mode factory. It takes a ClsReceptionNaghd even when isReception is false, and it
        /// stores it under "receptionForEdit" or "paymentForEdit", matching the key OnCreate reads
        /// for isReception.
        /// </summary>
        public static ReceptionCashFragment NewInstance(ClsReceptionNaghd rec,bool isReception)
        {
            var fragment = new ReceptionCashFragment {Arguments = new Bundle()};
            fragment.Arguments.PutBoolean("isEditing", true);
            fragment.Arguments.PutBoolean("isReception", isReception);
            fragment.Arguments.PutString(isReception ? "receptionForEdit" : "paymentForEdit", JsonConvert.SerializeObject(rec));
            return fragment;
        }
        private void FindObjectsAndHandleEvents(View view)
        {
            try
            {
                _btn_naghd_save = view.FindViewById<Button>(Resource.Id.btn_naghd_save);
                _btn_naghd_escape = view.FindViewById<Button>(Resource.Id.btn_naghd_escape);
                _reception_naghd_description_val = view.FindViewById<EditText>(Resource.Id.reception_naghd_desciption_val);
                _reception_naghd_horofi_lbl = view.FindViewById<TextView>(Resource.Id.reception_naghd_horofi_lbl);
                _reception_naghd_price_val = view.FindViewById<EditText>(Resource.Id.reception_naghd_price_val);
                sandogh = view.FindViewById<Spinner>(Resource.Id.sandogh);
                // Every change to the amount reformats the label. For example, typing 1500000
                // shows it with the culture's group separators, such as 1,500,000, followed by the
                // currency word.
                _reception_naghd_price_val.TextChanged +=
                    (sender, e) =>
                        {
                            RefreshSum();
                        };
                _btn_naghd_save.Click += Save_Clicked;
                // Escape empties the fields and returns the form to add mode.
                _btn_naghd_escape.Click += (sender, e) => { ClearForm(); isEditing = false; adapterPositionToEdit = -1; _btn_naghd_save.Text = "اضافه کردن"; };
                // Positions in this adapter match indexes in sandoghs, and Sandogh_ItemSelected
                // depends on that.
                ArrayAdapter arrayAdapter = new ArrayAdapter(Activity, Resource.Layout.SpinnerItem, sandoghs);
                arrayAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropDownItem);
                sandogh.Adapter = arrayAdapter;
                sandogh.ItemSelected += Sandogh_ItemSelected;
                // First throws if the stored cash box HesabId is not in the loaded list. The catch
                // below then logs it, and the selection stays at its default.
                if (rec != null && rec.IdSandogh > 0)
                    sandogh.SetSelection(sandoghs.IndexOf(sandoghs.First(x => x.HesabId == rec.IdSandogh)));
                else if (pay != null && pay.IdSandogh > 0)
                    sandogh.SetSelection(sandoghs.IndexOf(sandoghs.First(x => x.HesabId == pay.IdSandogh)));
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        /// <summary>
        /// Copies rec or pay, whichever the mode selects, into the form and the spinner. When that
        /// record is null it returns without touching anything. A stored price of zero or less
        /// shows as an empty amount field.
        /// </summary>
        private void Fill()
        {
            if (isReception)
            {
                if(rec == null)return;
                Price = rec.Price;
                Description = rec.Description;
                _SandoghID = rec.IdSandogh;
                if (!isEditing)
                    new ClsHesabTree(HesabTypes.Sandogh, _SandoghID);
                else new ClsHesabTree(HesabTypes.Sandogh, rec.IdSandogh);
            }

            else
            {
                if(pay == null)return;
                Price = pay.Price;
                Description = pay.Description;
                _SandoghID = pay.IdSandogh;
                if (!isEditing)
                    new ClsHesabTree(HesabTypes.Sandogh, _SandoghID);
                else new ClsHesabTree(HesabTypes.Sandogh, pay.IdSandogh);
            }
            // FindIndex gives -1 for a cash box that is not in the list, and the spinner then
            // keeps its current selection.
            var sandoghIndex = sandoghs.FindIndex(x => x.HesabId == _SandoghID);
            if (sandoghIndex >= 0)
                sandogh.SetSelection(sandoghIndex);
        }

        /// <summary>
        /// Takes the spinner position and maps it through a newly loaded cash-box list. This relies
        /// on GetAll returning the boxes in the same order as the list the adapter was built on.
        /// </summary>
        private void Sandogh_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var sandoghs = ClsHesabTree.GetAll(HesabTypes.Sandogh);
            _SandoghID =
                sandoghs[sandogh.SelectedItemPosition].HesabId;
        }

        public decimal Price
        {
            get
            {
                try
                {
                    var price = decimal.Zero;
                    // Commas are removed before parsing, so grouped input such as 1,250,000 reads
                    // as 1250000. Text that still fails to parse gives zero, which CheckValidation
                    // rejects.
                    decimal.TryParse(_reception_naghd_price_val.Text.Replace(",", ""), out price);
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
                    // Zero or a negative value leaves the field blank instead of showing 0.
                    // RefreshSum then brings the label into step with the field.
                    if (value <= 0)
                        _reception_naghd_price_val.SetText("", TextView.BufferType.Normal);
                    else _reception_naghd_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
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
        /// Always returns the current time, and the setter ignores its value. Receipts saved here
        /// are therefore dated at the moment of saving.
        /// </summary>
        public DateTime DateM
        {
            get { return DateTime.Now; }
            set { }
        }

        public string Description
        {
            get
            {
                try
                {
                    return _reception_naghd_description_val.Text.FixString().Trim();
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
                    _reception_naghd_description_val.SetText(value.ToString(), TextView.BufferType.Normal);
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
                // Reads Price back from the field instead of taking a value. Unparsable text
                // therefore shows as 0.
                _reception_naghd_horofi_lbl.Text = Price.ToString("N0") + " ریال";
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        private void Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                // On invalid input nothing changes: CheckValidation shows its message, and the
                // form keeps its contents and its mode.
                if (CheckValidation())
                {
                    if(isReception)SaveReception();
                    else SavePayment();
                    // Clearing and resetting happen only after Save has been raised, so listeners
                    // receive the filled record together with the old edit flag and position.
                    ClearForm();
                    isEditing = false;
                    adapterPositionToEdit = -1;
                    // The label change is posted to the button's message queue instead of being
                    // set directly.
                    _btn_naghd_save.Post(() => _btn_naghd_save.Text = "اضافه کردن");
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// In add mode a new ClsReceptionNaghd replaces rec, so each add sends a different object.
        /// In edit mode the object that came from Edit or from Arguments is updated in place and
        /// sent again. IdSanad is reset to 0 in both cases.
        /// </summary>
        private void SaveReception()
        {
            if (!isEditing)
            {
                rec = new ClsReceptionNaghd
                {
                    DateM = DateM,
                    Description = Description,
                    IdSandogh = _SandoghID,
                    Price = Price,
                    Modified = DateTime.Now,
                    IdSanad = 0
                };
            }
            else
            {
                rec.DateM = DateM;
                rec.Description = Description;
                rec.IdSandogh = _SandoghID;
                rec.Price = Price;
                rec.Modified = DateTime.Now;
                rec.IdSanad = 0;
            }
            OnSave(new CashEventArgs(rec, isEditing, adapterPositionToEdit));
        }

        /// <summary>
        /// Follows the same add/edit split as SaveReception, but sets no date and no IdSanad on the
        /// payment.
        /// </summary>
        private void SavePayment()
        {
            if(!isEditing)pay = new ClsPaymentNaghd
            {
                Description = Description,
                IdSandogh = _SandoghID,
                Price = Price,
                Modified = DateTime.Now
            };
            else
            {
                pay.Description = Description;
                pay.IdSandogh = _SandoghID;
                pay.Price = Price;
                pay.Modified = DateTime.Now;
            }
            OnSave(new CashEventArgs(pay, isEditing, adapterPositionToEdit));
        }

        private void OnSave(CashEventArgs cashEventArgs)
        {
            Save?.Invoke(this, cashEventArgs);
        }

        /// <summary>
        /// Leaves the spinner and _SandoghID on the last cash box, so the next entry reuses it.
        /// </summary>
        private void ClearForm()
        {
            _reception_naghd_description_val.Text = "";
            _reception_naghd_horofi_lbl.Text = "0 ریال";
            _reception_naghd_price_val.Text = "";
        }

        /// <summary>
        /// Checks the cash box first and then the amount. It stops at the first failure and moves
        /// focus to the control that failed.
        /// </summary>
        private bool CheckValidation()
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
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
                return false;
            }
        }

        /// <summary>
        /// Fill runs before adapterPositionToEdit is set; it reselects the spinner on the item's
        /// cash box.
        /// </summary>
        public void Edit(ClsReceptionNaghd item,int adapterPosition)
        {
            rec = item;
            isEditing = true;
            Fill();
            adapterPositionToEdit = adapterPosition;
            _btn_naghd_save.Post(() => _btn_naghd_save.Text = "ویرایش");
        }

        /// <summary>
        /// Works like the receipt overload but fills the form from pay. It does not change
        /// isReception, so Fill and Save use pay only if the fragment was created for payments.
        /// </summary>
        public void Edit(ClsPaymentNaghd item, int adapterPosition)
        {
            pay = item;
            isEditing = true;
            Fill();
            adapterPositionToEdit = adapterPosition;
            _btn_naghd_save.Post(() => _btn_naghd_save.Text = "ویرایش");
        }

        /// <summary>
        /// Removes every Save subscriber, so the fragment no longer holds references to its
        /// listeners after it ends.
        /// </summary>
        public override void OnDestroy()
        {
            rec = null;
            Save = null;
            sandogh = null;
            sandoghs?.Clear();
            sandoghs = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Only the handlers bound to named methods are detached. After the view fields are nulled,
        /// calls to Price or Description fall into their catch blocks and return zero or empty.
        /// </summary>
        public override void OnDestroyView()
        {
            sandogh.ItemSelected -= Sandogh_ItemSelected;
            _btn_naghd_save.Click -= Save_Clicked;

            _btn_naghd_save = _btn_naghd_escape = null;
            _reception_naghd_description_val = _reception_naghd_price_val = null;
            _reception_naghd_horofi_lbl = null;
            base.OnDestroyView();
        }
    }
}
