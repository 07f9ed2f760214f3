/*
 * Builds a dashboard panel of tappable sections for customers, products, banks, sandoghs, cost,
 * withdraw and other accounts, each section shown or hidden by the user's permissions in
 * AccessControl. OnCreateView inflates the layout, Initialize looks up every view, and Populate
 * wires the clicks and fills the count bubbles, in that order, since Populate reads the fields
 * Initialize sets. Each permitted tap opens a list or add activity, with the account sections
 * sharing HesabListActivity and differing only in an int extra. Customer and product counts start
 * from Cache and are then refreshed by Cache events until OnDestroyView unsubscribes them.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IXRIVAN.Misc;
using Android.Graphics;
using IXRIVAN.Classes.Misc;
using IXRIVAN.Activities;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;
using IXRIVAN.Classes;
using Android.Support.V4.App;
using Android.Support.Constraints;

namespace IXRIVAN.Fragments.Main
{
    /// <summary>
    /// Support-library fragment whose fields are rebound each time its view is created, so they
    /// refer to the current view only between OnCreateView and OnDestroyView.
    /// </summary>
    class MainBasicInfoFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Count bubbles; only the customer and product ones get text here, and the bank and
        /// sandogh ones are hidden in Populate.
        /// </summary>
        PersianTextView customerCountBubble;
        PersianTextView productCountBubble;
        PersianTextView bankCountBubble;
        PersianTextView sandoghCountBubble;
        PersianTextView otherAccountsCountBubble;
        PersianTextView costCountBubble;
        PersianTextView withdrawCountBubble;

        PersianTextView customerHeaderLabel;
        PersianTextView productHeaderLabel;
        PersianTextView bankHeaderLabel;
        PersianTextView sandoghHeaderLabel;
        PersianTextView otherAccountsHeaderLabel;
        PersianTextView costHeaderLabel;
        PersianTextView withdrawHeaderLabel;

        /// <summary>
        /// Tappable section rows; a row the user may not see is set to Gone along with its divider.
        /// </summary>
        ImageView customerAdd;
        ConstraintLayout banksContainer;
        ConstraintLayout sandoghsContainer;
        ConstraintLayout productsContainer;
        ConstraintLayout customersContainer;
        ConstraintLayout otherAccountsContainer;
        ConstraintLayout costContainer;
        ConstraintLayout withdrawContainer;

        FrameLayout banksDivider;
        FrameLayout sandoghsDivider;
        FrameLayout productsDivider;
        FrameLayout customersDivider;
        FrameLayout otherAccountsDivider;
        FrameLayout costDivider;
        FrameLayout withdrawDivider;

        /// <summary>
        /// Removes every handler added in OnCreateView and Populate, so the Cache events stop
        /// holding this fragment through their delegates and stop posting text to a view that has
        /// been torn down.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            Cache.CustomerCountChanged -= Cache_CustomerCountChanged;
            Cache.ProductCountChanged -= Cache_ProductCountChanged;
            // Click handlers are removed whether or not Populate added them, because Populate adds
            // each one only when its permission passes.
            customersContainer.Click -= CustomerHeader_Click;
            customerAdd.Click -= CustomerAdd_Click;
            productsContainer.Click -= ProductHeader_Click;
            sandoghsContainer.Click -= SandoghHeader_Click;
            banksContainer.Click -= BankHeader_Click;
            costContainer.Click -= CostContainer_Click;
            withdrawContainer.Click -= WithdrawContainer_Click;
            otherAccountsContainer.Click -= OtherAccountsContainer_Click;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            var fragment = inflater.Inflate(Resource.Layout.main_basicInfo, container, false);
            // Must run before Populate, which dereferences every field set here; an id missing
            // from the layout leaves a null field and fails there.
            Initialize(fragment);
            Populate();
            // Subscribed with each view and removed in OnDestroyView, so a view recreated from
            // the back stack keeps its counts current.
            Cache.CustomerCountChanged += Cache_CustomerCountChanged;
            Cache.ProductCountChanged += Cache_ProductCountChanged;
            return fragment;
        }

        /// <summary>
        /// Creates the fragment with no arguments bundle, so it needs no state to be restored.
        /// </summary>
        public static MainBasicInfoFragment NewInstance()
        {
            var fragment = new MainBasicInfoFragment();
            return fragment;
        }

        /// <summary>
        /// Binds fields to views in the inflated layout by resource id.
        /// </summary>
        void Initialize(View view)
        {
            customerCountBubble = view.FindViewById<PersianTextView>(Resource.Id.customerCount);
            productCountBubble = view.FindViewById<PersianTextView>(Resource.Id.productCount);
            bankCountBubble = view.FindViewById<PersianTextView>(Resource.Id.bankCount);
            sandoghCountBubble = view.FindViewById<PersianTextView>(Resource.Id.sandughCount);
            otherAccountsCountBubble = view.FindViewById<PersianTextView>(Resource.Id.otherCount);
            costCountBubble = view.FindViewById<PersianTextView>(Resource.Id.costCount);
            withdrawCountBubble = view.FindViewById<PersianTextView>(Resource.Id.withdrawCount);

            customerHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.customersHeaderLabel);
            productHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.productsHeaderLabel);
            bankHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.banksHeaderLabel);
            sandoghHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.sandoghsHeaderLabel);
            otherAccountsHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.otherAccountsHeaderLabel);
            costHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.costHeaderLabel);
            withdrawHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.withdrawHeaderLabel);

            customerAdd = view.FindViewById<ImageView>(Resource.Id.customerAdd);
            customersContainer = view.FindViewById<ConstraintLayout>(Resource.Id.customerContainer);
            productsContainer = view.FindViewById<ConstraintLayout>(Resource.Id.productsContainer);
            banksContainer = view.FindViewById<ConstraintLayout>(Resource.Id.banksContainer);
            sandoghsContainer = view.FindViewById<ConstraintLayout>(Resource.Id.sandoghsContainer);
            otherAccountsContainer = view.FindViewById<ConstraintLayout>(Resource.Id.otherAccountsContainer);
            costContainer = view.FindViewById<ConstraintLayout>(Resource.Id.costContainer);
            withdrawContainer = view.FindViewById<ConstraintLayout>(Resource.Id.withdrawContainer);

            banksDivider = view.FindViewById<FrameLayout>(Resource.Id.banksDivider);
            sandoghsDivider = view.FindViewById<FrameLayout>(Resource.Id.sandoghsDivider);
            productsDivider = view.FindViewById<FrameLayout>(Resource.Id.productsDivider);
            customersDivider = view.FindViewById<FrameLayout>(Resource.Id.customersDivider);
            otherAccountsDivider = view.FindViewById<FrameLayout>(Resource.Id.otherAccountsDivider);
            costDivider = view.FindViewById<FrameLayout>(Resource.Id.costDivider);
            withdrawDivider = view.FindViewById<FrameLayout>(Resource.Id.withdrawDivider);
        }

        /// <summary>
        /// Applies permissions section by section, then fills the count bubbles.
        /// </summary>
        void Populate()
        {
            #region AccessControl
            // Without Customer_See the customer row stays visible but does nothing when tapped,
            // unlike the other sections, which are hidden.
            if (AccessControl.GetValue(State.Customer_See))
                customersContainer.Click += CustomerHeader_Click;

            // Without Customer_Insert the add icon is disabled instead of hidden, so the row
            // layout keeps its shape.
            if (AccessControl.GetValue(State.Customer_Insert))
                customerAdd.Click += CustomerAdd_Click;
            else
                customerAdd.Enabled = false;

            if (AccessControl.GetValue(State.Product_See))
                productsContainer.Click += ProductHeader_Click;
            else
            {
                productsContainer.Visibility = ViewStates.Gone;
                productsDivider.Visibility = ViewStates.Gone;
            }
            if (AccessControl.GetValue(State.Sandogh_See))
                sandoghsContainer.Click += SandoghHeader_Click;
            else
            {
                sandoghsContainer.Visibility = ViewStates.Gone;
                sandoghsDivider.Visibility = ViewStates.Gone;
            }

            if (AccessControl.GetValue(State.Bank_See))
                banksContainer.Click += BankHeader_Click;
            else
            {
                banksContainer.Visibility = ViewStates.Gone;
                banksDivider.Visibility = ViewStates.Gone;
            }

            if (AccessControl.GetValue(State.Hazine_See))
                costContainer.Click += CostContainer_Click;
            else
            {
                costContainer.Visibility = ViewStates.Gone;
                costDivider.Visibility = ViewStates.Gone;
            }

            if (AccessControl.GetValue(State.Bardasht_See))
                withdrawContainer.Click += WithdrawContainer_Click;
            else
            {
                withdrawContainer.Visibility = ViewStates.Gone;
                withdrawDivider.Visibility = ViewStates.Gone;
            }

            // Both Hesab permissions are required; the non-short-circuit & calls GetValue for both
            // even when the first returns false.
            if (AccessControl.GetValue(State.Hesab_SeeAccount) & AccessControl.GetValue(State.Hesab_See))
                otherAccountsContainer.Click += OtherAccountsContainer_Click;
            else
            {
                otherAccountsContainer.Visibility = ViewStates.Gone;
                otherAccountsDivider.Visibility = ViewStates.Gone;
            }

            #endregion

            // Counts are read once here; later changes arrive through the Cache handlers
            // subscribed in OnCreateView.
            customerCountBubble.Text = Cache.Customers.Count.ToString();
            productCountBubble.Text = Cache.Products.Count.ToString();

            // Bank and sandogh bubbles are always hidden; the other-accounts, cost and withdraw
            // bubbles are left as the layout defines them.
            bankCountBubble.Visibility = ViewStates.Gone;
            sandoghCountBubble.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Each account section starts the same HesabListActivity and differs only by the HesabType
        /// extra: 10 here, 3 for withdraw, 2 for cost, 4 for sandogh and 5 for bank.
        /// </summary>
        void OtherAccountsContainer_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(HesabListActivity));
            // Stored as an int extra, so the receiving activity must read it as an int under this
            // exact key.
            intent.PutExtra("HesabType", 10);
            StartActivity(intent);
        }

        void WithdrawContainer_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(HesabListActivity));
            intent.PutExtra("HesabType", 3);
            StartActivity(intent);
        }

        void CostContainer_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(HesabListActivity));
            intent.PutExtra("HesabType", 2);
            StartActivity(intent);
        }

        void SandoghHeader_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(HesabListActivity));
            intent.PutExtra("HesabType", 4);
            StartActivity(intent);
        }

        void BankHeader_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(HesabListActivity));
            intent.PutExtra("HesabType", 5);
            StartActivity(intent);
        }

        /// <summary>
        /// Products and customers have dedicated activities and pass no extras.
        /// </summary>
        void ProductHeader_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(ProductListActivity));
            StartActivity(intent);
        }

        void CustomerAdd_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(CustomerAddActivity));
            StartActivity(intent);
        }

        void CustomerHeader_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(CustomerListActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Posting to the bubble's message queue runs the update on the UI thread, since Cache may
        /// raise the event from another thread and views must be touched only on the UI thread.
        /// </summary>
        void Cache_ProductCountChanged(object sender, Classes.Misc.CountChangedEventArgs e)
        {
            productCountBubble.Post(() =>
            {
                // Uses the count carried by the event rather than rereading Cache.Products, so the
                // text matches the value that triggered this call.
                productCountBubble.Text = e.Count.ToString();
            });
        }

        /// <summary>
        /// Same as the product handler, but for the customer bubble.
        /// </summary>
        void Cache_CustomerCountChanged(object sender, Classes.Misc.CountChangedEventArgs e)
        {
            customerCountBubble.Post(() =>
            {
                customerCountBubble.Text = e.Count.ToString();
            });
        }
    }
}
