/*
 * Shows and edits the discount of the host activity's factor, which it reaches by casting Activity
 * to IFactor, so the host must implement it. The discount can be typed as a percent or as an
 * amount; each edit computes the other field, writes Discount back to the factor, raises
 * SumChanged and refreshes the footer totals. The shared isEditing flag keeps programmatic writes
 * to one field from re-entering the other field's handler. Each time the fragment becomes visible
 * with a view, it recomputes the amount from the percent, enables or disables both inputs, and
 * rebuilds or hides the item list.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using IXRIVAN.Adapters;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using Fragment = Android.Support.V4.App.Fragment;

namespace IXRIVAN.Fragments
{
    /// <summary>
    /// Represents the extra views in the <see cref="Activities.FactorActivity"/>.
    /// </summary>
    internal class FactorExtraFragment : Fragment, ITotalSum
    {
        private PersianEditText discountPercent;
        private PersianEditText discountPrice;
        private PersianTextView footerDiscount;
        private PersianTextView footerSum;
        private RecyclerView productItems;
        private Android.Widget.LinearLayout headerParent;
        private Android.Widget.LinearLayout footerSumParent;
        private Android.Widget.LinearLayout footerDiscountParent;

        /// <summary>
        /// True while code is writing into discountPercent or discountPrice; both TextChanged
        /// handlers and RefreshDiscount return early then, which stops each field from endlessly
        /// recalculating the other.
        /// </summary>
        private bool isEditing;

        public event EventHandler SumChanged;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.FactorExtraFragmentLayout, container, false);

            // Initialize has to run before Populate, because Populate and InitializeDiscount read
            // the view fields that it assigns.
            Initialize(view);

            Populate();

            return view;
        }

        public override bool UserVisibleHint
        {
            get
            {
                return base.UserVisibleHint;
            }
            set
            {
                base.UserVisibleHint = value;

                // The hint can be set before OnCreateView has run, so the refresh waits until a
                // view exists.
                if (value && View != null)
                {
                    // RefreshDiscount runs before SetupAdapter because SetupAdapter ends by
                    // calling RefreshHeaderAndFooter, which then shows the recomputed discount.
                    RefreshDiscount();

                    MonitorPrice();

                    SetupAdapter();
                }
            }
        }

        public static FactorExtraFragment NewInstance()
        {
            var fragment = new FactorExtraFragment();
            return fragment;
        }

        private void Initialize(View view)
        {
            discountPercent = view.FindViewById<PersianEditText>(Resource.Id.factorExtraFrgmnt_discountedpercent_txt);
            discountPrice = view.FindViewById<PersianEditText>(Resource.Id.factorExtraFrgmnt_discountedpriceProduct_txt);

            footerSum = view.FindViewById<PersianTextView>(Resource.Id.factorExtraFrgmnt_footerSum_txt);
            footerDiscount = view.FindViewById<PersianTextView>(Resource.Id.factorExtraFrgmnt_footerdiscount_txt);

            productItems = view.FindViewById<RecyclerView>(Resource.Id.factorExtraFrgmnt_products_rcl);

            headerParent = view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.factorExtraFrgmnt_header_lyt);
            footerSumParent = view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.factorExtraFrgmnt_footerSum_lyt);
            footerDiscountParent = view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.factorExtraFrgmnt_footerdiscount_lyt);
        }

        private void Populate()
        {
            InitializeDiscount();

            if (productItems.GetItemAnimator() == null)
                productItems.SetItemAnimator(new DefaultItemAnimator());

            if (productItems.GetLayoutManager() == null)
                productItems.SetLayoutManager(new LinearLayoutManager(Activity));

            productItems.SetAdapter(new FactorItemsAdapter(Activity, productItems, this));

            // Removing before adding keeps the handler attached only once, even if Populate runs
            // more than once.
            discountPercent.TextChanged -= DiscountPercent_TextChanged;
            discountPercent.TextChanged += DiscountPercent_TextChanged;

            discountPrice.TextChanged -= DiscountPrice_TextChanged; ;
            discountPrice.TextChanged += DiscountPrice_TextChanged;
        }

        /// <summary>
        /// Changes occur in the user choice discount amount.
        /// </summary>
        /// <param name="sender">I don't care about that.</param>
        /// <param name="e">Text changed args to get the changed text.</param>
        private void DiscountPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isEditing)
                return;

            // The factor is read from the activity, changed, and then assigned back through the
            // setter.
            var factor = ((IFactor)Activity).Factor;

            try
            {
                // Empty or non-numeric text makes int.Parse throw; the catch only logs it, so the
                // factor is not written back and SumChanged is not raised.
                var enteredDiscountPrice = int.Parse(Text.FixString(e.Text.ToString()));

                // With no positive AghlamSum there is nothing to divide by, so neither the percent
                // nor Discount changes, but SumChanged is still raised.
                if (factor.AghlamSum > 0)
                {
                    lock (loc)
                    {
                        isEditing = true;
                        // Example: 1000 on a sum of 30000 gives 3.333…, which rounds to 3.33 and
                        // shows as "3.33"; 15000 on 60000 gives 25, which shows as "25" through
                        // N0.
                        var percent = (double)enteredDiscountPrice / (double)factor.AghlamSum * 100;
                        percent = Math.Round(percent, 2);
                        discountPercent.Text = percent.ToString(percent % 1 == 0 ? "N0" : "N2");
                        isEditing = false;
                    }

                    factor.Discount = enteredDiscountPrice;
                }

                ((IFactor)Activity).Factor = factor;

                OnSumChanged(new EventArgs());
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Changes occur in the user choice discount percent.
        /// </summary>
        /// <param name="sender">I don't care about that.</param>
        /// <param name="e">Text changed args to get the changed text.</param>
        private void DiscountPercent_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isEditing)
                return;

            var factor = ((IFactor)Activity).Factor;

            try
            {
                var enteredDiscountPercent = double.Parse(Text.FixString(e.Text.ToString()));

                if (factor.AghlamSum != 0)
                {
                    lock (loc)
                    {
                        isEditing = true;

                        // Discount keeps the unrounded amount while the field shows it rounded:
                        // 3.33% of 1000 is 33.3, so the text is "33" and Discount is 33.3.
                        var calc = enteredDiscountPercent * (double)factor.AghlamSum / 100;
                        discountPrice.Text = Math.Round(calc, 0).ToString();
                        factor.Discount = (decimal)calc;

                        isEditing = false;
                    }
                }

                ((IFactor)Activity).Factor = factor;

                OnSumChanged(new EventArgs());
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void RefreshDiscount()
        {
            // The UserVisibleHint property may be set before the views are initialized!
            if (discountPercent == null)
                return;

            if (isEditing)
                return;

            try
            {
                // The percent field is the source here, so the amount follows the current
                // AghlamSum; a parse failure is logged and leaves the factor unchanged.
                var enteredDiscount = decimal.Parse(Text.FixString(discountPercent.Text));

                var factor = ((IFactor)Activity).Factor;

                lock (loc)
                {
                    isEditing = true;

                    // The field truncates while Discount is rounded: 10% of 12347 is 1234.7, so
                    // the text shows 1234 and Discount becomes 1235.
                    discountPrice.Text = ((int)(enteredDiscount * factor.AghlamSum / 100)).ToString();

                    // With a zero AghlamSum both fields end up as 0.
                    if (factor.AghlamSum != 0)
                        discountPercent.Text = enteredDiscount.ToString(enteredDiscount % 1 == 0 ? "N0" : "N2");
                    else
                        discountPercent.Text = "0";

                    isEditing = false;
                }

                factor.Discount = Math.Round(enteredDiscount * factor.AghlamSum / 100, 0);

                ((IFactor)Activity).Factor = factor;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void InitializeDiscount()
        {
            var factor = ((IFactor)Activity).Factor;

            // Set while both fields are filled, so handlers that are already attached ignore these
            // writes.
            isEditing = true;

            // The cast to int drops any fraction of the stored Discount.
            discountPrice.Text = ((int)factor.Discount).ToString();
            if (factor.AghlamSum > 0)
            {
                // Decimal arithmetic: a Discount of 5000 on a sum of 20000 gives exactly 25, which
                // shows as "25".
                var discountPercentCalc = factor.Discount / factor.AghlamSum * 100;
                discountPercent.Text = discountPercentCalc.ToString(discountPercentCalc % 1 == 0 ? "N0" : "N2");
            }
            else
                discountPercent.Text = "0";

            isEditing = false;
        }

        /// <summary>
        /// The lock object for every block that sets isEditing and writes the two fields.
        /// </summary>
        object loc = new object();

        /// <summary>
        /// Raises the <see cref="SumChanged"/> event.
        /// </summary>
        public void OnSumChanged(EventArgs e)
        {
            // Listeners get this fragment as sender and a new EventArgs, not the passed one; the
            // footer is then redrawn from the factor.
            SumChanged?.Invoke(this, new EventArgs());

            RefreshHeaderAndFooter();
        }

        private void MonitorPrice()
        {
            var factor = ((IFactor)Activity).Factor;

            // The discount inputs only make sense against a positive AghlamSum, so they are
            // disabled otherwise.
            if (factor.AghlamSum > 0)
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

        private void SetupAdapter()
        {
            var factor = ((IFactor)Activity).Factor;

            // With items, a new FactorItemsAdapter is created on each call; with none, the header,
            // list and both footers are collapsed.
            if (factor.Items.Count > 0)
            {
                headerParent.Visibility = ViewStates.Visible;
                productItems.Visibility = ViewStates.Visible;
                footerSumParent.Visibility = ViewStates.Visible;
                footerDiscountParent.Visibility = ViewStates.Visible;

                productItems.SetAdapter(new FactorItemsAdapter(Activity, productItems, this));
            }
            else
            {
                headerParent.Visibility = ViewStates.Gone;
                productItems.Visibility = ViewStates.Gone;
                footerSumParent.Visibility = ViewStates.Gone;
                footerDiscountParent.Visibility = ViewStates.Gone;
            }

            RefreshHeaderAndFooter();
        }

        private void RefreshHeaderAndFooter()
        {
            var factor = ((IFactor)Activity).Factor;

            // N0 shows both totals as whole numbers with group separators.
            footerDiscount.Text = factor.Discount.ToString("N0");
            footerSum.Text = factor.Sum.ToString("N0");
        }
    }
}
