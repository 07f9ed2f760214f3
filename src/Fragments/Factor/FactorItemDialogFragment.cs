/*
 * Edits one invoice line item in a dialog. The item arrives as JSON in the fragment arguments, and
 * its fields are shown in text boxes. Saving writes the edited values back into the item and
 * passes it to the hosting activity. TextChanged handlers keep the main-unit quantity, the
 * second-unit quantity, the unit price, the discount amount and the discount percent consistent
 * with each other. Each recalculation detaches the named handlers, rewrites the dependent boxes
 * through the numeric properties, refreshes the line total and then reattaches the handlers, so
 * its own writes do not start further recalculation.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Text;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;
using IXRIVAN.Classes;
using Newtonsoft.Json;
using IXRIVAN.Interfaces;
using Firebase.Crash;

namespace IXRIVAN.Fragments.Factor
{
    /// <summary>
    /// Build this dialog through NewInstance. The hosting activity must implement
    /// ICustomProductItem, because Save casts Activity to that interface without checking.
    /// </summary>
    public class FactorItemDialogFragment : Android.Support.V4.App.DialogFragment
    {
        /// <summary>
        /// Working copy of the line item, deserialized from the arguments in OnCreate. Its product
        /// supplies the ids, names and eight sell prices, and Save overwrites its quantity, unit,
        /// price, discount and description.
        /// </summary>
        private ClsPishfactorDetails factorItem;
        private PersianTextView save;
        private PersianTextView cancel;
        private PersianTextView name;
        private PersianTextView code;
        private PersianTextView v1name_label;
        private PersianTextView priceLevelLabel;
        private PersianTextView v2name_label;
        private PersianTextView sumValue;
        /// <summary>
        /// The editable boxes hold the only copy of the values being edited, and the numeric
        /// properties below parse them again on every read.
        /// </summary>
        private PersianEditText discountPercentValue;
        private PersianEditText discountValue;
        private PersianEditText quantity1Value;
        private PersianEditText quantity2Value;
        private PersianEditText priceValue;
        private PersianEditText descriptionValue;
        /// <summary>
        /// Customer whose price and discount percent the product supplies when the dialog is
        /// populated. It is zero if the argument was absent.
        /// </summary>
        private int customerId;
        private bool suppress;

        #region DialogFragment methods

        /// <summary>
        /// Runs after OnCreate, so factorItem and customerId are already set when Populate reads
        /// them.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FactorItemCreate, container, false);

            Initialize(view);
            Populate();

            return view;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without arguments both fields keep their defaults. A null factorItem makes Populate
            // throw, so the fragment has to be created through NewInstance.
            if (Arguments != null)
            {
                factorItem = JsonConvert.DeserializeObject<ClsPishfactorDetails>(Arguments.GetString("pishFactor"));
                customerId = Arguments.GetInt("CustomerId");
            }
        }

        /// <summary>
        /// Packs the item as a JSON string, together with the customer id, into the arguments
        /// bundle. The framework keeps that bundle when it recreates the fragment, so OnCreate can
        /// rebuild the same state. A null item is rejected up front.
        /// </summary>
        public static FactorItemDialogFragment NewInstance(ClsPishfactorDetails item, int customerId)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            FactorItemDialogFragment fragment = new FactorItemDialogFragment();
            Bundle args = new Bundle();
            args.PutString("pishFactor", JsonConvert.SerializeObject(item));
            args.PutInt("CustomerId", customerId);
            fragment.Arguments = args;

            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            // The no-title feature has to be requested before the dialog's content is set, and the
            // view from OnCreateView is attached only after this method returns.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            return dialog;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Looks up every control in the inflated layout. An exception here is logged and reported,
        /// and any fields not yet assigned stay null.
        /// </summary>
        private void Initialize(View view)
        {
            try
            {
                save = view.FindViewById<PersianTextView>(Resource.Id.save);
                cancel = view.FindViewById<PersianTextView>(Resource.Id.cancel);

                code = view.FindViewById<PersianTextView>(Resource.Id.code);
                name = view.FindViewById<PersianTextView>(Resource.Id.name);

                quantity1Value = view.FindViewById<PersianEditText>(Resource.Id.quantity1Value);
                quantity2Value = view.FindViewById<PersianEditText>(Resource.Id.quantity2Value);
                v1name_label = view.FindViewById<PersianTextView>(Resource.Id.v1name_label);
                v2name_label = view.FindViewById<PersianTextView>(Resource.Id.v2name_label);

                priceValue = view.FindViewById<PersianEditText>(Resource.Id.priceValue);
                discountValue = view.FindViewById<PersianEditText>(Resource.Id.discountValue);
                discountPercentValue = view.FindViewById<PersianEditText>(Resource.Id.discountpercentValue);
                sumValue = view.FindViewById<PersianTextView>(Resource.Id.sumValue);

                descriptionValue = view.FindViewById<PersianEditText>(Resource.Id.descriptionValue);
                priceLevelLabel = view.FindViewById<PersianTextView>(Resource.Id.priceLevelLabel);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Fills the controls from factorItem and the product, then wires the handlers. The initial
        /// quantities are written before their handlers are attached, so loading them does not
        /// start a recalculation.
        /// </summary>
        private void Populate()
        {
            var prd = new ClsProducts(this.PrdId);

            // The second unit row is shown only when the product has a second unit with a positive
            // conversion factor other than 1. Invisible rather than Gone keeps the row's space in
            // the layout.
            if (prd.V2Id > 0 && prd.V2Qt > 0 && prd.V2Qt != 1f)
            {
                v2name_label.SetText(prd.V2Name, TextView.BufferType.Normal);
                v1name_label.SetText(prd.VahedName, TextView.BufferType.Normal);
                v2name_label.Visibility = ViewStates.Visible;
                quantity2Value.Visibility = ViewStates.Visible;
            }
            else
            {
                v2name_label.SetText("", TextView.BufferType.Normal);
                v1name_label.SetText(prd.VahedName, TextView.BufferType.Normal);
                v2name_label.Visibility = ViewStates.Invisible;
                quantity2Value.Visibility = ViewStates.Invisible;
            }

            name.Text = factorItem.Prd.Name;
            code.Text = factorItem.Prd.IdProducts;
            descriptionValue.Text = factorItem.Description;
            // A stored positive price is used; a zero or negative stored price falls back to the
            // product's Sell1.
            if (factorItem.Price > 0)
                UnitPrice = factorItem.Price;
            else
                UnitPrice = factorItem.Prd.Sell1;
            quantity1Value.Text = factorItem.Quantity.ToString();
            quantity2Value.Text = factorItem.V2Qt.ToString();

            quantity1Value.TextChanged += Quantity1Value_TextChanged;
            quantity2Value.TextChanged += Quantity2Value_TextChanged;
            // The price box gets a lambda that only refreshes the sum. PriceValue_TextChanged is
            // attached later, by the first EnableEvents call.
            priceValue.TextChanged += (sender, e) => RefreshSum();
            discountValue.TextChanged += DiscountValue_TextChanged;
            discountPercentValue.TextChanged += DiscountPercentValue_TextChanged;

            // These assignments run after the handlers are attached, so their text changes
            // recompute the discount amount from the percent and refresh the sum. The customer
            // price written here replaces the price chosen above.
            this.DiscountPercent = prd.GetDiscountPercentForCustomer(this.customerId);
            UnitPrice = prd.GetPriceForCustomer(this.customerId);

            save.Click += Save_Click;
            cancel.Click += Cancel_Click;

            // Without the edit-price permission, the price box and both discount boxes are
            // read-only. The price-level label also gets no click handler, so the level cannot be
            // cycled.
            if (!AccessControl.GetValue(State.Sell_EditPrice))
            {
                discountPercentValue.Enabled = false;
                discountValue.Enabled = false;
                priceValue.Enabled = false;
            }
            else
            {
                discountPercentValue.Enabled = true;
                discountValue.Enabled = true;
                priceValue.Enabled = true;
                this.priceLevelLabel.Click += PriceLevelLabel_Click;
            }
        }

        /// <summary>
        /// Each TextChanged handler wraps its recalculation, so a failure is logged and reported
        /// instead of escaping into the UI event.
        /// </summary>
        void Quantity2Value_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                NewQt2();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        void Quantity1Value_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                NewQt1();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        /// <summary>
        /// Saves and closes only when validation passes. Otherwise the dialog stays open with focus
        /// on the box that failed.
        /// </summary>
        private void Save_Click(object sender, EventArgs e)
        {
            if (CheckValidation())
            {
                Save();
                this.Dismiss();
            }
        }

        private void DiscountValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                NewDiscount();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        private void DiscountPercentValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                NewDiscountPercent();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        private void PriceValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                NewPrice();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Cycles the unit price through the product's eight sell levels, from Sell1 to Sell8 and
        /// back to Sell1. A price matching no level, such as a hand-typed one, jumps to Sell1.
        /// Setting UnitPrice changes the price text, whose handlers refresh the sum and the level
        /// label.
        /// </summary>
        private void PriceLevelLabel_Click(object sender, EventArgs ea)
        {
            try
            {
                // A product id of 0 leaves the price unchanged.
                if (this.factorItem.Prd.Id == 0)
                    return;

                if (this.factorItem.Prd.Sell1 == UnitPrice)
                    UnitPrice = this.factorItem.Prd.Sell2;
                else if (this.factorItem.Prd.Sell2 == UnitPrice)
                    UnitPrice = this.factorItem.Prd.Sell3;
                else if (this.factorItem.Prd.Sell3 == UnitPrice)
                    UnitPrice = this.factorItem.Prd.Sell4;
                else if (this.factorItem.Prd.Sell4 == UnitPrice)
                    UnitPrice = this.factorItem.Prd.Sell5;
                else if (this.factorItem.Prd.Sell5 == UnitPrice)
                    UnitPrice = this.factorItem.Prd.Sell6;
                else if (this.factorItem.Prd.Sell6 == UnitPrice)
                    UnitPrice = this.factorItem.Prd.Sell7;
                else if (this.factorItem.Prd.Sell7 == UnitPrice)
                    UnitPrice = this.factorItem.Prd.Sell8;
                else if (this.factorItem.Prd.Sell8 == UnitPrice)
                    UnitPrice = this.factorItem.Prd.Sell1;
                else
                    UnitPrice = this.factorItem.Prd.Sell1;
            }
            catch (Exception ex)
            {
                // Failures here are logged but not sent to crash reporting.
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Id of the product on the line item; every product lookup in this class is keyed on it.
        /// </summary>
        private int PrdId
        {
            get { return this.factorItem.Prd.Id; }
        }

        /// <summary>
        /// Recomputes the line total as unit price times quantity minus the discount amount, and
        /// labels the price level that the current price matches. For example, price 1000, quantity
        /// 24 and discount 1200 give 22800, shown with N0 grouping in the current culture. Levels
        /// are checked from Sell1 upward and the first equal one names the label; a price matching
        /// none gets the fixed fallback text.
        /// </summary>
        private void RefreshSum()
        {
            try
            {
                var prd = new ClsProducts(PrdId);

                // Nothing is updated for a product that loads without a positive id.
                if (prd.Id <= 0)
                    return;

                sumValue.Text = (Convert.ToDouble(UnitPrice) * Quantity - Discount).ToString("N0");

                if (prd.Sell1 == UnitPrice)
                    this.priceLevelLabel.SetText(ClsProducts.Sell1Title, TextView.BufferType.Normal);
                else if (prd.Sell2 == UnitPrice)
                    this.priceLevelLabel.SetText(ClsProducts.Sell2Title, TextView.BufferType.Normal);
                else if (prd.Sell3 == UnitPrice)
                    this.priceLevelLabel.SetText(ClsProducts.Sell3Title, TextView.BufferType.Normal);
                else if (prd.Sell4 == UnitPrice)
                    this.priceLevelLabel.SetText(ClsProducts.Sell4Title, TextView.BufferType.Normal);
                else if (prd.Sell5 == UnitPrice)
                    this.priceLevelLabel.SetText(ClsProducts.Sell5Title, TextView.BufferType.Normal);
                else if (prd.Sell6 == UnitPrice)
                    this.priceLevelLabel.SetText(ClsProducts.Sell6Title, TextView.BufferType.Normal);
                else if (prd.Sell7 == UnitPrice)
                    this.priceLevelLabel.SetText(ClsProducts.Sell7Title, TextView.BufferType.Normal);
                else if (prd.Sell8 == UnitPrice)
                    this.priceLevelLabel.SetText(ClsProducts.Sell8Title, TextView.BufferType.Normal);
                else
                    this.priceLevelLabel.SetText("دستی", TextView.BufferType.Normal);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Discount percent as typed. Slash, comma and dot are all replaced with Text.DecimalPoint
        /// before parsing, so 2/5, 2,5 and 2.5 become the same string. Text that does not parse,
        /// including empty text, gives 0.
        /// </summary>
        private double DiscountPercent
        {
            get
            {
                try
                {
                    double _value = 0;
                    double.TryParse(discountPercentValue.Text.Replace("/", Text.DecimalPoint).Replace(",", Text.DecimalPoint).Replace(".", Text.DecimalPoint), out _value);
                    return _value;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
            // A zero or negative value clears the box. Other values are written with a slash as
            // the decimal separator, which is the form the getter reads back.
            set
            {
                try
                {
                    if (value <= 0)
                        discountPercentValue.SetText("", TextView.BufferType.Normal);
                    else
                        discountPercentValue.SetText(value.ToString().Replace(".", "/").Replace(Text.DecimalPoint, "/"), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }
            }
        }

        /// <summary>
        /// Discount amount, parsed with invariant rules that accept comma group separators, so a
        /// grouped text such as 1,200 reads back as 1200. The setter writes it with N0, which shows
        /// no decimals.
        /// </summary>
        private double Discount
        {
            get
            {
                try
                {
                    double _value = 0;
                    double.TryParse(discountValue.Text, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out _value);
                    return _value;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
            set
            {
                try
                {
                    if (value <= 0)
                        discountValue.SetText("", TextView.BufferType.Normal);
                    else
                        discountValue.SetText(value.ToString("N0"), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }
            }
        }

        /// <summary>
        /// Quantity in the main unit, read the same way as DiscountPercent and rounded to four
        /// decimals, so 1/33333 reads as 1.3333.
        /// </summary>
        private double Quantity
        {
            get
            {
                try
                {
                    double _value = 0;
                    double.TryParse(quantity1Value.Text.Replace("/", Text.DecimalPoint).Replace(",", Text.DecimalPoint).Replace(".", Text.DecimalPoint), out _value);
                    return Math.Round(_value, 4);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
            // Rounds to four decimals before writing, so a computed two thirds shows as 0/6667.
            // Zero or less clears the box.
            set
            {
                try
                {
                    value = Math.Round(value, 4);
                    if (value <= 0)
                        quantity1Value.SetText("", TextView.BufferType.Normal);
                    else
                        quantity1Value.SetText(value.ToString().Replace(".", "/").Replace(Text.DecimalPoint, "/"), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }

            }
        }

        /// <summary>
        /// Quantity in the second unit, parsed, rounded and formatted the same way as Quantity.
        /// </summary>
        private double Quantity2
        {
            get
            {
                try
                {
                    double _value = 0;
                    double.TryParse(quantity2Value.Text.Replace("/", Text.DecimalPoint).Replace(",", Text.DecimalPoint).Replace(".", Text.DecimalPoint), out _value);
                    return Math.Round(_value, 4);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
            set
            {
                try
                {
                    value = Math.Round(value, 4);
                    if (value <= 0)
                        quantity2Value.SetText("", TextView.BufferType.Normal);
                    else
                        quantity2Value.SetText(Math.Round(value, 4).ToString().Replace(".", "/").Replace(Text.DecimalPoint, "/"), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }

            }
        }

        /// <summary>
        /// Unit price as a decimal, parsed with invariant rules like Discount. The setter writes it
        /// with N0, so the box shows no fraction, and a zero or negative price clears the box.
        /// </summary>
        private decimal UnitPrice
        {
            get
            {
                try
                {
                    decimal _value = 0;
                    decimal.TryParse(priceValue.Text, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out _value);
                    return _value;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
            set
            {
                try
                {
                    if (value <= 0)
                        priceValue.SetText("", TextView.BufferType.Normal);
                    else
                        priceValue.SetText(value.ToString("N0"), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }
            }
        }

        /// <summary>
        /// Free-text note for the line. A null value given to the setter fails on ToString, and
        /// that failure is only logged and reported.
        /// </summary>
        private string Description
        {
            get
            {
                try
                {
                    return descriptionValue.Text;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return "";
                }
            }
            set
            {
                try
                {
                    descriptionValue.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                }
            }
        }

        /// <summary>
        /// Requires a positive quantity and a positive unit price; the discount is not checked. On
        /// failure a toast names the missing value and focus moves to that box. An exception also
        /// counts as invalid.
        /// </summary>
        private bool CheckValidation()
        {
            try
            {
                if (Quantity <= 0)
                {
                    Toast.MakeText(Activity, "مقدار کالا مشخص نشده است", ToastLength.Long).Show();
                    quantity1Value.RequestFocus();
                    return false;
                }
                if (UnitPrice <= 0)
                {
                    Toast.MakeText(Activity, "بهای واحد مشخص نشده است", ToastLength.Long).Show();
                    priceValue.RequestFocus();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the edited values into factorItem and hands it to the activity. The method is not
        /// wrapped in try, so a product missing from Cache.Products makes First throw, and an
        /// activity without ICustomProductItem makes the cast throw.
        /// </summary>
        private void Save()
        {
            factorItem.Quantity = Quantity;
            factorItem.V2Qt = Quantity2;

            // The recorded unit follows the second quantity. A positive second quantity stores the
            // product's second unit id; otherwise the main unit is stored.
            if (Quantity2 > 0)
                factorItem.Vid = Cache.Products.First(x => x.Id.Equals(this.PrdId)).V2Id;
            else
                factorItem.Vid = Cache.Products.First(x => x.Id.Equals(this.PrdId)).Vahed;

            factorItem.Description = Description;
            factorItem.Price = UnitPrice;
            // The discount is read as a double from its box and converted to decimal for the item.
            factorItem.Discount = Convert.ToDecimal(Discount);

            ((ICustomProductItem)Activity).SetCustomProduct(factorItem);
        }

        /// <summary>
        /// Reacts to a new main-unit quantity. For example, a conversion factor of 12 and a
        /// quantity of 24 give a second quantity of 2, and with 5 percent at price 1000 the
        /// discount becomes 5 × 24 × 1000 / 100 = 1200. The second quantity is left unchanged when
        /// the factor is not positive, and the discount amount is recomputed only when a percent is
        /// set.
        /// </summary>
        private void NewQt1()
        {
            // Detaching first keeps the writes below from firing the handlers of the boxes they
            // change.
            DisableEvents();

            var prd = Cache.Products.First(x => x.Id.Equals(this.PrdId));

            if (prd.V2Qt > 0)
                Quantity2 = Quantity / prd.V2Qt;

            if (DiscountPercent != 0)
                Discount = Math.Round(DiscountPercent * Quantity * Convert.ToDouble(UnitPrice) / 100D);

            RefreshSum();
            EnableEvents();
        }

        /// <summary>
        /// Reacts to a new second-unit quantity by converting it back to main units: 2 × 12 = 24
        /// for a factor of 12. A factor of 0 yields 0, which the Quantity setter shows as an empty
        /// box.
        /// </summary>
        private void NewQt2()
        {
            DisableEvents();

            var prd = Cache.Products.First(x => x.Id.Equals(this.PrdId));

            Quantity = Quantity2 * prd.V2Qt;

            if (DiscountPercent != 0)
                Discount = Math.Round(DiscountPercent * Quantity * Convert.ToDouble(UnitPrice) / 100D);

            RefreshSum();
            EnableEvents();
        }

        /// <summary>
        /// Derives the percent from a typed discount amount, rounded to three decimals. For
        /// example, 1200 off a total of 24 × 1000 = 24000 is 5 percent, and 1000 off 30000 is
        /// 3.333. With no positive total the percent is cleared.
        /// </summary>
        private void NewDiscount()
        {
            DisableEvents();

            double total = Quantity * Convert.ToDouble(UnitPrice);
            DiscountPercent = total > 0 ? Math.Round(Discount / total * 100D,3) : 0;

            RefreshSum();
            EnableEvents();
        }

        /// <summary>
        /// Derives the discount amount from the typed percent applied to quantity times price,
        /// rounded to a whole number. Clearing the percent gives 0, which clears the amount box.
        /// </summary>
        private void NewDiscountPercent()
        {
            DisableEvents();

            Discount = Math.Round(DiscountPercent * Quantity * Convert.ToDouble(UnitPrice) / 100D);

            RefreshSum();
            EnableEvents();
        }

        /// <summary>
        /// A new price changes the discount amount only when a percent is set; a hand-typed amount
        /// without a percent is kept.
        /// </summary>
        private void NewPrice()
        {
            DisableEvents();

            if (DiscountPercent != 0)
                Discount = Math.Round(DiscountPercent * Quantity * Convert.ToDouble(UnitPrice) / 100D);

            RefreshSum();
            EnableEvents();
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so this has no effect on the price
        /// box before the first EnableEvents. The priceValue lambda from Populate is not removed
        /// here.
        /// </summary>
        private void DisableEvents()
        {
            quantity1Value.TextChanged -= Quantity1Value_TextChanged;
            quantity2Value.TextChanged -= Quantity2Value_TextChanged;
            priceValue.TextChanged -= PriceValue_TextChanged;
            discountValue.TextChanged -= DiscountValue_TextChanged;
            discountPercentValue.TextChanged -= DiscountPercentValue_TextChanged;
        }

        /// <summary>
        /// Must follow a DisableEvents call: adding without removing first would attach a handler
        /// twice and run each recalculation twice per change.
        /// </summary>
        private void EnableEvents()
        {
            quantity1Value.TextChanged += Quantity1Value_TextChanged;
            quantity2Value.TextChanged += Quantity2Value_TextChanged;
            priceValue.TextChanged += PriceValue_TextChanged;
            discountValue.TextChanged += DiscountValue_TextChanged;
            discountPercentValue.TextChanged += DiscountPercentValue_TextChanged;
        }

        /// <summary>
        /// Detaches the handlers wired in Populate and EnableEvents once the view goes away.
        /// Removing the price-label click does nothing when the permission check never attached it.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();

            this.priceLevelLabel.Click -= PriceLevelLabel_Click;

            quantity1Value.TextChanged -= Quantity1Value_TextChanged;
            quantity2Value.TextChanged -= Quantity2Value_TextChanged;
            priceValue.TextChanged -= PriceValue_TextChanged;
            discountValue.TextChanged -= DiscountValue_TextChanged;
            discountPercentValue.TextChanged -= DiscountPercentValue_TextChanged;
            save.Click -= Save_Click;
            cancel.Click -= Cancel_Click;
        }

        #endregion
    }
}
