using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Adapters;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using IXRIVAN.Fragments.Factor;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Activities
{
    /// <summary>
    /// Invoice screen of every kind. It holds the invoice and its receipt (IFactor) and shows the
    /// pages of Fragments/Factor: products, chosen items with discount, and for sales and purchase
    /// returns the receipt. Extras in: int "FactorType", int "SelectedId" (customer) for a new
    /// invoice, int "PishFactor_ID" to open a saved one, whose own kind is kept. On final save the
    /// result is Ok with int "DialogResult" = the invoice id.
    /// </summary>
    [Activity(Label = "فاکتور", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
    public class FactorActivity : AppCompatActivity, IFactor, ICustomProductItem, IReception, IEntityPickable
    {
        ClsPishFactor factor;
        ClsReception reception;
        FactorMainFragment mainPage;
        FactorExtraFragment extraPage;
        FactorReceptionFragment receptionPage;
        PersianTextView title;
        PersianTextView customer;
        PersianTextView description;
        PersianTextView sum;

        ClsPishFactor IFactor.Factor { get { return factor; } set { factor = value; } }
        ClsReception IFactor.Reception { get { return reception; } set { reception = value; } }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                SetContentView(Resource.Layout.activity_factor);
                title = FindViewById<PersianTextView>(Resource.Id.factorActivity_title);
                customer = FindViewById<PersianTextView>(Resource.Id.factorActivity_customer);
                description = FindViewById<PersianTextView>(Resource.Id.factorActivity_description);
                sum = FindViewById<PersianTextView>(Resource.Id.factorActivity_sum);

                int id = Intent.GetIntExtra("PishFactor_ID", 0);
                factor = id > 0 ? new ClsPishFactor(id) : new ClsPishFactor();
                if (factor.Id <= 0)
                {
                    factor = new ClsPishFactor();
                    factor.FactorType = (FactorTypes)Intent.GetIntExtra("FactorType", (int)FactorTypes.Sell);
                    factor.HId = Intent.GetIntExtra("SelectedId", 0);
                    factor.UserAccid = LoginInfo.GetUserAccId();
                }
                reception = factor.ReceptionId > 0 ? new ClsReception(factor.ReceptionId) : new ClsReception { IsTemp = true };
                if (reception.IdCustomer <= 0)
                    reception.IdCustomer = factor.HId;
                if (reception.IdUser <= 0)
                    reception.IdUser = (short)LoginInfo.GetUserAccId();

                var adapter = new ViewPagerAdapter(SupportFragmentManager);
                mainPage = FactorMainFragment.NewInstance(factor.HId, 0);
                extraPage = FactorExtraFragment.NewInstance();
                adapter.AddFragment(mainPage, "کالاها");
                adapter.AddFragment(extraPage, "اقلام فاکتور");
                if (factor.FactorType == FactorTypes.Sell || factor.FactorType == FactorTypes.BackBuy)
                {
                    receptionPage = FactorReceptionFragment.NewInstance();
                    adapter.AddFragment(receptionPage, "دریافت");
                }
                mainPage.SumChanged += Page_SumChanged;
                extraPage.SumChanged += Page_SumChanged;
                var pager = FindViewById<ViewPager>(Resource.Id.factorActivity_pager);
                pager.Adapter = adapter;
                FindViewById<TabLayout>(Resource.Id.factorActivity_tabs).SetupWithViewPager(pager);

                customer.Click += (s, e) => PickCustomer();
                description.Click += (s, e) => DescriptionMakerDialogFragment.NewInstance().Show(SupportFragmentManager, "descriptionMaker");
                FindViewById<PersianButton>(Resource.Id.factorActivity_save).Click += (s, e) => SaveFactor(false);
                FindViewById<PersianButton>(Resource.Id.factorActivity_saveTemp).Click += (s, e) => SaveFactor(true);
                RefreshHeader();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        private void RefreshHeader()
        {
            switch (factor.FactorType)
            {
                case FactorTypes.Sell: title.Text = "فاکتور فروش"; break;
                case FactorTypes.Buy: title.Text = "فاکتور خرید"; break;
                case FactorTypes.BackSell: title.Text = "فاکتور مرجوعی فروش"; break;
                case FactorTypes.BackBuy: title.Text = "فاکتور مرجوعی خرید"; break;
                case FactorTypes.PishFactor: title.Text = "پیش فاکتور فروش"; break;
                default: title.Text = "فاکتور"; break;
            }
            title.Text += " " + factor.Id2;
            customer.Text = factor.HId > 0 ? factor.HesabName : "انتخاب طرف حساب";
            description.Text = string.IsNullOrEmpty(factor.Description) ? "توضیحات" : factor.Description;
            sum.Text = factor.Sum.ToString("N0");
        }

        private void Page_SumChanged(object sender, EventArgs e)
        {
            sum.Text = factor.Sum.ToString("N0");
        }

        private void PickCustomer()
        {
            PickEntityDialogFragment.NewInstance(Enum.PickType.Customer).Show(SupportFragmentManager, "pickCustomer");
        }

        public void SetEntity(int entityId)
        {
            factor.HId = entityId;
            reception.IdCustomer = entityId;
            mainPage.SetCustomer(entityId);
            RefreshHeader();
        }

        public void Cancel()
        {
        }

        public void SetDescriptionText(string text)
        {
            factor.Description = text;
            RefreshHeader();
        }

        /// <summary>
        /// An edited line from FactorItemDialogFragment replaces the invoice's line of the same
        /// product, or is added when the product has none.
        /// </summary>
        public void SetCustomProduct(ClsPishfactorDetails item)
        {
            int index = factor.Items.FindIndex(x => x.ProductId == item.ProductId);
            if (index >= 0)
                factor.Items[index] = item;
            else
                factor.Items.Add(item);
            mainPage.RefreshAdapter();
            extraPage.OnSumChanged(EventArgs.Empty);
            Page_SumChanged(this, EventArgs.Empty);
        }

        public void EditReceptionItem(object item, int positionToEdit)
        {
            receptionPage?.EditReceptionItem(item, positionToEdit);
        }

        public void RemoveReceptionItem(object item)
        {
            receptionPage?.RemoveReceptionItem(item);
        }

        /// <summary>
        /// Saves the receipt first (its id and guid go into the invoice), then the invoice; a
        /// final save sends both to the server, prints them and closes with the invoice id.
        /// </summary>
        private void SaveFactor(bool isTemp)
        {
            try
            {
                if (factor.HId <= 0)
                {
                    Toast.MakeText(this, "طرف حساب فاکتور انتخاب نشده است!", ToastLength.Long).Show();
                    PickCustomer();
                    return;
                }
                if (factor.Items.Count == 0 || factor.IsEmpty)
                {
                    Toast.MakeText(this, "اقلام فاکتور انتخاب نشده است", ToastLength.Long).Show();
                    return;
                }
                factor.UserAccid = LoginInfo.GetUserAccId();
                factor.Id2 = factor.Id2; // the number shown is kept; an unset Id2 reads the next free one on each read
                if (factor.IsTemp)
                    factor.IsTemp = isTemp;

                bool receptionSaved = false;
                if (receptionPage != null && (reception.Id > 0 || reception.AllItems.Count > 0))
                {
                    reception.IdCustomer = factor.HId;
                    reception.Date = factor.Date;
                    reception.Description = "فروش (" + factor.Id2 + ")";
                    reception.IdUser = (short)LoginInfo.GetUserAccId();
                    if (reception.IsTemp)
                        reception.IsTemp = isTemp;
                    receptionSaved = reception.Save();
                    factor.ReceptionGuid = reception.Guid;
                    factor.ReceptionId = reception.Id;
                }
                decimal received = receptionSaved ? reception.Sum : 0;
                if (!factor.IsTemp)
                {
                    factor.BeforeAccount = new ClsHesabTree(HesabTypes.Customers, factor.HId).Account;
                    factor.AfterAccount = factor.BeforeAccount - factor.Sum + received;
                }
                if (!factor.Save())
                {
                    Toast.MakeText(this, "خطا در ذخیره فاکتور", ToastLength.Long).Show();
                    return;
                }
                if (!factor.IsTemp)
                {
                    Cache.SendPishFactor2Server();
                    if (receptionSaved && !reception.IsTemp)
                        Cache.SendReception2Server();
                    new Printer(factor.GetPrintStyle(received)).Print();
                    if (receptionSaved)
                        new Printer(reception.GetPrintStyle()).Print();
                    var data = new Intent();
                    data.PutExtra("DialogResult", factor.Id);
                    SetResult(Result.Ok, data);
                }
                Finish();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
