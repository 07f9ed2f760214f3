/*
 * Shows and edits the receipt recorded against a sales invoice, where the hosting activity
 * implements IFactor and holds both the invoice and the receipt objects that this fragment reads
 * and writes through its Factor and Reception properties. OnCreateView binds the views, then
 * Populate uses the receipt's temp flag to either lock the form or add three tabbed entry
 * fragments (cash, havale, check) whose Save events feed the receipt's item lists and the
 * RecyclerView adapter. RefreshForm then fills the list, header fields and balance figures. Each
 * save or removal recomputes the displayed totals and writes the receipt back to the activity.
 * Most methods catch exceptions and log them through Loger and Firebase crash reporting instead of
 * letting them propagate.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Java.Util;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using System.Collections.Generic;
using IXRIVAN.Adapters;
using Android.Support.V7.Widget;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using Firebase.Crash;
using Android.Content;
using Android.Text;
using Android.Support.Design.Widget;
using IXRIVAN.Fragments.PaymentAndReception;

namespace IXRIVAN.Fragments.Factor
{
    /// <summary>
    /// Hosted only by an activity that implements IFactor, because every property casts Activity to
    /// it; IReception exposes the remove and edit entry points for receipt items.
    /// </summary>
    class FactorReceptionFragment : Fragment, IReception
    {
        #region Fields
        /// <summary>
        /// The four labels below show the invoice total, the receipt total and the customer balance
        /// before and after this receipt, all filled by SetReport.
        /// </summary>
        private PersianTextView factorSum;
        private PersianTextView receptionSum;
        private PersianTextView receptionPreviousRem;
        private PersianTextView receptionFutureRem;

        private EditText _reception_number_value;
        private TextView _reception_date_value;
        private TextView _reception_time_value;
        private TextView _reception_taraf_hesab_value;
        private EditText _reception_description_value;
        private Button _btn_reception_save;
        private Button _btn_reception_temp_save;
        private RecyclerView aghlamRecycler;
        private TabLayout tabs;
        private ViewPager tabsContent;

        /// <summary>
        /// The three entry fragments are created only when the receipt is still temporary, so they
        /// stay null for a final receipt.
        /// </summary>
        private ReceptionCashFragment naghd;
        private ReceptionHavaleFragment havale;
        private ReceptionCheckFragment check;
        private CardView receiptList;
        /// <summary>
        /// True when the stored receipt is not temporary; it switches the form to read-only and
        /// makes SetReport take balances from the invoice instead of the live account tree.
        /// </summary>
        private bool isFinal;
        private CardView receptionReceiptContainer;
        #endregion
        #region Events
        /// <summary>
        /// Order matters: Populate needs the views bound by Initialize and sets isFinal, which
        /// RefreshForm and SetReport read. Any exception is logged and the inflated view is still
        /// returned, so a failure leaves a partly filled form rather than a crash.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_factor_reception, container, false);
            try
            {
                Initialize(view);
                Populate();

                RefreshForm(true);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }

            return view;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
        }
        public static FactorReceptionFragment NewInstance()
        {
            return new FactorReceptionFragment();
        }

        /// <summary>
        /// Detaches the Save and TextChanged handlers so the entry fragments and the old EditText
        /// no longer call into this instance after its view is gone; Populate re-attaches them when
        /// the view is recreated.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (naghd != null)
                naghd.Save -= Naghd_Save;
            if (havale != null)
                havale.Save -= Havale_Save;
            if (check != null)
                check.Save -= Check_Save;
            _reception_number_value.TextChanged -= ID2_TextChanged;
        }

        
        #endregion
        #region Properties
        /// <summary>
        /// Reads the receipt held by the activity and, when it has no customer yet (IdCustomer 0 or
        /// less), fills in the invoice's HId and stores it back, for example IdCustomer 0 with HId
        /// 57 becomes 57. If the cast or access fails, an empty ClsReception is returned, so
        /// callers never receive null from here.
        /// </summary>
        public ClsReception Reception
        {
            get
            {
                try
                {
                    ClsReception ret = ((IFactor)Activity).Reception;
                    if (ret.IdCustomer <= 0)
                    {
                        ret.IdCustomer = Factor.HId;
                        ((IFactor)Activity).Reception = ret;
                    }
                    return ret;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return new ClsReception();
                }
            }
            // Writes the receipt back to the activity so that other parts of the activity see the
            // change; failures are only logged.
            set
            {
                try
                {
                    ((IFactor)Activity).Reception = value;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }
            }
        }
        /// <summary>
        /// فاکتور فروش
        /// </summary>
        public ClsPishFactor Factor
        {
            // Returns the invoice held by the activity, or a new empty ClsPishFactor if reading it
            // throws.
            get
            {
                try
                {
                    return ((IFactor)Activity).Factor;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                
                    FirebaseCrash.Report(ex);
                    return new ClsPishFactor();
                }
            }
            set
            {
                try
                {
                    ((IFactor)Activity).Factor = value;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);

                    FirebaseCrash.Report(ex);
                }
            }
        }
        /// <summary>
        /// شماره سند دریافت
        /// </summary>
        private int ID2
        {
            // Parses the number field; text that is empty or not an integer, such as "12a", yields
            // 0 because TryParse leaves ret at 0.
            get
            {
                try
                {
                    int ret;
                    int.TryParse(_reception_number_value.Text, out ret);
                    return ret;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return 0;
                }

            }
            // Zero or negative values clear the field instead of showing "0".
            set
            {
                try
                {
                    if (value <= 0) _reception_number_value.SetText("", TextView.BufferType.Normal);
                    else _reception_number_value.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }

            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only binds view references; it must run before any other method here touches a field.
        /// </summary>
        private void Initialize(View view)
        {
            //Bindings
            _reception_number_value = view.FindViewById<EditText>(Resource.Id.reception_number_value);
            _reception_date_value = view.FindViewById<TextView>(Resource.Id.reception_date_value);
            _reception_time_value = view.FindViewById<TextView>(Resource.Id.reception_time_value);
            _reception_taraf_hesab_value = view.FindViewById<TextView>(Resource.Id.reception_taraf_hesab);
            _reception_description_value = view.FindViewById<EditText>(Resource.Id.reception_description_value);
            receptionFutureRem = view.FindViewById<PersianTextView>(Resource.Id.reception_receiption_futurRem);
            receptionPreviousRem = view.FindViewById<PersianTextView>(Resource.Id.reception_receiption_previousRem);
            factorSum = view.FindViewById<PersianTextView>(Resource.Id.reception_factor_sum);
            receptionSum = view.FindViewById<PersianTextView>(Resource.Id.reception_receiption_sum);
            _btn_reception_save = view.FindViewById<Button>(Resource.Id.btn_reception_save);
            _btn_reception_temp_save = view.FindViewById<Button>(Resource.Id.btn_reception_temp_save);
            receiptList = view.FindViewById<CardView>(Resource.Id.receipt_list);
            tabs = view.FindViewById<TabLayout>(Resource.Id.reception_tabs);
            tabsContent = view.FindViewById<ViewPager>(Resource.Id.reception_tabsContent);
            receptionReceiptContainer = view.FindViewById<CardView>(Resource.Id.reception_receiption_container);

            aghlamRecycler = view.FindViewById<RecyclerView>(Resource.Id.receipt_list_recycler);
        }

        private void Populate()
        {
            try
            {
                // Computed once per view creation; later changes to the receipt's temp flag do not
                // update the mode until the view is rebuilt.
                isFinal = !Reception.IsTemp;
                aghlamRecycler.SetItemAnimator(new DefaultItemAnimator());
                aghlamRecycler.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));

                // A final receipt hides the entry container and disables number and description
                // editing, so no Save handlers are attached.
                if (isFinal)
                {
                    receptionReceiptContainer.Visibility = ViewStates.Gone;
                    _reception_number_value.Enabled = false;
                    _reception_description_value.Enabled = false;
                }
                else
                {
                    // Tab order here defines the indices EditReceptionItem uses: 0 cash, 1 havale,
                    // 2 check.
                    ViewPagerAdapter adapter = new ViewPagerAdapter(ChildFragmentManager);
                    naghd = ReceptionCashFragment.NewInstance(true);
                    havale = ReceptionHavaleFragment.NewInstance(true);
                    check = ReceptionCheckFragment.NewInstance();

                    adapter.AddFragment(naghd, "نقدی");
                    adapter.AddFragment(havale, "حواله");
                    adapter.AddFragment(check, "چک");

                    tabsContent.Adapter = adapter;
                    tabs.SetupWithViewPager(tabsContent);
                    // Removing before adding keeps each handler attached at most once even if
                    // Populate runs again on the same instances.
                    naghd.Save -= Naghd_Save;
                    naghd.Save += Naghd_Save;

                    havale.Save -= Havale_Save;
                    havale.Save += Havale_Save;

                    check.Save -= Check_Save;
                    check.Save += Check_Save;

                    // Lets typing in the number field copy the parsed value into the receipt's Id2
                    // through ID2_TextChanged.
                    _reception_number_value.TextChanged -= ID2_TextChanged;
                    _reception_number_value.TextChanged += ID2_TextChanged;

                }

                if (Reception.Id > 0 && !Reception.IsTemp)
                {
                    _btn_reception_save.Visibility = ViewStates.Invisible;
                    _btn_reception_temp_save.Visibility = ViewStates.Invisible;
                }
                else
                {
                    _btn_reception_save.Visibility = ViewStates.Invisible;
                    _btn_reception_temp_save.Visibility = ViewStates.Invisible;
                }

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
        /// <summary>
        /// Fills the totals and balances. For a temporary receipt the previous balance comes from
        /// the customer's account in ClsHesabTree and the future balance is previous plus invoice
        /// sum minus receipt sum, for example 1,000,000 + 250,000 - 100,000 = 1,150,000. For a
        /// final receipt both come from values stored on the invoice. "N0" prints whole numbers
        /// with group separators.
        /// </summary>
        private void SetReport()
        {
            try
            {
                factorSum.Text = Factor.Sum.ToString("N0");
                receptionSum.Text = Reception.Sum.ToString("N0");
                decimal futurRem;
                decimal previousRem;
                if (!isFinal)
                {
                    ClsHesabTree hesab = new ClsHesabTree(HesabTypes.Customers, Factor.HId);
                    previousRem = hesab.Account;
                    futurRem = previousRem + Factor.Sum - Reception.Sum;
                }
                else
                {
                    futurRem = Factor.AfterAccount;
                    previousRem = Factor.BeforeAccount;
                }
                receptionFutureRem.Text = futurRem.ToString("N0");
                receptionPreviousRem.Text = previousRem.ToString("N0");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);
            }
        }
        #region OnSave Events
        /// <summary>
        /// Handles a check saved from the check tab: a new check is appended to the receipt and the
        /// list, while an edited one is matched by Guid, removed and appended again, and its
        /// adapter row is replaced at the reported position.
        /// </summary>
        private void Check_Save(object sender, CheckEventArgs e)
        {
            try
            {
                var curAdapter = aghlamRecycler.GetAdapter() as ReceptionAddAdapter;
                var reception = Reception;

                // Guards against a receipt without a customer even though the Reception getter
                // already fills it in.
                if (reception.IdCustomer <= 0)
                    reception.IdCustomer = Factor.HId;

                if (!e.WasEditing)
                {
                    reception.ItemsCheck.Add(e.CheckReception);
                    curAdapter.Add(e.CheckReception);
                }
                else
                {
                    var post = reception.ItemsCheck.FirstOrDefault(x => x.Guid == e.CheckReception.Guid);
                    // Only when a matching check was found and removed is the edited one added
                    // back and the row updated; otherwise the lists stay unchanged.
                    if (reception.ItemsCheck.Remove(post))
                    {
                        reception.ItemsCheck.Add(e.CheckReception);
                        curAdapter.EditItem(e.CheckReception, e.AdapterPositionToEdit);
                    }
                }
                // Recomputes totals before storing the receipt; both read the same receipt object
                // obtained above.
                RefreshSum();

                // Shows the item list once it gets its first entry.
                if (receiptList.Visibility == ViewStates.Gone)
                    receiptList.Visibility = ViewStates.Visible;

                Reception = reception;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);
            }


        }

        /// <summary>
        /// Same flow as Check_Save but for havale items: append when new, replace by Guid and
        /// update the adapter row when edited, then refresh totals and store the receipt.
        /// </summary>
        private void Havale_Save(object sender, HavaleEventArgs e)
        {
            try
            {
                var curAdapter = aghlamRecycler.GetAdapter() as ReceptionAddAdapter;
                var reception = Reception;
                if (reception.IdCustomer <= 0)
                    reception.IdCustomer = Factor.HId;

                if (!e.WasEditing)
                {
                    reception.ItemsHavale.Add(e.HavaleReception);
                    curAdapter.Add(e.HavaleReception);
                }
                else
                {
                    var post = reception.ItemsHavale.FirstOrDefault(x => x.Guid == e.HavaleReception.Guid);
                    // Unmatched edits leave the havale list and the adapter untouched.
                    if (reception.ItemsHavale.Remove(post))
                    {
                        reception.ItemsHavale.Add(e.HavaleReception);
                        curAdapter.EditItem(e.HavaleReception, e.AdapterPositionToEdit);
                    }
                }
                RefreshSum();
                if (receiptList.Visibility == ViewStates.Gone)
                    receiptList.Visibility = ViewStates.Visible;
                Reception = reception;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);
            }


        }

        /// <summary>
        /// Same flow for cash items; unlike the other two handlers it does not set IdCustomer
        /// itself and relies on the Reception getter for that.
        /// </summary>
        private void Naghd_Save(object sender, CashEventArgs e)
        {
            try
            {
                var curAdapter = aghlamRecycler.GetAdapter() as ReceptionAddAdapter;
                var reception = Reception;
                if (!e.WasEditing)
                {
                    reception.ItemsNaghd.Add(e.CashReception);
                    curAdapter.Add(e.CashReception);
                }
                else
                {
                    var post = reception.ItemsNaghd.FirstOrDefault(x => x.Guid == e.CashReception.Guid);
                    // An edited cash item is re-added at the end of ItemsNaghd, while the adapter
                    // updates the row in place at AdapterPositionToEdit.
                    if (reception.ItemsNaghd.Remove(post))
                    {
                        reception.ItemsNaghd.Add(e.CashReception);
                        curAdapter.EditItem(e.CashReception, e.AdapterPositionToEdit);
                    }
                }
                RefreshSum();
                if (receiptList.Visibility == ViewStates.Gone)
                    receiptList.Visibility = ViewStates.Visible;
                Reception = reception;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);
            }


        }
        #endregion
        /// <summary>
        /// Builds a fresh ReceptionAddAdapter over all receipt items; the first call sets it, later
        /// calls swap it in with RecyclerView.SwapAdapter and false, so existing item views are not
        /// removed and recycled. On failure the user sees a toast with the error message.
        /// </summary>
        private void List_Reception_Details(bool firstTime)
        {
            try
            {
                if (firstTime)
                    aghlamRecycler.SetAdapter(new ReceptionAddAdapter(Activity, Reception.AllItems, isFinal, aghlamRecycler));
                else
                    aghlamRecycler.SwapAdapter(new ReceptionAddAdapter(Activity, Reception.AllItems, isFinal,aghlamRecycler), false);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);
                Toast.MakeText(Activity, "خطا در بارگذاری اطلاعات اقلام سند دریافت : " + ex.Message, ToastLength.Long).Show();
            }

        }

        /// <summary>
        /// Full redraw: item list first, then header fields and balances, then the description text
        /// from the receipt.
        /// </summary>
        private void RefreshForm(bool firstTime)
        {
            try
            {
                List_Reception_Details(firstTime);

                RefreshSum();
                
                _reception_description_value.SetText(Reception.Description, TextView.BufferType.Normal);
                _reception_description_value.Text = Reception.Description;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);

                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Writes the receipt number, date, time and customer name, then the balances. Setting the
        /// number text raises TextChanged, which copies the value back into Id2 when the handler is
        /// attached. The time is built from plain integers, so 9:05 shows as "9:5".
        /// </summary>
        private void RefreshSum()
        {
            try
            {
                _reception_number_value.SetText(Reception.Id2.ToString(), TextView.BufferType.Normal);
                _reception_date_value.SetText(Reception.DateSh, TextView.BufferType.Normal);
                _reception_time_value.SetText(Reception.Date.Hour + ":" + Reception.Date.Minute, TextView.BufferType.Normal);
                // Looks up the customer by the invoice's HId, not by the receipt's IdCustomer.
                _reception_taraf_hesab_value.Text = ClsCustomerDetail.GetCust(Factor.HId).FullName;
                SetReport();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Has no try block, so an exception from the property accessors is not caught here; the
        /// property getters and setters catch their own errors.
        /// </summary>
        private void ID2_TextChanged(object sender, TextChangedEventArgs e)
        {
            var res = Reception;
            res.Id2 = ID2;
            Reception = res;
        }
        /// <summary>
        /// Removes the given item from whichever of the three lists matches its runtime type,
        /// stores the receipt and redraws the totals. Items of any other type change nothing but
        /// still trigger the refresh. The adapter list is not changed here.
        /// </summary>
        public void RemoveReceptionItem(object item)
        {
            try
            {
                var res = Reception;
                if (item is ClsReceptionCheck)
                {
                    res.ItemsCheck.Remove(item as ClsReceptionCheck);
                }
                else if (item is ClsReceptionNaghd)
                {
                    res.ItemsNaghd.Remove(item as ClsReceptionNaghd);

                }
                else if (item is ClsReceptionHavale)
                {
                    res.ItemsHavale.Remove(item as ClsReceptionHavale);

                }
                // Stores the receipt before RefreshSum so that the totals read the updated lists.
                Reception = res;
                RefreshSum();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);
            }

        }
        /// <summary>
        /// Opens an existing item for editing: selects the tab matching its type, then hands the
        /// item and its list position to that tab's fragment, whose later Save event returns with
        /// WasEditing set. Tab indices depend on the order used in Populate, and the fragments
        /// exist only for a temporary receipt.
        /// </summary>
        public void EditReceptionItem(object item, int positionToEdit)
        {
            try
            {

                if (item is ClsReceptionCheck)
                {
                    tabs.GetTabAt(2).Select();
                    check.Edit(item as ClsReceptionCheck, positionToEdit);
                }
                else if (item is ClsReceptionNaghd)
                {
                    tabs.GetTabAt(0).Select();
                    naghd.Edit(item as ClsReceptionNaghd, positionToEdit);
                }
                else if (item is ClsReceptionHavale)
                {
                    tabs.GetTabAt(1).Select();
                    havale.Edit(item as ClsReceptionHavale, positionToEdit);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

                FirebaseCrash.Report(ex);
            }

        }

        #endregion
    }
}
