/*
 * Lets the user browse and pick products for the invoice held by the parent tab host. Cached
 * products are shown in a RecyclerView as a large grid, a small grid or a list. The layout is read
 * from a stored setting on the first build, then follows the toolbar's view-mode icon, and each
 * change is saved back. A drawer of product groups narrows effectiveProducts, and the toolbar
 * search filters the current adapter; the search is re-applied after each group change. OnCreate
 * finds the views and sets the full product list, OnResume builds the adapter and auto-saves a
 * temporary invoice, and OnCreateOptionsMenu wires the search box and the view-mode icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Android.App;
using System.Threading.Tasks;
using Android.Support.V4.View;
using IXRIVAN.ViewAux;
using Android.Content;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using Android.OS;
using IXRIVAN.Adapters;
using IXRIVAN.DAL;
using Android.Support.V7.App;

namespace IXRIVAN.Activities
{
    [Activity(Label = "لیست کالاها", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    class Factor_Products_Activity : AppCompatActivity, Interfaces.IFactor, Interfaces.ICustomProductItem
    {
        /// <summary>
        /// True only when the SelectMode extra parses as "true"; then a list click returns the
        /// chosen id instead of leaving the activity open.
        /// </summary>
        bool _SelectMode;
        RecyclerView _Products_Recycler;
        ListView _ProductsGroup;
        ImageView img_product_list;
        /// <summary>
        /// Row 0 shows all cached products. Any other row shows the group's own products followed
        /// by the products of its child groups. The adapter is rebuilt on the new list and the
        /// search box's current query is applied again, so an active search survives a group
        /// change.
        /// </summary>
        public void OnGroupDrawerClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e.Position == 0)
            {
                effectiveProducts = Cache.Products;
            }
            else
            {
                ClsPrdGroup SelectedGroup = ((ProductsGroupAdapter)_ProductsGroup.Adapter)[e.Position];
                List<ClsPrdGroup> childGroups = Cache.ProductGroups.Where(x => x.IsChildOf(SelectedGroup.Id)).ToList();
                List<ClsProducts> tempProducts = Cache.Products.Where(x => x.IdGroup == SelectedGroup.Id).ToList();
                tempProducts.AddRange(Cache.Products.Where(x => x.IsInGroup(childGroups)));

                effectiveProducts = tempProducts;
            }
                
            SetAdapter();
            _Drawer.CloseDrawers();
            ((IFilterable)_Products_Recycler.GetAdapter()).Filter.InvokeFilter(_Search.Query);
            RunOnUiThread(delegate { _ProductsGroup.InvalidateViews(); });
        }
        protected override void OnStart()
        {
            base.OnStart();
        }
        /// <summary>
        /// Rebuilds the adapter on every resume, then awaits RefreshForm; RefreshForm catches its
        /// own exceptions.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            SetAdapter();

            await RefreshForm();
        }
        /// <summary>
        /// Opens the full-screen image activity for a product, passing its id as a string extra;
        /// failures are only logged.
        /// </summary>
        void ShowIMG(int PRDID, ImageView IMG)
        {
            try
            {
                Intent intent = new Intent(this, typeof(product_full_screen_img_Activity));
                intent.PutExtra("PishFactorDets_PRDID", PRDID.ToString());
                StartActivityForResult(intent, 0);
            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex);
            }
        }
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.factorProductLayout);
                
                _Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
                SetSupportActionBar(_Toolbar);
                SetupToolbar();

                // TryParse leaves false for a missing or non-boolean extra.
                bool.TryParse(Intent.GetStringExtra("SelectMode"), out _SelectMode);

               
                _Products_Recycler = (RecyclerView)FindViewById(Resource.Id.product_recycler);
                img_product_list = (ImageView)FindViewById(Resource.Id.img_product_list);
                _ProductsGroup = FindViewById<ListView>(Resource.Id.ProductsGroup);
                _Drawer = FindViewById<DrawerLayout>(Resource.Id.Drawer);

                SetupProductsGroupListView();

                // Starts with all cached products, which matches group row 0, the row
                // SetupProductsGroupListView checks.
                effectiveProducts = Cache.Products;

                _Products_Recycler.SetItemAnimator(new DefaultItemAnimator());
                
            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex);
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        ViewModeImageView viewMode;
        /// <summary>
        /// Keeps the view-mode icon in viewMode, and from then on SetAdapter takes the recurring
        /// path. The icon is given effectiveViewMode, which SetAdapterFirstTime sets from the
        /// stored setting.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.Factor_Products_toolbar, menu);
            var itemSearch = _Toolbar.Menu.FindItem(Resource.Id.Factor_Products_Search);
            viewMode = Android.Runtime.Extensions.JavaCast<ViewModeImageView>(_Toolbar.Menu.FindItem(Resource.Id.Factor_Products_ViewMode).ActionView);
            viewMode.ChangeMode(effectiveViewMode);
            
            _Search = Android.Runtime.Extensions.JavaCast<Android.Support.V7.Widget.SearchView>(itemSearch.ActionView);
            _Search.QueryTextChange += SearchTextChanged;
            _Search.QueryHint = "جستجوی کالا...";
            viewMode.Click += ViewMode_Click;
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Each click moves the mode one step round the cycle List → GridLarge → GridSmall → List,
        /// then SetAdapter rebuilds the recycler and saves the new mode.
        /// </summary>
        private void ViewMode_Click(object sender, EventArgs e)
        {
            switch (viewMode.Mode)
            {
                case IXRIVAN.ViewAux.ViewMode.GridSmall:
                    viewMode.ChangeMode(ViewMode.List);
                    break;
                case IXRIVAN.ViewAux.ViewMode.GridLarge:
                    viewMode.ChangeMode(ViewMode.GridSmall);
                    break;
                case IXRIVAN.ViewAux.ViewMode.List:
                    viewMode.ChangeMode(ViewMode.GridLarge);
                    break;

            }
            SetAdapter();

        }



        Android.Support.V7.Widget.Toolbar _Toolbar;
        DrawerLayout _Drawer;
        ViewMode effectiveViewMode;
        private void SetupToolbar()
        {
            SupportActionBar.SetDisplayShowTitleEnabled(false);
        }

        /// <summary>
        /// Only the group-drawer item is handled here and returns true to consume the click; other
        /// items go to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Resource.Id.FactorProduct_GroupDrawer:
                    _Drawer.CloseDrawer(_ProductsGroup);
                    if (_Drawer.IsDrawerOpen(_ProductsGroup))
                        _Drawer.CloseDrawers();
                    else
                        _Drawer.OpenDrawer(_ProductsGroup);

                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        Android.Support.V7.Widget.SearchView _Search;
        /// <summary>
        /// Each keystroke filters the current adapter, which must implement IFilterable or the cast
        /// throws.
        /// </summary>
        void SearchTextChanged(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            ((IFilterable)_Products_Recycler.GetAdapter()).Filter.InvokeFilter(e.NewText);
        }
        /// <summary>
        /// Single choice with row 0 checked, the all-products row that OnGroupDrawerClick treats
        /// specially.
        /// </summary>
        void SetupProductsGroupListView()
        {
            List<ClsPrdGroup> retVal = new List<ClsPrdGroup>();
            List<ClsPrdGroup> ProductsGrps = ClsPrdGroup.GetAll();
            _ProductsGroup.ChoiceMode = ChoiceMode.Single;
            _ProductsGroup.ItemClick += OnGroupDrawerClick;
            RunOnUiThread(() => { _ProductsGroup.Adapter = new ProductsGroupAdapter(this); });
            _ProductsGroup.SetItemChecked(0, true);
        }
        /// <summary>
        /// The product id is read from the image's tag under key 1 and parsed as int; a missing tag
        /// or non-numeric text throws and is only logged.
        /// </summary>
        protected void OnImg_product_listClick(object sender, EventArgs ea)
        {
            try
            {
                long x = 0;
                ImageView b = (ImageView)sender;
                string y = b.GetTag(1).ToString();
                x = int.Parse(y);


                Intent intent = new Intent(this, typeof(product_full_screen_img_Activity));
                intent.PutExtra("PishFactorDets_PRDID", x.ToString());

                StartActivityForResult(intent, 0);

            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// In select mode the clicked row's item id is returned as the SelectedID string with
        /// Result.Ok, and the activity finishes; otherwise a click does nothing. The event args
        /// must be ItemClickEventArgs.
        /// </summary>
        protected void OnListItemClick(object sender, EventArgs e)
        {
            try
            {
                if (_SelectMode == true)
                {
                    Intent intent = new Intent();
                    if (intent != null)
                    {
                        long x = ((ListView)sender).Adapter.GetItemId(((AdapterView.ItemClickEventArgs)e).Position);
                        intent.PutExtra("SelectedID", Convert.ToString(x));
                        SetResult(Result.Ok, intent);
                        Finish();
                    }
                }
            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex);
            }

        }



        /// <summary>
        /// The invoice lives as XML in the parent tab host's intent, so all tabs read and write the
        /// same copy; each get parses a new object. The product adapters reach it through IFactor.
        /// </summary>
        public ClsPishFactor Factor
        {
            get
            {
                try
                {
                    return ClsPishFactor.FromXml(Parent.Intent.GetStringExtra("PishFactorCLS"));
                }
                catch (System.Exception ex)
                {
                    DAL.Loger.StartLog(ex);
                    return new ClsPishFactor();
                }
            }
            set
            {
                try
                {
                    Parent.Intent.PutExtra("PishFactorCLS", value.ToXml());
                }
                catch (System.Exception ex)
                {
                    DAL.Loger.StartLog(ex);
                }
            }
        }


        /// <summary>
        /// Same shared-intent storage as Factor, but a parse or write error is not caught here and
        /// reaches the caller.
        /// </summary>
        public ClsReception Reception
        {
            get { return ClsReception.FromXml(Parent.Intent.GetStringExtra("ReceptionCLS")); }
            set { Parent.Intent.PutExtra("ReceptionCLS", value.ToXml()); }
        }

        /// <summary>
        /// A line edited in FactorItemDialogFragment replaces the invoice's line of the same
        /// product, or is added when the product has none.
        /// </summary>
        public void SetCustomProduct(ClsPishfactorDetails item)
        {
            var factor = Factor;
            int index = factor.Items.FindIndex(x => x.ProductId == item.ProductId);
            if (index >= 0)
                factor.Items[index] = item;
            else
                factor.Items.Add(item);
            // Factor returns a parsed copy, so this assignment is what makes the change visible to
            // the other tabs.
            Factor = factor;
            _Products_Recycler.GetAdapter()?.NotifyDataSetChanged();
        }

        /// <summary>
        /// Reads the invoice, awaits its auto-save when it is temporary, and writes it back, so any
        /// state the save sets on the object reaches the shared XML. Errors are only logged.
        /// </summary>
        private async Task RefreshForm()
        {
            try
            {
                ClsPishFactor cls = Factor;
                if (cls.IsTemp)
                    await cls.AutoSaveOnThread();
                Factor = cls;
            }
            catch (System.Exception ex)
            {
                DAL.Loger.StartLog(ex);
            }


        }
        
        /// <summary>
        /// The setting is keyed by the lower-cased name "defaultviewmode". Until the menu creates
        /// viewMode, the stored value decides the layout; after that, the icon's mode does.
        /// </summary>
        private void SetAdapter()
        {
            ClsSetting temp = new ClsSetting("DefaultViewMode".ToLower());
            if (viewMode == null)
                SetAdapterFirstTime(temp);
            else
                SetAdapterRecuring(temp);
            
        }
        /// <summary>
        /// Maps the stored text to a layout. "LargeGrid" uses MediumGridColumnNumber columns with
        /// the medium adapter, "SmallGrid" uses SmallGridColumnNumber columns, and "List" uses a
        /// vertical list. Each case also saves the value and sets effectiveViewMode. Any other text
        /// sets no adapter.
        /// </summary>
        private void SetAdapterFirstTime(ClsSetting temp)
        {
            try
            {
                // An empty setting defaults to LargeGrid and is saved so the lookup below finds
                // it.
                if (string.IsNullOrEmpty(temp.Value))
                {
                    temp.Value = "LargeGrid";
                    temp.Save();
                }
                // First throws when no matching setting is stored, and the catch then applies the
                // fallback layout.
                temp = ClsSetting.GetAll().Where(x => x.Name == "DefaultViewMode".ToLower()).First();
                switch (temp.Value)
                {
                    case "LargeGrid":
                        // Column counts come from string resources parsed with Convert.ToInt32; a
                        // resource of "3" gives a three-column grid, and orientation 1 is
                        // vertical.
                        int count_large = Convert.ToInt32(Resources.GetString(Resource.String.MediumGridColumnNumber));
                        _Products_Recycler.SetLayoutManager(new GridLayoutManager(this, count_large, 1, false));
                        _Products_Recycler.SetAdapter( new MediumGridProductListAdapter(effectiveProducts, this, _Products_Recycler));
                        temp.Value = "LargeGrid";
                        temp.Save();
                        effectiveViewMode = ViewMode.GridLarge;
                        break;

                    case "SmallGrid":
                        int count_small = Convert.ToInt32(Resources.GetString(Resource.String.SmallGridColumnNumber));
                        _Products_Recycler.SetLayoutManager(new GridLayoutManager(this, count_small, 1, false));
                        _Products_Recycler.SetAdapter(new SmallGridProductListAdapter(effectiveProducts, this, _Products_Recycler));
                        temp.Value = "SmallGrid";
                        temp.Save();
                        effectiveViewMode = ViewMode.GridSmall;
                        break;
                    case "List":
                        _Products_Recycler.SetLayoutManager(new LinearLayoutManager(this, 1, false));
                        _Products_Recycler.SetAdapter(new HorizontalListProductListAdapter(this, effectiveProducts, _Products_Recycler));
                        temp.Value = "List";
                        temp.Save();
                        effectiveViewMode = ViewMode.List;
                        break;
                }
            }
            catch(System.Exception ex)
            {
                // Any failure above ends here, so the recycler still gets a grid layout and an
                // adapter before the exception is logged.
                int count_large = Convert.ToInt32(Resources.GetString(Resource.String.SmallGridColumnNumber));
                _Products_Recycler.SetLayoutManager(new GridLayoutManager(this, count_large, 1, false));
                _Products_Recycler.SetAdapter(new SmallGridProductListAdapter(effectiveProducts, this, _Products_Recycler));
                temp.Value = "LargeGrid";
                temp.Save();
                effectiveViewMode = ViewMode.GridLarge;
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Uses the icon's current mode, sets the matching layout and adapter, and saves the same
        /// strings that the first-time path reads back: GridSmall as SmallGrid, GridLarge as
        /// LargeGrid, List as List.
        /// </summary>
        private void SetAdapterRecuring(ClsSetting temp)
        {
            switch (viewMode.Mode)
            {
                case IXRIVAN.ViewAux.ViewMode.GridSmall:
                    int count_small = Convert.ToInt32(Resources.GetString(Resource.String.SmallGridColumnNumber));
                    _Products_Recycler.SetLayoutManager(new GridLayoutManager(this, count_small, 1, false));
                    _Products_Recycler.SetAdapter(new SmallGridProductListAdapter(effectiveProducts, this, _Products_Recycler));
                    temp.Value = "SmallGrid";
                    temp.Save();
                    break;

                case IXRIVAN.ViewAux.ViewMode.GridLarge:
                    int count_large = Convert.ToInt32(Resources.GetString(Resource.String.MediumGridColumnNumber));
                    _Products_Recycler.SetLayoutManager(new GridLayoutManager(this, count_large, 1, false));
                    _Products_Recycler.SetAdapter(new MediumGridProductListAdapter(effectiveProducts, this, _Products_Recycler));
                    temp.Value = "LargeGrid";
                    temp.Save();
                    break;
                case IXRIVAN.ViewAux.ViewMode.List:
                    _Products_Recycler.SetLayoutManager(new LinearLayoutManager(this, 1, false));
                    _Products_Recycler.SetAdapter(new HorizontalListProductListAdapter(this, effectiveProducts, _Products_Recycler));
                    temp.Value = "List";
                    temp.Save();
                    break;
            }
        }
        
        /// <summary>
        /// Products currently listed; every adapter is built from this list, and a group pick in
        /// the drawer replaces it.
        /// </summary>
        List<ClsProducts> effectiveProducts;
    }
}
