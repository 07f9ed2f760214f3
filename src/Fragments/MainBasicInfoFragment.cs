/*
 * Shows a summary panel with count bubbles and tappable sections for customers, products, banks,
 * sandogh, other accounts, cost and withdraw. OnCreate subscribes to the Cache count-change events
 * and OnDestroy removes them. OnCreateView inflates the layout, then Initialize binds the view
 * fields and Populate wires permission-gated clicks and writes the starting counts. Later count
 * changes arrive through the event handlers, which post the new text onto the bubble's UI thread.
 * Most sections open the same account-list activity with a different HesabType extra; customers
 * and products open their own screens.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using IXRIVAN.DAL;
using IXRIVAN.Classes;
using static Android.Support.V7.Widget.RecyclerView;
using Android.Support.V7.Widget;
using IXRIVAN.Adapters;
using IXRIVAN.Classes.Misc;
using IXRIVAN.ViewAux;
using Android.Support.Constraints;

namespace IXRIVAN.Fragments
{
    class MainBasicInfoFragment : Android.Support.V4.App.Fragment
    {
        #region Views

        /// <summary>
        /// Only the customer and product bubbles get text here; the bank and sandogh bubbles are
        /// hidden in Populate, and the others keep whatever the layout gives them.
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

        ImageView customerIcon;
        ImageView productIcon;
        ImageView bankIcon;
        ImageView sandoghIcon;
        ImageView otherAccountsIcon;
        ImageView costIcon;
        ImageView withdrawIcon;

        /// <summary>
        /// Opens the customer add screen when the user has insert permission; otherwise Populate
        /// disables it.
        /// </summary>
        ImageView customerAdd;

        /// <summary>
        /// Tap targets for each section; a container gets a click handler only when the matching
        /// permission is granted, so without it a tap does nothing.
        /// </summary>
        ConstraintLayout banksContainer;
        ConstraintLayout sandoghsContainer;
        ConstraintLayout productsContainer;
        ConstraintLayout customersContainer;
        ConstraintLayout otherAccountsContainer;
        ConstraintLayout costContainer;
        ConstraintLayout withdrawContainer;

        #endregion

        #region Handlers

        /// <summary>
        /// Subscribed here rather than in OnCreateView and paired with OnDestroy. The events are
        /// reached through the Cache type name, so without the removal the fragment would stay
        /// referenced and keep receiving updates.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Cache.CustomerCountChanged += Cache_CustomerCountChanged;
            Cache.ProductCountChanged += Cache_ProductCountChanged;
        }
        /// <summary>
        /// Removes exactly the two handlers added in OnCreate; the same instance method groups
        /// match the earlier subscriptions.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            Cache.CustomerCountChanged -= Cache_CustomerCountChanged;
            Cache.ProductCountChanged -= Cache_ProductCountChanged;
        }
        /// <summary>
        /// Initialize must run before Populate, since Populate reads every field it binds. Passing
        /// false lets the fragment manager attach the returned view to the container itself.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.MainBasicInfoLayout, container, false);

            Initialize(view);
            Populate();

            return view;
        }

        public static MainBasicInfoFragment NewInstance()
        {
            return new MainBasicInfoFragment();
        }

        /// <summary>
        /// Each id must exist in MainBasicInfoLayout. A missing id leaves its field null, and
        /// Populate then fails when it touches a container, customerAdd or a count bubble.
        /// </summary>
        void Initialize(View view)
        {
            customerCountBubble = view.FindViewById<PersianTextView>(Resource.Id.customerCountBubble);
            productCountBubble = view.FindViewById<PersianTextView>(Resource.Id.productCountBubble);
            bankCountBubble = view.FindViewById<PersianTextView>(Resource.Id.bankCountBubble);
            sandoghCountBubble = view.FindViewById<PersianTextView>(Resource.Id.sandoghCountBubble);
            otherAccountsCountBubble = view.FindViewById<PersianTextView>(Resource.Id.otherAccountsCountBubble);
            costCountBubble = view.FindViewById<PersianTextView>(Resource.Id.costCountBubble);
            withdrawCountBubble = view.FindViewById<PersianTextView>(Resource.Id.withdrawCountBubble);

            customerHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.customerHeaderLabel);
            productHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.productHeaderLabel);
            bankHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.bankHeaderLabel);
            sandoghHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.sandoghHeaderLabel);
            otherAccountsHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.otherAccountsHeaderLabel);
            costHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.costHeaderLabel);
            withdrawHeaderLabel = view.FindViewById<PersianTextView>(Resource.Id.withdrawHeaderLabel);

            customerIcon = view.FindViewById<ImageView>(Resource.Id.customerIcon);
            productIcon = view.FindViewById<ImageView>(Resource.Id.productIcon);
            bankIcon = view.FindViewById<ImageView>(Resource.Id.bankIcon);
            sandoghIcon = view.FindViewById<ImageView>(Resource.Id.sandoghIcon);
            otherAccountsIcon = view.FindViewById<ImageView>(Resource.Id.otherAccountsIcon);
            costIcon = view.FindViewById<ImageView>(Resource.Id.costIcon);
            withdrawIcon = view.FindViewById<ImageView>(Resource.Id.withdrawIcon);
            customerAdd = view.FindViewById<ImageView>(Resource.Id.customerAdd);

            customersContainer = view.FindViewById<ConstraintLayout>(Resource.Id.customersContainer);
            productsContainer = view.FindViewById<ConstraintLayout>(Resource.Id.productsContainer);
            banksContainer = view.FindViewById<ConstraintLayout>(Resource.Id.banksContainer);
            sandoghsContainer = view.FindViewById<ConstraintLayout>(Resource.Id.sandoghsContainer);
            otherAccountsContainer = view.FindViewById<ConstraintLayout>(Resource.Id.otherAccountsContainer);
            costContainer = view.FindViewById<ConstraintLayout>(Resource.Id.costContainer);
            withdrawContainer = view.FindViewById<ConstraintLayout>(Resource.Id.withdrawContainer);
        }

        /// <summary>
        /// Runs on each OnCreateView against freshly inflated views, so click handlers attach to
        /// new objects and do not pile up across view recreation.
        /// </summary>
        void Populate()
        {
            //lets make some rules
            if (AccessControl.GetValue(State.Customer_See))
            {
                customersContainer.Click += CustomerHeader_Click;
            }
            if (AccessControl.GetValue(State.Customer_Insert))
            {
                customerAdd.Click += CustomerAdd_Click;
            }
            else
            {
                customerAdd.Enabled = false;
            }


            if (AccessControl.GetValue(State.Product_See))
            {
                productsContainer.Click += ProductHeader_Click;
            }

            if (AccessControl.GetValue(State.Sandogh_See))
            {
                sandoghsContainer.Click += SandoghHeader_Click;
            }

            if (AccessControl.GetValue(State.Bank_See))
            {
                banksContainer.Click += BankHeader_Click;
            }

            if (AccessControl.GetValue(State.Hazine_See))
            {
                costContainer.Click += CostContainer_Click;
            }

            if (AccessControl.GetValue(State.Bardasht_See))
            {
                withdrawContainer.Click += WithdrawContainer_Click;
            }

            // The single & evaluates both permission checks, and both must be true. For example,
            // Hesab_See true with Hesab_SeeAccount false leaves the other-accounts section without
            // a handler.
            if (AccessControl.GetValue(State.Hesab_SeeAccount) & AccessControl.GetValue(State.Hesab_See))
            {
                otherAccountsContainer.Click += OtherAccountsContainer_Click;
            }

            // Counts are read once from the cached collections at view creation; later changes
            // come through the count events.
            customerCountBubble.Text = Cache.Customers.Count.ToString();
            productCountBubble.Text = Cache.Products.Count.ToString();

            // Gone removes the bubbles from layout entirely instead of leaving an empty space.
            bankCountBubble.Visibility = ViewStates.Gone;
            sandoghCountBubble.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The account-type sections all open Hesab_List_Activity and differ only in the HesabType
        /// value. It is passed as an int under the "HesabType" key, so the receiving activity must
        /// read it with that key and type.
        /// </summary>
        void OtherAccountsContainer_Click(object sender, EventArgs e)
        {
            var hesabListActivity = new Intent(Activity, typeof(IXRIVAN.Activities.Hesab_List_Activity));
            hesabListActivity.PutExtra("HesabType", (int)HesabType.other);
            StartActivity(hesabListActivity);
        }

        void WithdrawContainer_Click(object sender, EventArgs e)
        {
            var hesabListActivity = new Intent(Activity, typeof(IXRIVAN.Activities.Hesab_List_Activity));
            hesabListActivity.PutExtra("HesabType", (int)HesabType.Bardasht);
            StartActivity(hesabListActivity);
        }

        void CostContainer_Click(object sender, EventArgs e)
        {
            var hesabListActivity = new Intent(Activity, typeof(IXRIVAN.Activities.Hesab_List_Activity));
            hesabListActivity.PutExtra("HesabType", (int)HesabType.Hazine);
            StartActivity(hesabListActivity);
        }

        void SandoghHeader_Click(object sender, EventArgs e)
        {
            Intent sandoghListIntent = new Intent(Activity, typeof(IXRIVAN.Activities.Hesab_List_Activity));
            sandoghListIntent.PutExtra("HesabType", (int)HesabType.Sandogh);
            StartActivity(sandoghListIntent);
        }

        void BankHeader_Click(object sender, EventArgs e)
        {
            Intent hesabListIntent = new Intent(Activity, typeof(IXRIVAN.Activities.Hesab_List_Activity));
            hesabListIntent.PutExtra("HesabType", (int)HesabType.Bank);
            StartActivity(hesabListIntent);
        }

        /// <summary>
        /// Product and customer screens are separate activities and get no extra.
        /// </summary>
        void ProductHeader_Click(object sender, EventArgs e)
        {
            Intent productListIntent = new Intent(Activity, typeof(IXRIVAN.Activities.Product_List_Activity));
            StartActivity(productListIntent);
        }

        /// <summary>
        /// Opens the add screen directly, unlike the container tap, which opens the list.
        /// </summary>
        void CustomerAdd_Click(object sender, EventArgs e)
        {
            Intent customerLsitIntent = new Intent(Activity, typeof(IXRIVAN.Activities.CustomerAddActivity));
            StartActivity(customerLsitIntent);
        }

        void CustomerHeader_Click(object sender, EventArgs e)
        {
            Intent customerLsitIntent = new Intent(Activity, typeof(IXRIVAN.Activities.Customer_List_Activity));
            StartActivity(customerLsitIntent);
        }

        //count handlers
        void Cache_ProductCountChanged(object sender, CountChangedEventArgs e)
        {
            // Post queues the text change on the view's UI thread, so the event can be raised from
            // any thread. The count arrives in the event args rather than being reread from the
            // cache.
            productCountBubble.Post(() => { productCountBubble.Text = e.Count.ToString(); });
        }

        /// <summary>
        /// Same as the product handler: the new count from the event args is posted to the customer
        /// bubble's UI thread.
        /// </summary>
        void Cache_CustomerCountChanged(object sender, CountChangedEventArgs e)
        {
            customerCountBubble.Post(() => { customerCountBubble.Text = e.Count.ToString(); });
        }

        #endregion
    }
}
