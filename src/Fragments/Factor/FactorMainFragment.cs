/*
 * Hosts the product picker for a factor in a RecyclerView shown as a list, a small grid or a large
 * grid. OnCreate takes the starting mode from the stored DefaultFactorViewMode setting (List when
 * empty), takes the cached product list, and reads customerId and groupId from the arguments that
 * NewInstance sets. OnCreateView then builds the layout manager and adapter through
 * ChangeViewMode. Each adapter built gets the current customer and group, and its SumChanged is
 * relayed as this fragment's SumChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IXRIVAN.Adapters;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using Firebase.Crash;
using Android.Support.V7.Widget;

namespace IXRIVAN.Fragments.Factor
{
	/// <summary>
	/// Implements IDependsOnCustomer so the customer can change after creation; the id is also kept
	/// for adapters built later.
	/// </summary>
	class FactorMainFragment : Android.Support.V4.App.Fragment, ITotalSum, IDependsOnCustomer
	{
        /// <summary>
        /// effectiveViewMode tracks the mode of the adapter in use, and ChangeItemSet switches on
        /// it.
        /// </summary>
        ViewMode initialViewMode;
        ViewMode effectiveViewMode;
        /// <summary>
        /// Products bound to each adapter built; starts as Cache.Products and is replaced by
        /// ChangeItemSet.
        /// </summary>
        List<ClsProducts> effectiveProducts;
        #region Public
        #region Properties
        /// <summary>
        /// Casts the current adapter: a null adapter gives null, and an adapter without IFilterable
        /// throws InvalidCastException.
        /// </summary>
        public Android.Widget.IFilterable FilterableAdapter
        {
            get
            {
                return (Android.Widget.IFilterable)recycler.GetAdapter();
            }
        }
        #endregion
        #region Events
        public event EventHandler SumChanged;
        #endregion
        #endregion
        #region Overrride
        public override void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );
            try
            {
                // Times the setting read and cache load, then writes the elapsed time to the
                // console.
                System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
                System.Console.WriteLine( "starting onCreate" );
                watch.Start();
                ClsSetting setting = new ClsSetting( "DefaultFactorViewMode" );

                if( !String.IsNullOrEmpty( setting.Value ) )
                {
                    // The stored value is the ViewMode number that ChangeViewMode writes. A
                    // non-numeric value throws into the catch, so the cached products and the
                    // arguments are not read.
                    this.initialViewMode = this.effectiveViewMode = (ViewMode)Int32.Parse( setting.Value );
                }
                else
                {
                    this.initialViewMode = this.effectiveViewMode = ViewMode.List;
                }
                effectiveProducts = Cache.Products;
                watch.Stop();
                System.Console.WriteLine( "elapsed: " + watch.Elapsed );

                // Without arguments, both ids stay 0.
                if( Arguments != null )
                {
                    customerId = Arguments.GetInt( "customerId" );
                    groupId = Arguments.GetInt( "groupId" );
                }
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
        }
        RecyclerView recycler;
        /// <summary>
        /// Last adapter built, kept so OnDestroyView can detach its SumChanged handler.
        /// </summary>
        ITotalSum adapter;
        public override Android.Views.View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            View view = inflater.Inflate( Resource.Layout.PageFactorMain, container, false );
            this.recycler = view.FindViewById<RecyclerView>( Resource.Id.mainFactorRecycler );
            // recycler must be bound before Populate, which builds the adapter for the stored
            // mode.
            Populate();
			return view;
        }
        private void Populate()
        {
            try
            {
                recycler.SetItemAnimator( new Android.Support.V7.Widget.DefaultItemAnimator() );
                // ChangeViewMode also saves this mode back to the setting.
                ChangeViewMode( effectiveViewMode );
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
        }
        /// <summary>
        /// The ids travel in the argument bundle, from which OnCreate reads them.
        /// </summary>
        public static FactorMainFragment NewInstance( int customerId, int groupId )
		{
			FactorMainFragment fragment = new FactorMainFragment();
			Bundle arguments = new Bundle();
            arguments.PutInt( "customerId", customerId );
            arguments.PutInt( "groupId", groupId );
			fragment.Arguments = arguments;
			return fragment;
		}
        /// <summary>
        /// Replaces the products and group, then rebuilds the adapter for the current mode while
        /// keeping the existing layout manager. A mode outside the three cases leaves the old
        /// adapter in place. A null list throws before the try, so the caller receives the
        /// exception.
        /// </summary>
        public void ChangeItemSet( IEnumerable<ClsProducts> list, int groupId )
        {
            if( list == null )
            {
                throw new ArgumentNullException( "list" );
            }
            this.groupId = groupId;
            try
            {
                // ToList materialises the sequence into a new list, so later changes to the
                // caller's sequence do not reach the adapter.
                this.effectiveProducts = list.ToList();
                switch( this.effectiveViewMode )
                {
                    case ViewMode.List:
                        var horizontalAdapter = new HorizontalFactorProductAdapter( this, this.effectiveProducts, recycler, Activity, groupId );
                        // Removing before adding keeps one handler on the new adapter.
                        horizontalAdapter.SumChanged -= Adapter_InventoryChanged;
                        horizontalAdapter.SumChanged += Adapter_InventoryChanged;
                        horizontalAdapter.SetCustomer( this.customerId );
                        recycler.SetAdapter( horizontalAdapter );
						this.adapter = horizontalAdapter;
						break;
                    case ViewMode.GridSmall:
                        var smallGridAdapter = new SmallGridFactorProductAdapter( this.effectiveProducts, Activity, recycler, this, groupId );
                        smallGridAdapter.SumChanged -= Adapter_InventoryChanged;
                        smallGridAdapter.SumChanged += Adapter_InventoryChanged;
                        smallGridAdapter.SetCustomer( this.customerId );
                        recycler.SetAdapter( smallGridAdapter );
                        this.adapter = smallGridAdapter;
						break;
					case ViewMode.GridLarge:
						var largeGridAdapter = new LargeGridFactorProductAdapter( this.effectiveProducts, Activity, recycler, this, groupId );
						largeGridAdapter.SumChanged -= Adapter_InventoryChanged;
						largeGridAdapter.SumChanged += Adapter_InventoryChanged;
						largeGridAdapter.SetCustomer( this.customerId );
						recycler.SetAdapter( largeGridAdapter );
						this.adapter = largeGridAdapter;
						break;
                }
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
        }
        /// <summary>
        /// Builds the layout manager and adapter for the mode, records the mode and saves it
        /// asynchronously as the default. Any other value gets the list layout but is stored as
        /// given. Column counts come from string resources, so a non-numeric resource throws into
        /// the catch before anything changes.
        /// </summary>
        public void ChangeViewMode( ViewMode mode )
        {
            try
            {
                int largeGridColumns = Int32.Parse(Resources.GetString(Resource.String.FactorLargeGridColumns));
				int smallGridColumns = Int32.Parse(Resources.GetString(Resource.String.FactorSmallGridColumns));
				ClsSetting setting = new ClsSetting( "DefaultFactorViewMode" );
                switch( mode )
                {
                    case ViewMode.List:
                        recycler.SetLayoutManager( new Android.Support.V7.Widget.LinearLayoutManager( this.Activity, Android.Support.V7.Widget.LinearLayoutManager.Vertical, false ) );
                        var horizontalAdapter = new HorizontalFactorProductAdapter( this, this.effectiveProducts, recycler, Activity, groupId );
                        horizontalAdapter.SumChanged -= Adapter_InventoryChanged;
                        horizontalAdapter.SumChanged += Adapter_InventoryChanged;
						horizontalAdapter.SetCustomer( this.customerId );
						recycler.SetAdapter( horizontalAdapter );
						this.adapter = horizontalAdapter;
						break;
                    case ViewMode.GridSmall:
						recycler.SetLayoutManager( new Android.Support.V7.Widget.GridLayoutManager( this.Activity, smallGridColumns ) );
						var smallGridAdapter = new SmallGridFactorProductAdapter( this.effectiveProducts, Activity, recycler, this,groupId );
						smallGridAdapter.SumChanged -= Adapter_InventoryChanged;
						smallGridAdapter.SumChanged += Adapter_InventoryChanged;
						smallGridAdapter.SetCustomer( this.customerId );
						recycler.SetAdapter( smallGridAdapter );
						this.adapter = smallGridAdapter;
						break;
					case ViewMode.GridLarge:
						recycler.SetLayoutManager( new Android.Support.V7.Widget.GridLayoutManager( this.Activity, largeGridColumns ) );
						var largeGridAdapter = new LargeGridFactorProductAdapter( this.effectiveProducts, Activity, recycler, this, groupId );
						largeGridAdapter.SumChanged -= Adapter_InventoryChanged;
						largeGridAdapter.SumChanged += Adapter_InventoryChanged;
						largeGridAdapter.SetCustomer( this.customerId );
						recycler.SetAdapter( largeGridAdapter );
						this.adapter = largeGridAdapter;
						break;
					default:
						recycler.SetLayoutManager( new Android.Support.V7.Widget.LinearLayoutManager( this.Activity, Android.Support.V7.Widget.LinearLayoutManager.Vertical, false ) );
						var defaultAdapter = new HorizontalFactorProductAdapter( this, this.effectiveProducts, recycler, Activity, groupId );
						defaultAdapter.SumChanged -= Adapter_InventoryChanged;
						defaultAdapter.SumChanged += Adapter_InventoryChanged;
						defaultAdapter.SetCustomer( this.customerId );
						recycler.SetAdapter( defaultAdapter );
						this.adapter = defaultAdapter;
						break;
				}
                // Recorded only after the switch succeeds, so a failed build neither changes the
                // mode nor saves it.
                this.effectiveViewMode = mode;
                setting.Value = ((int)(this.effectiveViewMode)).ToString();
                setting.SaveAsync();
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" );FirebaseCrash.Report(ex);
            }
        }
        /// <summary>
        /// Relays an adapter's SumChanged, so listeners see this fragment as the sender.
        /// </summary>
        void Adapter_InventoryChanged( object sender, EventArgs e )
        {
            OnInventoryChanged( e );
        }
        protected void OnInventoryChanged( EventArgs e )
        {
            SumChanged?.Invoke( this, e );
        }
        /// <summary>
        /// Redraws the current adapter without rebuilding it; does nothing before the view exists
        /// or when no adapter is set.
        /// </summary>
        public void RefreshAdapter()
        {
            try
            {
                if(recycler != null && recycler.GetAdapter() != null)
                {
                    recycler.GetAdapter().NotifyDataSetChanged();
                }
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
        }
        public override void OnDestroyView()
        {
            // adapter is only assigned by ChangeViewMode or ChangeItemSet; both may have failed.
            if (this.adapter != null)
                this.adapter.SumChanged -= Adapter_InventoryChanged;
            base.OnDestroyView();
        }
        /// <summary>
        /// Clears the product list and removes every SumChanged subscriber.
        /// </summary>
        public override void OnDestroy()
        {
			effectiveProducts = null;
            SumChanged = null;
            base.OnDestroy();
        }
        /// <summary>
        /// Passed to each adapter built; customerId is updated by SetCustomer and groupId by
        /// ChangeItemSet.
        /// </summary>
        int customerId, groupId;
        /// <summary>
        /// Stores the id for adapters built later and forwards it to the current adapter when that
        /// adapter implements IDependsOnCustomer. Called before OnCreateView, recycler is null and
        /// the exception is logged, but the id is already stored.
        /// </summary>
        public void SetCustomer( int customerId )
        {
            try
            {
                this.customerId = customerId;
                if(recycler.GetAdapter() != null)
                {
                    (recycler.GetAdapter() as IDependsOnCustomer)?.SetCustomer( customerId );
                }
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
        }
        #endregion
    }
}
