using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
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
    /// result is Ok with int "DialogResult" = the invoice id. A stored final invoice is not changed:
    /// it has no product page, and its save reprints it.
    /// </summary>
    [Activity(Label = "فاکتور", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
    public class FactorActivity : AppCompatActivity, IFactor, ICustomProductItem, IReception, IEntityPickable, IProductActivityHasGroup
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
        ProductGroupsFragment groupsPage;
        DrawerLayout drawer;
        Android.Support.V7.Widget.SearchView search;
        ViewModeImageView viewMode;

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
                drawer = FindViewById<DrawerLayout>(Resource.Id.Drawer);
                if (factor.IsTemp)
                {
                    mainPage = FactorMainFragment.NewInstance(factor.HId, 0);
                    adapter.AddFragment(mainPage, "کالاها");
                    mainPage.SumChanged += Page_SumChanged;
                    groupsPage = ProductGroupsFragment.NewInstance(Cache.ProductGroups.Where(x => x.ParentId == 0), 0);
                    SupportFragmentManager.BeginTransaction().Add(Resource.Id.ProductsGroup, groupsPage).Commit();
                }
                extraPage = FactorExtraFragment.NewInstance();
                adapter.AddFragment(extraPage, "اقلام فاکتور");
                // A final invoice shows only the receipt stored with it; a new one would not be saved.
                if ((factor.FactorType == FactorTypes.Sell || factor.FactorType == FactorTypes.BackBuy) && (factor.IsTemp || factor.ReceptionId > 0))
                {
                    receptionPage = FactorReceptionFragment.NewInstance();
                    adapter.AddFragment(receptionPage, "دریافت");
                }
                extraPage.SumChanged += Page_SumChanged;
                var pager = FindViewById<ViewPager>(Resource.Id.factorActivity_pager);
                pager.Adapter = adapter;
                FindViewById<TabLayout>(Resource.Id.factorActivity_tabs).SetupWithViewPager(pager);

                var save = FindViewById<PersianButton>(Resource.Id.factorActivity_save);
                var saveTemp = FindViewById<PersianButton>(Resource.Id.factorActivity_saveTemp);
                if (factor.IsTemp)
                {
                    customer.Click += (s, e) => PickCustomer();
                    description.Click += (s, e) => DescriptionMakerDialogFragment.NewInstance().Show(SupportFragmentManager, "descriptionMaker");
                    save.Click += (s, e) => SaveFactor(false);
                    saveTemp.Click += (s, e) => SaveFactor(true);
                }
                else
                {
                    // As the older header screen: the save of a final invoice reprints what is stored, and no draft is made of it.
                    save.Text = "چاپ مجدد";
                    save.Click += (s, e) => new Printer(new ClsPishFactor(factor.Id).GetPrintStyle(reception.Sum)).Print();
                    saveTemp.Visibility = ViewStates.Invisible;
                }
                RefreshHeader();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Search, view mode and the group drawer of the product page, as the older products screen
        /// offers them; a final invoice has no product page and no menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (mainPage == null)
                return base.OnCreateOptionsMenu(menu);
            MenuInflater.Inflate(Resource.Menu.Factor_Products_toolbar, menu);
            search = Android.Runtime.Extensions.JavaCast<Android.Support.V7.Widget.SearchView>(menu.FindItem(Resource.Id.Factor_Products_Search).ActionView);
            search.QueryHint = "جستجوی کالا...";
            search.QueryTextChange += (s, e) => mainPage.FilterableAdapter.Filter.InvokeFilter(e.NewText);
            viewMode = Android.Runtime.Extensions.JavaCast<ViewModeImageView>(menu.FindItem(Resource.Id.Factor_Products_ViewMode).ActionView);
            var mode = new ClsSetting("DefaultFactorViewMode").Value;
            viewMode.ChangeMode(string.IsNullOrEmpty(mode) ? ViewMode.List : (ViewMode)int.Parse(mode));
            viewMode.Click += ViewMode_Click;
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != Resource.Id.FactorProduct_GroupDrawer)
                return base.OnOptionsItemSelected(item);
            var groups = FindViewById(Resource.Id.ProductsGroup);
            if (drawer.IsDrawerOpen(groups))
                drawer.CloseDrawers();
            else
                drawer.OpenDrawer(groups);
            return true;
        }

        /// <summary>
        /// Each tap steps the product page List to GridLarge to GridSmall and back to List; the
        /// search is applied to the new adapter.
        /// </summary>
        private void ViewMode_Click(object sender, EventArgs e)
        {
            viewMode.ChangeMode(viewMode.Mode == ViewMode.List ? ViewMode.GridLarge : viewMode.Mode == ViewMode.GridLarge ? ViewMode.GridSmall : ViewMode.List);
            mainPage.ChangeViewMode(viewMode.Mode);
            mainPage.FilterableAdapter.Filter.InvokeFilter(search.Query);
        }

        /// <summary>A group tapped in the drawer: its subgroups in the drawer, its products on the product page.</summary>
        public void GroupItemClickedDown(ClsPrdGroup group)
        {
            ShowGroup(group.Id);
        }

        /// <summary>Going up: the drawer and the product page show the parent's (all products at the top).</summary>
        public void GroupItemClickedUp(ClsPrdGroup group)
        {
            ShowGroup(group.ParentId);
        }

        /// <summary>
        /// The drawer lists the group's subgroups (a group without any keeps its own level); the
        /// product page the group's own products and those of its subgroups, filtered by the search.
        /// </summary>
        private void ShowGroup(int groupId)
        {
            groupsPage.ChangeItemSet(Cache.ProductGroups.Where(x => x.ParentId == groupId), groupId, false);
            var subgroups = Cache.ProductGroups.Where(x => x.IsChildOf(groupId)).ToList();
            mainPage.ChangeItemSet(groupId == 0 ? Cache.Products : Cache.Products.Where(x => x.IdGroup == groupId || x.IsInGroup(subgroups)), groupId);
            mainPage.FilterableAdapter.Filter.InvokeFilter(search.Query);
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
            mainPage?.RefreshAdapter();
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
