/*
 * Edits or shows one receipt or one payment; isReception chooses which document every member works
 * on, and the other stays null. OnCreate loads or creates the document and fills the shared
 * header. Unless isFinal is set, it also builds a pager of cash, transfer and cheque fragments
 * whose Save events funnel into AddItem. AddItem, RemoveReceptionItem and RefreshForm keep the
 * typed item lists and the header totals in step, while the list adapter calls back through
 * IReception to edit or remove rows. Save_Click checks the document, stores it as final, returns
 * Ok and then sends stored documents to the server.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using IXRIVAN.Adapters;
using IXRIVAN.Classes;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.Fragments.PaymentAndReception;
using IXRIVAN.Interfaces;

namespace IXRIVAN.Activities
{
    /// <summary>
    /// Hosts the cash, transfer and cheque fragments of Fragments/PaymentAndReception for one
    /// receipt (isReception, the default) or one payment (isReception=false, paymentType 1 persons,
    /// 2 cost, 3 withdrawal). "ReceptionID"/"PaymentID" open a stored one; isFinal opens it read-only.
    /// Written from its callers (ReceptionListAdapter, PaymentListAdapter,
    /// PaymentMultiChoiceDialogFragment) and those fragments.
    /// </summary>
    [Activity(Label = "سند دریافت / پرداخت", MainLauncher = false, Icon = "@drawable/icon")]
    public class ReceptionActivity : AppCompatActivity, IReception
    {
        /// <summary>
        /// Fixed in OnCreate; every method branches on it to use either reception or payment.
        /// </summary>
        private bool isReception;
        /// <summary>
        /// When true, no fragments are created, no save handler is attached and the customer picker
        /// is not opened.
        /// </summary>
        private bool isFinal;
        private ClsReception reception;
        private ClsPayment payment;
        private TextView customerName;
        private TextView sum;
        private TextView previousRem;
        private TextView futurRem;
        private EditText description;
        private RecyclerView items;
        /// <summary>
        /// The entry fragments exist only for a non-final document. check is made only for a
        /// receipt and checkSh only for a payment, so at most one of the two is set.
        /// </summary>
        private ReceptionCashFragment naghd;
        private ReceptionHavaleFragment havale;
        private ReceptionCheckFragment check;
        private PaymentCheckShFragment checkSh;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Uses the layout of the invoice receipt page, so the invoice-only parts are hidden
            // below.
            SetContentView(Resource.Layout.fragment_factor_reception);
            isReception = Intent.GetBooleanExtra("isReception", true);
            isFinal = Intent.GetBooleanExtra("isFinal", false);
            int customerId = Intent.GetIntExtra("CustomerId", 0);
            if (isReception)
            {
                // A missing or unparsable ReceptionID gives 0; a positive CustomerId extra then
                // replaces the stored customer.
                reception = new ClsReception(Parameters.ParametersManagment.Parameter2int(Intent.GetStringExtra("ReceptionID"), 0));
                if (customerId > 0) reception.IdCustomer = customerId;
            }
            else
            {
                // PaymentListAdapter puts PaymentID as an int, ReceptionListAdapter ReceptionID as a string.
                payment = new ClsPayment(Intent.GetIntExtra("PaymentID", 0));
                // Only a new payment takes its type from the extra, defaulting to 1; a stored one
                // keeps its own.
                if (payment.ID <= 0) payment.Type = (short)Intent.GetIntExtra("paymentType", 1);
                if (customerId > 0) payment.IdCustomer = customerId;
            }
            customerName = FindViewById<TextView>(Resource.Id.reception_taraf_hesab);
            sum = FindViewById<TextView>(Resource.Id.reception_receiption_sum);
            previousRem = FindViewById<TextView>(Resource.Id.reception_receiption_previousRem);
            futurRem = FindViewById<TextView>(Resource.Id.reception_receiption_futurRem);
            // Header as FactorReceptionFragment fills it; there is no invoice here, and no draft.
            var number = FindViewById<EditText>(Resource.Id.reception_number_value);
            number.Text = (isReception ? reception.Id2 : payment.Id2).ToString();
            // Date and time are both taken from the document's own date.
            var date = new PersianCalendar(isReception ? reception.Date : payment.Date);
            FindViewById<TextView>(Resource.Id.reception_date_value).Text = date.DateSH;
            FindViewById<TextView>(Resource.Id.reception_time_value).Text = date.TimeFormat;
            FindViewById(Resource.Id.reception_factor_sum).Visibility = ViewStates.Gone;
            FindViewById(Resource.Id.btn_reception_temp_save).Visibility = ViewStates.Invisible;
            description = FindViewById<EditText>(Resource.Id.reception_description_value);
            items = FindViewById<RecyclerView>(Resource.Id.receipt_list_recycler);
            items.SetLayoutManager(new LinearLayoutManager(this));
            var save = FindViewById<Button>(Resource.Id.btn_reception_save);
            description.Text = isReception ? reception.Description : payment.Description;
            // A final document is read-only: nothing can be saved, typed or added, and only the
            // existing item list remains.
            if (isFinal)
            {
                save.Visibility = ViewStates.Invisible;
                description.Enabled = false;
                number.Enabled = false;
                FindViewById(Resource.Id.reception_receiption_container).Visibility = ViewStates.Gone;
            }
            else
            {
                save.Click += Save_Click;
                var adapter = new ViewPagerAdapter(SupportFragmentManager);
                naghd = ReceptionCashFragment.NewInstance(isReception);
                havale = ReceptionHavaleFragment.NewInstance(isReception);
                // Cash and transfer fragments raise events carrying both a receipt and a payment
                // item; AddItem keeps the one that matches isReception.
                naghd.Save += (s, e) => AddItem(e.CashReception, e.CashPayment, e.WasEditing);
                havale.Save += (s, e) => AddItem(e.HavaleReception, e.HavalePayment, e.WasEditing);
                adapter.AddFragment(naghd, "نقدی");
                adapter.AddFragment(havale, "حواله");
                if (isReception)
                {
                    check = ReceptionCheckFragment.NewInstance();
                    // The cheque fragments carry only their own kind, so the other argument is
                    // null.
                    check.Save += (s, e) => AddItem(e.CheckReception, null, e.WasEditing);
                    adapter.AddFragment(check, "چک");
                }
                else
                {
                    checkSh = PaymentCheckShFragment.NewInstance();
                    checkSh.Save += (s, e) => AddItem(null, e.CheckPayment, e.WasEditing);
                    adapter.AddFragment(checkSh, "چک");
                }
                var pager = FindViewById<ViewPager>(Resource.Id.reception_tabsContent);
                pager.Adapter = adapter;
                FindViewById<TabLayout>(Resource.Id.reception_tabs).SetupWithViewPager(pager);
            }
            // Without a customer the customer list opens in select mode; its choice comes back as
            // request code 1, as in Reception_Activity.
            if ((isReception ? reception.IdCustomer : payment.IdCustomer) <= 0 && !isFinal)
            {
                Intent intent = new Intent(this, typeof(Customer_List_Activity));
                intent.PutExtra("SelectMode", "true");
                StartActivityForResult(intent, 1);
            }
            // Runs at the end, so the header and list show the loaded document even while the
            // customer picker is open.
            RefreshForm();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only the picker's result on request code 1 is used; a cancelled pick leaves the
            // customer unchanged.
            if (resultCode != Result.Ok || requestCode != 1) return;
            // SelectedID arrives as a string. An unparsable value gives 0, which leaves the name
            // blank and is refused on save.
            int customerId = Parameters.ParametersManagment.Parameter2int(data.GetStringExtra("SelectedID"), 0);
            if (isReception) reception.IdCustomer = customerId;
            else payment.IdCustomer = customerId;
            RefreshForm();
        }

        /// <summary>
        /// Adds the item a fragment saved, or puts the edited one back in its list.
        /// </summary>
        private void AddItem(object rec, object pay, bool wasEditing)
        {
            // The item for the other document kind is ignored, and a null item changes nothing.
            object item = isReception ? rec : pay;
            if (item == null) return;
            // An edited item replaces its old entry by first removing every entry with the same
            // Guid. The original is therefore replaced only when the fragment keeps its Guid;
            // otherwise both stay.
            if (wasEditing) RemoveReceptionItem(item);
            // The item is appended to the list of its own type. An object of any other type is
            // dropped, but the form still refreshes.
            if (item is ClsReceptionNaghd n) reception.ItemsNaghd.Add(n);
            else if (item is ClsReceptionHavale h) reception.ItemsHavale.Add(h);
            else if (item is ClsReceptionCheck c) reception.ItemsCheck.Add(c);
            else if (item is ClsPaymentNaghd pn) payment.ItemsNaghd.Add(pn);
            else if (item is ClsPaymentHavale ph) payment.ItemsHavale.Add(ph);
            else if (item is ClsPaymentCheckSh pc) payment.ItemsCheckSh.Add(pc);
            RefreshForm();
        }

        private void RefreshForm()
        {
            int customerId = isReception ? reception.IdCustomer : payment.IdCustomer;
            // The customer's account is read on each refresh, so both balances follow the stored
            // value.
            var hesab = new ClsHesabTree(HesabTypes.Customers, customerId);
            customerName.Text = customerId > 0 ? hesab.Name : "";
            decimal total = isReception ? reception.Sum : payment.Sum;
            sum.Text = total.ToString("N0");
            // The customer's balance (positive is credit) before this document and after it, as FactorActivity stores them.
            previousRem.Text = hesab.Account.ToString("N0");
            // For a receipt the total is added, for a payment subtracted. With a balance of
            // 1,000,000 and a total of 200,000, the after value is 1,200,000 for a receipt and
            // 800,000 for a payment.
            futurRem.Text = (hesab.Account + (isReception ? total : -total)).ToString("N0");
            // A new adapter is built every time over AllItems and given isFinal, so added, edited
            // or removed items all appear.
            items.SetAdapter(new ReceptionAddAdapter(this, isReception ? reception.AllItems : payment.AllItems, isFinal, items));
        }

        public void RemoveReceptionItem(object item)
        {
            // Removes by Guid rather than by reference, so a copy of an item removes the stored
            // entry. Called from the list adapter and from AddItem.
            if (item is ClsReceptionNaghd n) reception.ItemsNaghd.RemoveAll(x => x.Guid == n.Guid);
            else if (item is ClsReceptionHavale h) reception.ItemsHavale.RemoveAll(x => x.Guid == h.Guid);
            else if (item is ClsReceptionCheck c) reception.ItemsCheck.RemoveAll(x => x.Guid == c.Guid);
            else if (item is ClsPaymentNaghd pn) payment.ItemsNaghd.RemoveAll(x => x.Guid == pn.Guid);
            else if (item is ClsPaymentHavale ph) payment.ItemsHavale.RemoveAll(x => x.Guid == ph.Guid);
            else if (item is ClsPaymentCheckSh pc) payment.ItemsCheckSh.RemoveAll(x => x.Guid == pc.Guid);
            RefreshForm();
        }

        public void EditReceptionItem(object item, int positionToEdit)
        {
            // Sends the item and its list position to the fragment that edits its kind; an item of
            // another type does nothing.
            if (item is ClsReceptionNaghd n) naghd.Edit(n, positionToEdit);
            else if (item is ClsPaymentNaghd pn) naghd.Edit(pn, positionToEdit);
            else if (item is ClsReceptionHavale h) havale.Edit(h, positionToEdit);
            else if (item is ClsPaymentHavale ph) havale.Edit(ph, positionToEdit);
            else if (item is ClsReceptionCheck) check.Edit(item, positionToEdit);
            else if (item is ClsPaymentCheckSh) checkSh.Edit(item, positionToEdit);
        }

        /// <summary>
        /// Same rules as Reception_Activity: a positive sum, a user and a customer; the saved
        /// document is final and is sent at once.
        /// </summary>
        private void Save_Click(object sender, EventArgs e)
        {
            short user = (short)LoginInfo.GetUserAccId();
            decimal total = isReception ? reception.Sum : payment.Sum;
            int customerId = isReception ? reception.IdCustomer : payment.IdCustomer;
            // Rules are checked in order, sum first, so a document with no items is refused before
            // the customer is looked at.
            if (total <= 0m)
            {
                Toast.MakeText(this, "سند با مبلغ صفر یا منفی قابل ثبت نمیباشد!", ToastLength.Long).Show();
                return;
            }
            if (customerId <= 0)
            {
                Toast.MakeText(this, "طرف حساب سند انتخاب نشده است!", ToastLength.Long).Show();
                return;
            }
            bool saved;
            if (isReception)
            {
                reception.IdUser = user;
                reception.Description = description.Text;
                // The form description overwrites the stored one and the document is saved as
                // final; there is no draft path here.
                reception.IsTemp = false;
                saved = reception.Save();
            }
            else
            {
                payment.IdUser = user;
                payment.Description = description.Text;
                payment.IsTemporary = false;
                saved = payment.Save();
            }
            // On failure the activity stays open with its items, so the user can try again.
            if (!saved)
            {
                Toast.MakeText(this, "خطا در ثبت سند", ToastLength.Long).Show();
                return;
            }
            // Finish only schedules the close, so the send below still runs; it happens only after
            // a successful save and after the result is set.
            SetResult(Result.Ok);
            Finish();
            if (isReception) Cache.SendReception2Server();
            else Cache.SendPayment2Server();
        }
    }
}
