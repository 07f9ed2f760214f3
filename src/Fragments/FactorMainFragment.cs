/*
 * Lists products for a factor in one of three layouts, a vertical list, a small grid or a large
 * grid, and saves the chosen layout in the "DefaultFactorViewMode" setting. OnCreate reads that
 * setting and the cached product list; OnCreateView then builds the layout manager and adapter
 * through ChangeViewMode. Every adapter it creates has its SumChanged routed to this fragment's
 * SumChanged, so a listener subscribes once no matter how often the adapter is replaced.
 * ChangeItemSet swaps the product list but keeps the current layout manager. The public methods
 * other than NewInstance use recycler, so they need OnCreateView to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Views;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;
using IXRIVAN.Adapters;
using Fragment = Android.Support.V4.App.Fragment;

namespace IXRIVAN.Fragments
{
    internal class FactorMainFragment : Fragment, Interfaces.ITotalSum
    {
        /// <summary>
        /// The mode read from the setting when the fragment is created.
        /// </summary>
        private ViewMode initialViewMode;
        /// <summary>
        /// The mode currently shown; ChangeItemSet uses it to pick the adapter type.
        /// </summary>
        private ViewMode effectiveViewMode;
        private List<CLSProducts> effectiveProducts;

        private RecyclerView recycler;

        /// <summary>
        /// The last adapter created, disposed in OnDestroy.
        /// </summary>
        private Java.Lang.Object adapter;

        public event EventHandler SumChanged;

        public IFilterable FilterableAdapter
        {
            get
            {
               // Needs recycler to be set, and the cast assumes the current adapter implements
               // IFilterable.
               return (IFilterable)recycler.GetAdapter();
            }
        }

        public FactorMainFragment()
        {

        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var defaultViewModeSetting = new CLSSetting("DefaultFactorViewMode");

            // The setting holds the enum's integer value; empty means the list layout, and
            // non-numeric text makes int.Parse throw.
            if (!string.IsNullOrEmpty(defaultViewModeSetting.Value))
                this.initialViewMode = this.effectiveViewMode = (ViewMode)(int.Parse(defaultViewModeSetting.Value));
            else
                this.initialViewMode = this.effectiveViewMode = ViewMode.List;

            effectiveProducts = Cache.Products;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.FactorMainFragmentLayout, container, false);

            recycler = view.FindViewById<RecyclerView>(Resource.Id.factorMainFrgmnt_recycler);

            Populate();

            return view;
        }

        private void Populate()
        {
            recycler.SetItemAnimator(new DefaultItemAnimator());

            // Builds the layout manager and adapter for the mode chosen in OnCreate.
            ChangeViewMode(effectiveViewMode);
        }

        public static FactorMainFragment NewInstance()
        {
            var frg = new FactorMainFragment { };
            return frg;
        }

        /// <summary>
        /// I'm sure, that sometimes we must change the items source of the adapter.
        /// </summary>
        public void ChangeItemSet(IEnumerable<CLSProducts> list)
        {
            // ToList copies the sequence, so later changes to the caller's collection do not reach
            // the adapter.
            effectiveProducts = list.ToList() ?? throw new ArgumentNullException(nameof(list));

            // The layout manager is left as it is; a mode outside these three cases matches no
            // branch and keeps the old adapter.
            switch (effectiveViewMode)
            {
                case ViewMode.List:
                    var currAdapter = new HorizontalFactorProductAdapter(Activity, effectiveProducts, recycler);
                    currAdapter.SumChanged -= Adapter_InventoryChanged;
                    // Subscribing each new adapter keeps the fragment's SumChanged fed by
                    // whichever adapter is shown.
                    currAdapter.SumChanged += Adapter_InventoryChanged;
                    recycler.SetAdapter(currAdapter);
                    adapter = currAdapter;
                    break;
                case ViewMode.GridSmall:
                    var currAdapter2 = new Adapters.SmallGridFactorProductAdapter(effectiveProducts, Activity, recycler);
                    currAdapter2.SumChanged -= Adapter_InventoryChanged;
                    currAdapter2.SumChanged += Adapter_InventoryChanged;
                    recycler.SetAdapter(currAdapter2);
                    adapter = currAdapter2;
                    break;
                case ViewMode.GridLarge:
                    var currAdapter3 = new Adapters.LargeGridFactorProductAdapter(effectiveProducts, Activity, recycler);
                    currAdapter3.SumChanged -= Adapter_InventoryChanged;
                    currAdapter3.SumChanged += Adapter_InventoryChanged;
                    recycler.SetAdapter(currAdapter3);
                    adapter = currAdapter3;
                    break;
            }
        }

        /// <summary>
        /// Changes the current <see cref="ViewMode"/> and refershes <see cref="Adapter"/> and the representation on this <see cref="Fragment"/>.
        /// </summary>
        /// <param name="mode">The <see cref="ViewMode"/> value to changed to.</param>
        public void ChangeViewMode(ViewMode mode)
        {
            // Span counts come from string resources and are parsed on every call, so those
            // strings must be integers.
            var largeSpanCount = int.Parse(Resources.GetString(Resource.String.PRODUCT_LIST_GRID_LARGE_SPAN_COUNT));
            var smallSpanCount = int.Parse(Resources.GetString(Resource.String.PRODUCT_LIST_GRID_SMALL_SPAN_COUNT));

            var defaultViewModeSetting = new CLSSetting("DefaultFactorViewMode");

            switch (mode)
            {
                case ViewMode.List:
                    recycler.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
                    var currAdapter = new HorizontalFactorProductAdapter(Activity, effectiveProducts, recycler);
                    currAdapter.SumChanged -= Adapter_InventoryChanged;
                    currAdapter.SumChanged += Adapter_InventoryChanged;
                    recycler.SetAdapter(currAdapter);
                    adapter = currAdapter;
                    break;
                case ViewMode.GridSmall:
                    recycler.SetLayoutManager(new GridLayoutManager(Activity, smallSpanCount));
                    var currAdapter2 = new SmallGridFactorProductAdapter(effectiveProducts, Activity, recycler);
                    currAdapter2.SumChanged -= Adapter_InventoryChanged;
                    currAdapter2.SumChanged += Adapter_InventoryChanged;
                    recycler.SetAdapter(currAdapter2);
                    adapter = currAdapter2;
                    break;
                case ViewMode.GridLarge:
                    recycler.SetLayoutManager(new GridLayoutManager(Activity, largeSpanCount));
                    var currAdapter3 = new LargeGridFactorProductAdapter(effectiveProducts, Activity, recycler);
                    currAdapter3.SumChanged -= Adapter_InventoryChanged;
                    currAdapter3.SumChanged += Adapter_InventoryChanged;
                    recycler.SetAdapter(currAdapter3);
                    adapter = currAdapter3;
                    break;
                // An unknown mode falls back to the list layout, but effectiveViewMode still
                // records the unknown value.
                default:
                    recycler.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
                    var currAdapter4 = new HorizontalFactorProductAdapter(Activity, effectiveProducts, recycler);
                    currAdapter4.SumChanged -= Adapter_InventoryChanged;
                    currAdapter4.SumChanged += Adapter_InventoryChanged;
                    recycler.SetAdapter(currAdapter4);
                    adapter = currAdapter4;
                    break;
            }

            effectiveViewMode = mode;

            // The chosen mode becomes the saved default; the app settings cache is refreshed once
            // the save task completes, whether it succeeded or not.
            defaultViewModeSetting.Value = ((int)effectiveViewMode).ToString();
            defaultViewModeSetting.SaveAsync().ContinueWith((t) => Cache.RefreshAppSettingsAsync());
        }

        private void Adapter_InventoryChanged(object sender, EventArgs e)
        {
            OnInventoryChanged(e);
        }
        protected void OnInventoryChanged(EventArgs e)
        {            
            // Adapter sum changes are passed on with this fragment as sender.
            SumChanged?.Invoke(this, e);            
        }

        public void RefreshAdapter()
        {
            // Makes the current adapter rebind its rows; it does nothing before the view exists.
            if (recycler != null && recycler.GetAdapter() != null)
                recycler.GetAdapter().NotifyDataSetChanged();
        }

        public override void OnDestroy()
        {
            // Drops the product list, disposes the last adapter and clears all SumChanged
            // subscribers before the base cleanup.
            effectiveProducts = null;
            adapter?.Dispose();
            SumChanged = null;
            base.OnDestroy();
        }
    }
}
