/*
 * Shows the discount editor and the item list for the factor held by the hosting activity, which
 * is cast to IFactor on every use. The percent and amount fields mirror each other. A typed value
 * is converted and written into the other field with isEditing set, so that field's handler
 * returns at once. The value is then stored on the factor and announced through OnSumChanged,
 * which raises SumChanged and redraws the footer totals. When the page becomes visible, the
 * discount is recomputed from the percent, the fields are enabled only for a positive item sum,
 * and the list and footer are rebuilt.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using IXRIVAN.DAL;
using IXRIVAN.Adapters;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Firebase.Crash;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;

namespace IXRIVAN.Fragments.Factor
{
	/// <summary>
	/// Implements ITotalSum, and this fragment is passed to each FactorItemsAdapter it builds;
	/// SumChanged is its outward notice of a discount change.
	/// </summary>
	class FactorExtraFragment : Android.Support.V4.App.Fragment, ITotalSum
	{
		PersianEditText discountPercent;
        PersianEditText discountPrice;
        PersianTextView footerDiscount;
        PersianTextView footerSum;
        PersianTextView footerCount;
        RecyclerView productItems;
        LinearLayout headerParent;
        LinearLayout footerSumParent;
        LinearLayout footerDiscountParent;
        LinearLayout footerCountParent;
        /// <summary>
        /// Set while code writes one discount field from the other. Both TextChanged handlers
        /// return at once while it is true, which keeps a programmatic write from being treated as
        /// new user input.
        /// </summary>
        bool isEditing = false;
        /// <summary>
        /// Held around the isEditing set-and-reset pair in both handlers and in RefreshDiscount.
        /// </summary>
        readonly object loc = new object();
		#region Override
		public override void OnCreate( Bundle savedInstanceState )
		{
			base.OnCreate( savedInstanceState );
		}
		public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
		{
			// Initialize must bind the fields before Populate reads them.
			View view = inflater.Inflate( Resource.Layout.PageFactorExtra, container, false );
            Initialize( view );
            Populate();
			return view;
		}

        /// <summary>
        /// Detaches the handlers Populate attached, so the fields of the destroyed view stop
        /// calling into this fragment.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            discountPercent.TextChanged -= DiscountPercent_TextChanged;
            discountPrice.TextChanged -= DiscountPrice_TextChanged;
        }

        /// <summary>
        /// The refresh runs only when the hint turns true and the view exists; before OnCreateView,
        /// View is null and the fields are unbound.
        /// </summary>
        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;
                if(value && View != null)
                {
                    // Recomputes the amount from the percent first, so the footer drawn at the end
                    // of SetupAdapter shows the updated Discount.
                    RefreshDiscount();
                    MonitorPrice();
                    SetupAdapter();
                }
            }
        }
        #endregion
        #region Public
        #region Events
        public event EventHandler SumChanged;
        #endregion
		public static FactorExtraFragment NewInstance()
		{
            FactorExtraFragment fragment = new FactorExtraFragment();
			return fragment;
		}
        #endregion
        #region Privates
        private void Initialize( View View )
        {
            discountPercent = View.FindViewById<PersianEditText>( Resource.Id.extraFactorDiscountPercentEdit );
            discountPrice = View.FindViewById<PersianEditText>( Resource.Id.extraFactorDiscountPriceEdit );
            footerSum = View.FindViewById<PersianTextView>( Resource.Id.footerSumAmount );
            footerDiscount = View.FindViewById<PersianTextView>( Resource.Id.footerDiscountAmount );
            footerCount = View.FindViewById<PersianTextView>( Resource.Id.footerCountAmount );
            productItems = View.FindViewById<RecyclerView>( Resource.Id.extraFactorProductItems );
            headerParent = View.FindViewById<LinearLayout>( Resource.Id.headerParent );
            footerSumParent = View.FindViewById<LinearLayout>( Resource.Id.footerSumParent );
            footerDiscountParent = View.FindViewById<LinearLayout>( Resource.Id.footerDiscountParent );
            footerCountParent = View.FindViewById<LinearLayout>( Resource.Id.footerCountParent );
        }
        private void Populate()
        {
            try
            {
                // Fills the fields before the handlers are attached, so these writes do not feed
                // back into the factor.
                InitializeDiscount();
                // Keeps an animator or layout manager that is already set on the view.
                if( productItems.GetItemAnimator() == null )
                {
                    productItems.SetItemAnimator( new Android.Support.V7.Widget.DefaultItemAnimator() );
                }
                if( productItems.GetLayoutManager() == null )
                {
                    productItems.SetLayoutManager( new Android.Support.V7.Widget.LinearLayoutManager( this.Activity, Android.Support.V7.Widget.LinearLayoutManager.Vertical, false ) );
                }
                productItems.SetAdapter( new FactorItemsAdapter( Activity, productItems, this ) );
                // Removing before adding leaves exactly one subscription, even if Populate runs
                // again on the same fields.
                discountPercent.TextChanged -= DiscountPercent_TextChanged;
                discountPercent.TextChanged += DiscountPercent_TextChanged;
                discountPrice.TextChanged -= DiscountPrice_TextChanged;
                discountPrice.TextChanged += DiscountPrice_TextChanged;
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
        }
        
		/// <summary>
		/// Treats the text as a whole amount and derives the percent from the item sum. With
		/// AghlamSum 2000, typing 150 gives 150 / 2000 * 100 = 7.5, shown as 7.50 by N2; typing 20
		/// gives 1, shown as 1 by N0. Text that is not an int throws into the catch, leaving the
		/// factor unchanged.
		/// </summary>
		private void DiscountPrice_TextChanged( object sender, TextChangedEventArgs e )
		{
            if(isEditing)
            {
				return;
			}
            ClsPishFactor factor = ((IFactor)Activity).Factor;
            try
            {
                int effectiveValue = Int32.Parse( Text.FixString( e.Text.ToString() ) );
                // With a zero or negative item sum, Discount is left as it was, but the factor is
                // still reassigned and SumChanged is still raised.
                if( factor.AghlamSum > 0 )
                {
                    lock( loc )
                    {
                        isEditing = true;
						double temp = effectiveValue / (Double)factor.AghlamSum * 100;
						temp = Math.Round(temp, 2);
                        discountPercent.Text = temp.ToString(temp % 1 == 0 ? "N0" : "N2");
                        isEditing = false;
                    }
                    factor.Discount = effectiveValue;
                }
                ((IFactor)Activity).Factor = factor;
                OnSumChanged( new EventArgs() );
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
		}
        /// <summary>
        /// Derives the amount from a percent. For example, 7.5 with AghlamSum 1999 gives 149.925:
        /// the amount field shows the rounded 150, while Discount keeps 149.925.
        /// </summary>
        private void DiscountPercent_TextChanged( object sender, TextChangedEventArgs e )
        {
            if(isEditing)
            {
				return;
			}
			ClsPishFactor factor = ((IFactor)Activity).Factor;
			try
			{
                
                double effectiveValue = Double.Parse( Text.FixString( e.Text.ToString() ) );
                // Text that parses to NaN or infinity is ignored before any field or the factor
                // changes.
                if( Double.IsNaN(effectiveValue) || Double.IsInfinity(effectiveValue) )
				{
					return;
				}
					// Only a zero sum skips the update here, whereas the amount handler needs a
					// positive sum.
					if ( factor.AghlamSum != 0 )
				{
					lock( loc )
					{
						isEditing = true;
                        double temp = ( effectiveValue * (Double)factor.AghlamSum ) / 100;
						discountPrice.Text = Math.Round( temp, 0 ).ToString();
						factor.Discount = (decimal)temp;

						isEditing = false;
                    }
				}
			 ((IFactor)Activity).Factor = factor;
				OnSumChanged( new EventArgs() );
			}
			catch( Exception ex )
			{
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
			}
		}
        /// <summary>
        /// Recomputes the amount from the percent text against the current item sum and stores it
        /// as Discount; with a zero sum, the percent is reset to 0 and Discount becomes 0. Returns
        /// early if the view is not yet bound or a mirror write is in progress.
        /// </summary>
        private void RefreshDiscount()
        {
            if( discountPercent == null )
            {
                return;
			}
			if( isEditing )
			{
				return;
			}
			try
			{
                decimal effectiveValue = Decimal.Parse( Text.FixString( discountPercent.Text ) );
                var factor = ((IFactor)Activity).Factor;
                lock( loc )
                {
                    isEditing = true;
                    // The cast truncates, while Discount below is rounded: 10 percent of 126 shows
                    // 12 here but stores 13.
                    discountPrice.Text = ( (int)( ( effectiveValue*factor.AghlamSum ) / 100m ) ).ToString();
                    if(factor.AghlamSum != 0)
                    {
						// Rewriting the percent normalises its format, so 7.5 becomes 7.50 and
						// 10.0 becomes 10.
						discountPercent.Text = effectiveValue.ToString( effectiveValue % 1 == 0 ? "N0" : "N2" );
                    }
                    else
                    {
                        discountPercent.Text = "0";
                    }
                    isEditing = false;
                }
                factor.Discount = Math.Round((effectiveValue*factor.AghlamSum)/ 100m,0);
                ((IFactor)Activity).Factor = factor;
            }
			catch( Exception ex )
			{
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
			}
        }
        /// <summary>
        /// Loads the stored Discount into both fields when the view is created. The amount is
        /// truncated to an int, and the percent is Discount / AghlamSum * 100 in decimal, so 150 of
        /// 2000 shows 7.50.
        /// </summary>
        private void InitializeDiscount()
        {
            try
            {
                var factor = ((IFactor) Activity).Factor;
				// The flag keeps RefreshDiscount from running while these writes are made.
				isEditing = true;
                discountPrice.Text = ((int)factor.Discount).ToString();
                if( factor.AghlamSum > 0 )
                {
					decimal temp = factor.Discount / factor.AghlamSum * 100;
                    discountPercent.Text = temp.ToString(temp%1 == 0 ? "N0" : "N2");
                }
                else
                {
                    discountPercent.Text = "0";
                }
                isEditing = false;
            }
			catch( Exception ex )
			{
                Loger.StartLog( ex, "" );FirebaseCrash.Report(ex);
			}
        }
        /// <summary>
        /// Called by the discount handlers after each update. Raises SumChanged with fresh
        /// arguments, then redraws the footer totals from the factor.
        /// </summary>
        public void OnSumChanged( EventArgs e )
        {
            SumChanged?.Invoke( this, new EventArgs() );
            RefreshHeaderAndFooter();
        }
        /// <summary>
        /// Both fields are editable only while the item sum is positive, which matches the amount
        /// handler's check.
        /// </summary>
        private void MonitorPrice()
        {
            try
            {
                var factor = ((IFactor) Activity).Factor;
                if( factor.AghlamSum > 0 )
                {
                    discountPercent.Enabled = true;
                    discountPrice.Enabled = true;
                }
                else
                {
                    discountPrice.Enabled = false;
					discountPercent.Enabled = false;
                }
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
        }
        /// <summary>
        /// Builds a new FactorItemsAdapter and shows the header, list and footers only when the
        /// factor has items; with no items they are all set to Gone. The footer totals are redrawn
        /// in both cases.
        /// </summary>
        private void SetupAdapter()
        {
            try
            {
                if(((IFactor) Activity).Factor.Items.Count > 0)
                {
                    headerParent.Visibility = ViewStates.Visible;
                    productItems.Visibility = ViewStates.Visible;
                    footerSumParent.Visibility = ViewStates.Visible;
                    footerDiscountParent.Visibility = ViewStates.Visible;
                    footerCountParent.Visibility = ViewStates.Visible;

                    productItems.SetAdapter( new FactorItemsAdapter( Activity, productItems, this ) );
                }
                else
                {
                    headerParent.Visibility = ViewStates.Gone;
                    productItems.Visibility = ViewStates.Gone;
                    footerSumParent.Visibility = ViewStates.Gone;
                    footerDiscountParent.Visibility = ViewStates.Gone;
                    footerCountParent.Visibility = ViewStates.Gone;
                }
             RefreshHeaderAndFooter();
            }
			catch( Exception ex )
			{
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
			}
        }
        /// <summary>
        /// N0 rounds and adds group separators, so a Discount of 149.925 shows as 150.
        /// </summary>
        private void RefreshHeaderAndFooter()
        {
            try
            {
                var factor = ((IFactor) Activity).Factor;
                this.footerDiscount.Text = factor.Discount.ToString("N0");
                this.footerSum.Text = factor.Sum.ToString("N0");
                this.footerCount.Text = factor.Items.Count.ToString();
            }
            catch(Exception ex)
            {
                Loger.StartLog( ex, "" ); FirebaseCrash.Report( ex );
            }
        }
        #endregion
    }
}
