/*
 * Shows a reception document linked to the current factor and lets the user add, edit and remove
 * its items. The reception and the factor both live on the host activity and are reached through
 * the IFactor cast in the Reception and Factor properties, so each change reads that object, edits
 * it and writes it back. OnCreateView binds the views, Populate picks final or editable mode from
 * Reception.ISTemp, and RefreshForm builds the item list and the totals. In editable mode, three
 * child fragments in a ViewPager raise Save events, which are merged into the matching item list
 * and the recycler adapter, while RemoveReceptionItem and EditReceptionItem give outside callers a
 * way to drop an item or send it to its tab for editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using IXRIVAN.Adapters;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Fragments
{
    class FactorReceptionFragment : Android.Support.V4.App.Fragment, IReception
    {
        PersianTextView factorSum;
        PersianTextView receptionSum;
        PersianTextView receptionPreviousRem;
        PersianTextView receptionFutureRem;
        EditText _reception_number_value;
        TextView _reception_date_value;
        TextView _reception_time_value;
        TextView _reception_taraf_hesab_value;
        EditText _reception_description_value;
        Button _btn_reception_save;
        Button _btn_reception_temp_save;
        RecyclerView aghlamRecycler;
        Android.Support.Design.Widget.TabLayout tabs;
        ViewPager tabsContent;
        /// <summary>
        /// naghd, havale and check are assigned only in the editable branch of Populate, so they
        /// stay null when the reception is final.
        /// </summary>
        ReceptionCashFragment naghd;
        ReceptionHavaleFragment havale;
        ReceptionCheckFragment check;
        CardView receiptList;
        /// <summary>
        /// Set from Reception.ISTemp in Populate and passed to every Reception_add_Adapter built in
        /// List_Reception_Details.
        /// </summary>
        bool isFinal = false;
        CardView receptionReceiptContainer;

        /// <summary>
        /// The order matters: Initialize must bind the fields before Populate uses them, and
        /// Populate must set isFinal before RefreshForm builds the adapter with it. Any exception
        /// is logged and the view is still returned, possibly only partly set up.
        /// </summary>
        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ReceptionItems, container, false);
            try
            {
                Initialize(view);
                Populate();
                RefreshForm(true);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }

            return view;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// No arguments bundle is attached, because all state is read from the host activity.
        /// </summary>
        public static FactorReceptionFragment NewInstance()
        {
            var frag = new FactorReceptionFragment();
            return frag;
        }

        private void Initialize(View view)
        {
            _reception_number_value = (EditText)view.FindViewById(Resource.Id.reception_number_value);
            _reception_date_value = (TextView)view.FindViewById(Resource.Id.reception_date_value);
            _reception_time_value = (TextView)view.FindViewById(Resource.Id.reception_time_value);
            _reception_taraf_hesab_value = (TextView)view.FindViewById(Resource.Id.reception_taraf_hesab_value);
            _reception_description_value = (EditText)view.FindViewById(Resource.Id.reception_description_value);
            receptionFutureRem = view.FindViewById<PersianTextView>(Resource.Id.reception_rem_value);
            receptionPreviousRem = view.FindViewById<PersianTextView>(Resource.Id.reception_previous_rem_value);
            factorSum = view.FindViewById<PersianTextView>(Resource.Id.factor_sum_value);
            receptionSum = view.FindViewById<PersianTextView>(Resource.Id.reception_sum_value);
            _btn_reception_save = (Button)view.FindViewById(Resource.Id.btn_reception_save);
            _btn_reception_temp_save = (Button)view.FindViewById(Resource.Id.btn_reception_temp_save);
            receiptList = view.FindViewById<CardView>(Resource.Id.receipt_list_container);
            tabs = view.FindViewById<Android.Support.Design.Widget.TabLayout>(Resource.Id.reception_tab_layout);
            tabsContent = view.FindViewById<ViewPager>(Resource.Id.reception_tab_layout_content);
            receptionReceiptContainer = view.FindViewById<CardView>(Resource.Id.reception_receipt_container);
            aghlamRecycler = view.FindViewById<RecyclerView>(Resource.Id.reception_items);
        }

        private void Populate()
        {
            // A non-temporary reception is final: its number and description are locked and the
            // receipt-entry tabs are hidden.
            isFinal = !Reception.ISTemp;

            if (isFinal)
            {
                aghlamRecycler.SetItemAnimator(new DefaultItemAnimator());
                aghlamRecycler.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));

                receptionReceiptContainer.Visibility = ViewStates.Gone;
                _reception_number_value.Enabled = false;
                _reception_description_value.Enabled = false;
            }
            else
            {
                aghlamRecycler.SetItemAnimator(new DefaultItemAnimator());
                aghlamRecycler.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));

                // ChildFragmentManager nests the three tab fragments inside this fragment, and the
                // tab order here fixes the indices used by EditReceptionItem (0, 1, 2).
                var adapter = new ViewPagerAdapter(this.ChildFragmentManager);
                naghd = ReceptionCashFragment.NewInstance();
                havale = ReceptionHavaleFragment.NewInstance();
                check = ReceptionCheckFragment.NewInstance();
                adapter.AddFragment(naghd, "نقدی");
                adapter.AddFragment(havale, "حواله");
                adapter.AddFragment(check, "چک");
                tabsContent.Adapter = adapter;
                tabs.SetupWithViewPager(tabsContent);

                // Removing each handler before adding it keeps the handler attached at most once.
                naghd.Save -= Naghd_Save;
                naghd.Save += Naghd_Save;
                
                havale.Save -= Havale_Save;
                havale.Save += Havale_Save;

                check.Save -= Check_Save;
                check.Save += Check_Save;

                // Edits to the number field are copied into Reception.ID2 through ID2_TextChanged;
                // this link exists only in editable mode.
                _reception_number_value.TextChanged -= ID2_TextChanged;
                _reception_number_value.TextChanged += ID2_TextChanged;
            }

            // In both branches the save and temp-save buttons end up invisible.
            if (Reception.ID > 0 && !Reception.ISTemp)
            {
                this._btn_reception_save.Visibility = ViewStates.Invisible;
                this._btn_reception_temp_save.Visibility = ViewStates.Invisible;

            }
            else
            {
                this._btn_reception_save.Visibility = ViewStates.Invisible;
                this._btn_reception_temp_save.Visibility = ViewStates.Invisible;
            }

        }

        /// <summary>
        /// In final mode the balances come from the stored factor values. Otherwise the previous
        /// balance is read from the customer account, and the new one is previous + factor sum −
        /// reception sum; for example, 1,000,000 + 500,000 − 300,000 shows 1,200,000. All values
        /// are formatted with N0 grouping.
        /// </summary>
        private void SetReport()
        {
            factorSum.Text = Factor.Sum.ToString("N0");
            receptionSum.Text = Reception.Sum.ToString("N0");
            decimal forSHow;
            decimal BehalfToShow;

            if (isFinal)
            {

                forSHow = Factor.AfterAccount;
                BehalfToShow = Factor.BeforeAccount;

            }
            else
            {

                var cust = new CLSHesabTree(HesabTypes.Customers, Factor.HID);
                BehalfToShow = cust.Account;
                forSHow = (BehalfToShow + Factor.Sum - Reception.Sum);
            }

            receptionFutureRem.Text = forSHow.ToString("N0");
            receptionPreviousRem.Text = BehalfToShow.ToString("N0");

        }

        /// <summary>
        /// Merges a check item from the check tab. A new item is appended to both the reception
        /// list and the adapter. An edited item is matched by Guid, removed, and appended again at
        /// the end of the list, while the adapter replaces it in place at AdapterPositionToEdit. If
        /// Remove reports false, neither the list nor the adapter changes.
        /// </summary>
        private void Check_Save(object sender, CheckEventArgs e)
        {
            var adapter = aghlamRecycler.GetAdapter() as Reception_add_Adapter;
            var rec = Reception;
            if (rec.IDCustomer <= 0)
            {
                rec.IDCustomer = Factor.HID;
            }
            if (!e.WasEditing)
            {
                rec.ItemsCheck.Add(e.CheckReception);
                adapter.Add(e.CheckReception);
            }
            else
            {
                var item = rec.ItemsCheck.Where(x => x.Guid == e.CheckReception.Guid).FirstOrDefault();
                var isDeleted = rec.ItemsCheck.Remove(item);
                if (isDeleted)
                {
                    rec.ItemsCheck.Add(e.CheckReception);
                    adapter.EditItem(e.CheckReception, e.AdapterPositionToEdit);
                }
            }
            RefreshSum();
            // Shows the item list card once it has at least one entry.
            if (receiptList.Visibility == ViewStates.Gone)
            {
                receiptList.Visibility = ViewStates.Visible;
            }
            Reception = rec;
        }

        /// <summary>
        /// Same flow as Check_Save, applied to ItemsHavale and havale items.
        /// </summary>
        private void Havale_Save(object sender, HavaleEventArgs e)
        {
            var adapter = aghlamRecycler.GetAdapter() as Reception_add_Adapter;
            var rec = Reception;
            if (rec.IDCustomer <= 0)
            {
                rec.IDCustomer = Factor.HID;
            }
            if (!e.WasEditing)
            {
                rec.ItemsHavale.Add(e.HavaleReception);
                adapter.Add(e.HavaleReception);
            }
            else
            {
                var item = rec.ItemsHavale.Where(x => x.Guid == e.HavaleReception.Guid).FirstOrDefault();
                var isDeleted = rec.ItemsHavale.Remove(item);
                if (isDeleted)
                {
                    rec.ItemsHavale.Add(e.HavaleReception);
                    adapter.EditItem(e.HavaleReception, e.AdapterPositionToEdit);
                }
            }
            RefreshSum();
            if (receiptList.Visibility == ViewStates.Gone)
            {
                receiptList.Visibility = ViewStates.Visible;
            }
            Reception = rec;
        }

        /// <summary>
        /// Same flow as Check_Save for ItemsNaghd, but with no IDCustomer default here; the
        /// Reception getter fills IDCustomer from Factor.HID anyway.
        /// </summary>
        private void Naghd_Save(object sender, CashEventArgs e)
        {

            var adapter = aghlamRecycler.GetAdapter() as Reception_add_Adapter;
            var rec = Reception;
            if (!e.WasEditing)
            {
                rec.ItemsNaghd.Add(e.CashReception);
                adapter.Add(e.CashReception);
            }
            else
            {
                var item = rec.ItemsNaghd.Where(x => x.Guid == e.CashReception.Guid).FirstOrDefault();
                var isDeleted = rec.ItemsNaghd.Remove(item);
                if (isDeleted)
                {
                    rec.ItemsNaghd.Add(e.CashReception);
                    adapter.EditItem(e.CashReception, e.AdapterPositionToEdit);
                }
            }
            RefreshSum();
            if (receiptList.Visibility == ViewStates.Gone)
            {
                receiptList.Visibility = ViewStates.Visible;
            }
            Reception = rec;
        }

        /// <summary>
        /// Builds a new adapter over Reception.ALLItems each time. The first call sets it; later
        /// calls swap it in with removeAndRecycleExistingViews set to false. A load failure is
        /// logged and shown in a toast.
        /// </summary>
        void List_Reception_Details(bool firstTime)
        {
            try
            {
                if (firstTime == true)
                {
                    aghlamRecycler.SetAdapter(new Reception_add_Adapter(Activity, Reception.ALLItems, isFinal, aghlamRecycler));
                }
                else
                    aghlamRecycler.SwapAdapter(new Reception_add_Adapter(Activity, Reception.ALLItems, isFinal, aghlamRecycler), false);

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Toast.MakeText(Activity, "خطا در بارگذاری اطلاعات اقلام سند دریافت : " + ex.Message, ToastLength.Short).Show();
            }
        }

        void RefreshForm(bool firstTime)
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
                Toast.MakeText(Activity, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Writing the number field here also fires ID2_TextChanged in editable mode, which copies
        /// the parsed field back into Reception.ID2. The time is built without zero padding, so
        /// 9:05 appears as "9:5". SetReport runs last, so the balances use the current sums.
        /// </summary>
        void RefreshSum()
        {
            try
            {
                _reception_number_value.SetText(Reception.ID2.ToString(), TextView.BufferType.Normal);
                _reception_date_value.SetText(Reception.DateSH, TextView.BufferType.Normal);
                _reception_time_value.SetText(Reception.Date.Hour + ":" + Reception.Date.Minute, TextView.BufferType.Normal);
                _reception_taraf_hesab_value.Text = CLSCustomerDetail.GetCust(Factor.HID).FullName;
                SetReport();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

            }
        }

        #region Properties
        /// <summary>
        /// Each read fetches the reception from the host activity; when IDCustomer is not positive,
        /// it is set to Factor.HID and written back. If the cast or the access throws, the error is
        /// logged and a fresh empty CLSReception is returned.
        /// </summary>
        public CLSReception Reception
        {
            get
            {
                try
                {
                    CLSReception rec = ((IFactor)Activity).Reception;
                    if (rec.IDCustomer <= 0)
                    {
                        rec.IDCustomer = Factor.HID;
                        ((IFactor)Activity).Reception = rec;
                    }
                    return rec;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return new CLSReception();
                }
            }
            set
            {
                try
                {
                    ((IFactor)Activity).Reception = value;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }

        /// <summary>
        /// Passes reads and writes through to the host activity's factor; a failure is logged, and
        /// the getter returns a new empty CLSPishFactor.
        /// </summary>
        public CLSPishFactor Factor
        {
            get
            {
                try
                {
                    return ((IFactor)Activity).Factor;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return new CLSPishFactor();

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
                }
            }
        }

        /// <summary>
        /// Reads the number field as an int; empty or non-numeric text gives 0 through TryParse.
        /// The setter clears the field for any value of 0 or less.
        /// </summary>
        public int ID2
        {
            get
            {
                try
                {
                    int id;
                    int.TryParse(_reception_number_value.Text, out id);
                    return id;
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
                        _reception_number_value.SetText("", TextView.BufferType.Normal);
                    else
                        _reception_number_value.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }

        /// <summary>
        /// Reads the reception, sets its ID2 from the field and writes it back, so the host always
        /// holds the number as typed.
        /// </summary>
        private void ID2_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var rec = Reception;
            rec.ID2 = ID2;
            Reception = rec;
        }
        #endregion

        /// <summary>
        /// Removes the item from the list that matches its runtime type; any other type leaves
        /// every list unchanged. The adapter is not touched here, and only the totals and header
        /// are refreshed.
        /// </summary>
        public void RemoveReceptionItem(object item)
        {
            var rec = Reception;
            if (item is CLSReceptionCheck)
                rec.ItemsCheck.Remove((CLSReceptionCheck)item);
            else if (item is CLSReceptionNaghd)
                rec.ItemsNaghd.Remove((CLSReceptionNaghd)item);
            else if (item is CLSReceptionHavale)
                rec.ItemsHavale.Remove((CLSReceptionHavale)item);

            Reception = rec;
            RefreshSum();
        }

        /// <summary>
        /// Selects the tab whose index matches the AddFragment order in Populate, then loads the
        /// item into that child form, which later raises Save with WasEditing set.
        /// </summary>
        public void EditReceptionItem(object item, int positionToEdit)
        {
            if (item is CLSReceptionCheck)
            {
                tabs.GetTabAt(2).Select();
                check.Edit((CLSReceptionCheck)item, positionToEdit);
            }
            else if (item is CLSReceptionNaghd)
            {
                tabs.GetTabAt(0).Select();
                naghd.Edit((CLSReceptionNaghd)item, positionToEdit);
            }
            else if (item is CLSReceptionHavale)
            {
                tabs.GetTabAt(1).Select();
                havale.Edit((CLSReceptionHavale)item, positionToEdit);
            }
        }
    }
}
