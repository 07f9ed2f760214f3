/*
 * Shows one product's details in a dialog: name, description, picture, eight technical fields,
 * eight sell-price tiers with their discount percentages, three buy prices and the unit names.
 * NewInstance stores the product id in the fragment's arguments, OnCreate reads it back and builds
 * a ClsProducts from it, and OnCreateView inflates the layout and then calls Initialize and
 * Populate in that order. Initialize only binds view references into fields, and Populate fills
 * them from _product and the static titles, then calls SetupVisibility to hide empty tiers and the
 * buy section. Any exception while filling is logged and reported, not thrown, so the dialog still
 * opens.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using System;
using IXRIVAN.DAL;
using IXRIVAN.galtemex.FileManagement;
using Firebase.Crash;
using IXRIVAN.Classes;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Fragments
{
    /// <summary>
    /// Dialog fragment that must be created through NewInstance so the product id reaches OnCreate
    /// through the arguments bundle.
    /// </summary>
    class ProductDetailDialogFragment : Android.Support.V4.App.DialogFragment
    {
        /// <summary>
        /// View references set by Initialize. The digit in each name is the tier or field index,
        /// and every value view has a matching label view with the same index.
        /// </summary>
        private PersianTextView _name, _description, _t1, _t2, _t3, _t4, _t5, _t6, _t7, _t8, _t1Label, _t2Label, _t3Label, _t4Label, _t5Label, _t6Label,
            _t7Label, _t8Label, _discount1, _discount2, _discount3, _discount4, _discount5, _discount6, _discount7, _discount8, _d1Label, _d2Label,
            _d3Label, _d4Label, _d5Label, _d6Label, _d7Label, _d8Label, _sell1, _sell2, _sell3, _sell4, _sell5, _sell6, _sell7, _sell8, _s1Label, _s2Label,
            _s3Label, _s4Label, _s5Label, _s6Label, _s7Label, _s8Label, _buy1, _buy2, _buy3, _b1Label, _b2Label, _b3Label, _vName, _v2Name, _v2Qt,
            _vNameLabel, _v2NameLabel, _v2QtLabel;
        /// <summary>
        /// Loaded once in OnCreate and read by Populate and SetupVisibility. It stays null when the
        /// fragment has no arguments.
        /// </summary>
        private ClsProducts _product;
        /// <summary>
        /// Container of the buy-price rows. SetupVisibility shows or hides it as a whole, based on
        /// the Buy_Insert access check.
        /// </summary>
        private Android.Support.Constraints.ConstraintLayout _buyParent;
        private ImageView _image;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Arguments is null only when the fragment was built without NewInstance. _product
            // then stays null, and Populate's first read of it throws inside its try block, so
            // that error is only logged.
            if (Arguments != null)
            {
                // A missing "productId" key gives 0, and that 0 is passed to ClsProducts
                // unchanged.
                _product = new ClsProducts(Arguments.GetInt("productId", 0));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the returned view is attached by the fragment
            // machinery, not by this call.
            var view = inflater.Inflate(Resource.Layout.ProductDetailDialog, container, false);

            // Initialize must run first, because Populate writes into the fields it assigns.
            Initialize(view);
            Populate();

            return view;
        }

        /// <summary>
        /// Factory that packs the id into a Bundle, so the fragment can be recreated with the same
        /// arguments.
        /// </summary>
        public static ProductDetailDialogFragment NewInstance(int productId)
        {
            var fragment = new ProductDetailDialogFragment();
            var bundle = new Bundle();
            // The fragment keeps this same Bundle object, so the id put into it on the next line
            // still ends up in Arguments.
            fragment.Arguments = bundle;
            bundle.PutInt("productId", productId);
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // Removes the dialog's title bar. The feature is requested here, before the content
            // view is attached.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            return dialog;
        }

        private void Initialize(View view)
        {
            _name = view.FindViewById<PersianTextView>(Resource.Id.Txt_name);
            _description = view.FindViewById<PersianTextView>(Resource.Id.Txt_description);
            _image = view.FindViewById<ImageView>(Resource.Id.Img_image);
            _t1 = view.FindViewById<PersianTextView>(Resource.Id.Txt_t1);
            _t2 = view.FindViewById<PersianTextView>(Resource.Id.Txt_t2);
            _t3 = view.FindViewById<PersianTextView>(Resource.Id.Txt_t3);
            _t4 = view.FindViewById<PersianTextView>(Resource.Id.Txt_t4);
            _t5 = view.FindViewById<PersianTextView>(Resource.Id.Txt_t5);
            _t6 = view.FindViewById<PersianTextView>(Resource.Id.Txt_t6);
            _t7 = view.FindViewById<PersianTextView>(Resource.Id.Txt_t7);
            _t8 = view.FindViewById<PersianTextView>(Resource.Id.Txt_t8);

            _t1Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_t1Label);
            _t2Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_t2Label);
            _t3Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_t3Label);
            _t4Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_t4Label);
            _t5Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_t5Label);
            _t6Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_t6Label);
            _t7Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_t7Label);
            _t8Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_t8Label);

            _discount1 = view.FindViewById<PersianTextView>(Resource.Id.Txt_discount1);
            _discount2 = view.FindViewById<PersianTextView>(Resource.Id.Txt_discount2);
            _discount3 = view.FindViewById<PersianTextView>(Resource.Id.Txt_discount3);
            _discount4 = view.FindViewById<PersianTextView>(Resource.Id.Txt_discount4);
            _discount5 = view.FindViewById<PersianTextView>(Resource.Id.Txt_discount5);
            _discount6 = view.FindViewById<PersianTextView>(Resource.Id.Txt_discount6);
            _discount7 = view.FindViewById<PersianTextView>(Resource.Id.Txt_discount7);
            _discount8 = view.FindViewById<PersianTextView>(Resource.Id.Txt_discount8);

            _d1Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_d1Label);
            _d2Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_d2Label);
            _d3Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_d3Label);
            _d4Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_d4Label);
            _d5Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_d5Label);
            _d6Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_d6Label);
            _d7Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_d7Label);
            _d8Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_d8Label);

            _sell1 = view.FindViewById<PersianTextView>(Resource.Id.Txt_sell1);
            _sell2 = view.FindViewById<PersianTextView>(Resource.Id.Txt_sell2);
            _sell3 = view.FindViewById<PersianTextView>(Resource.Id.Txt_sell3);
            _sell4 = view.FindViewById<PersianTextView>(Resource.Id.Txt_sell4);
            _sell5 = view.FindViewById<PersianTextView>(Resource.Id.Txt_sell5);
            _sell6 = view.FindViewById<PersianTextView>(Resource.Id.Txt_sell6);
            _sell7 = view.FindViewById<PersianTextView>(Resource.Id.Txt_sell7);
            _sell8 = view.FindViewById<PersianTextView>(Resource.Id.Txt_sell8);

            _s1Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_s1Label);
            _s2Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_s2Label);
            _s3Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_s3Label);
            _s4Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_s4Label);
            _s5Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_s5Label);
            _s6Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_s6Label);
            _s7Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_s7Label);
            _s8Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_s8Label);

            _buy1 = view.FindViewById<PersianTextView>(Resource.Id.Txt_buy1);
            _buy2 = view.FindViewById<PersianTextView>(Resource.Id.Txt_buy2);
            _buy3 = view.FindViewById<PersianTextView>(Resource.Id.Txt_buy3);

            _b1Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_b1Label);
            _b2Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_b2Label);
            _b3Label = view.FindViewById<PersianTextView>(Resource.Id.Txt_b3Label);

            _buyParent = view.FindViewById<Android.Support.Constraints.ConstraintLayout>(Resource.Id.parent2);

            _vName = view.FindViewById<PersianTextView>(Resource.Id.Txt_vahedName);
            _v2Name = view.FindViewById<PersianTextView>(Resource.Id.Txt_v2Name);
            _v2Qt = view.FindViewById<PersianTextView>(Resource.Id.Txt_v2Qt);

            _vNameLabel = view.FindViewById<PersianTextView>(Resource.Id.Txt_vahedNameLabel);
            _v2NameLabel = view.FindViewById<PersianTextView>(Resource.Id.Txt_v2NameLabel);
            _v2QtLabel = view.FindViewById<PersianTextView>(Resource.Id.Txt_v2QtLabel);
        }

        /// <summary>
        /// Runs to the end without awaiting anything. The try block covers every assignment, so one
        /// failed read stops the rest of the filling, including SetupVisibility.
        /// </summary>
        private async void Populate()
        {
            try
            {
                _t1.Text = _product.T1;
                _t2.Text = _product.T2;
                _t3.Text = _product.T3;
                _t4.Text = _product.T4;
                _t5.Text = _product.T5;
                _t6.Text = _product.T6;
                _t7.Text = _product.T7;
                _t8.Text = _product.T8;

                // "N0" formats with the current culture's group separators and no decimals, so
                // 1234567 shows as 1,234,567 under a comma-grouping culture.
                _sell1.Text = _product.Sell1.ToString("N0");
                _sell2.Text = _product.Sell2.ToString("N0");
                _sell3.Text = _product.Sell3.ToString("N0");
                _sell4.Text = _product.Sell4.ToString("N0");
                _sell5.Text = _product.Sell5.ToString("N0");
                _sell6.Text = _product.Sell6.ToString("N0");
                _sell7.Text = _product.Sell7.ToString("N0");
                _sell8.Text = _product.Sell8.ToString("N0");

                // Tier titles are static on ClsProducts, so every product shows the same titles
                // with a colon appended.
                _s1Label.Text = ClsProducts.Sell1Title+":";
                _s2Label.Text = ClsProducts.Sell2Title + ":";
                _s3Label.Text = ClsProducts.Sell3Title + ":";
                _s4Label.Text = ClsProducts.Sell4Title + ":";
                _s5Label.Text = ClsProducts.Sell5Title + ":";
                _s6Label.Text = ClsProducts.Sell6Title + ":";
                _s7Label.Text = ClsProducts.Sell7Title + ":";
                _s8Label.Text = ClsProducts.Sell8Title + ":";

                // Only three buy tiers exist, unlike the eight sell tiers.
                _buy1.Text = _product.Buy1.ToString("N0");
                _buy2.Text = _product.Buy2.ToString("N0");
                _buy3.Text = _product.Buy3.ToString("N0");

                _b1Label.Text = ClsProducts.Buy1Title + ":";
                _b2Label.Text = ClsProducts.Buy2Title + ":";
                _b3Label.Text = ClsProducts.Buy3Title + ":";

                // Technical field captions come from static names on PrdTechnecialInfo, not from
                // the product.
                _t1Label.Text = PrdTechnecialInfo.T1Name;
                _t2Label.Text = PrdTechnecialInfo.T2Name;
                _t3Label.Text = PrdTechnecialInfo.T3Name;
                _t4Label.Text = PrdTechnecialInfo.T4Name;
                _t5Label.Text = PrdTechnecialInfo.T5Name;
                _t6Label.Text = PrdTechnecialInfo.T6Name;
                _t7Label.Text = PrdTechnecialInfo.T7Name;
                _t8Label.Text = PrdTechnecialInfo.T8Name;

                // Each tier's discount is the product's single DiscountPercent scaled by that
                // tier's coefficient. For example, 10 times a coefficient of 0.5 shows "5%". The
                // d-label views are not given text here, only shown or hidden later.
                _discount1.Text = (_product.DiscountPercent * ClsProducts.GetDiscountCoeficient(1))+"%";
                _discount2.Text = (_product.DiscountPercent * ClsProducts.GetDiscountCoeficient(2))+"%";
                _discount3.Text = (_product.DiscountPercent * ClsProducts.GetDiscountCoeficient(3))+"%";
                _discount4.Text = (_product.DiscountPercent * ClsProducts.GetDiscountCoeficient(4))+"%";
                _discount5.Text = (_product.DiscountPercent * ClsProducts.GetDiscountCoeficient(5))+"%";
                _discount6.Text = (_product.DiscountPercent * ClsProducts.GetDiscountCoeficient(6))+"%";
                _discount7.Text = (_product.DiscountPercent * ClsProducts.GetDiscountCoeficient(7))+"%";
                _discount8.Text = (_product.DiscountPercent * ClsProducts.GetDiscountCoeficient(8))+"%";

                _vName.Text = _product.VahedName;
                _v2Name.Text = _product.V2Name;
                // Printed with default formatting, with no grouping, unlike the prices.
                _v2Qt.Text = _product.V2Qt.ToString();

                _name.Text = _product.Name;
                // The description is shown after a fixed label, with no space between them.
                _description.Text = "شرح کالا:"+_product.Description;

                // With no picture name, the image view is removed from the layout so it takes no
                // space.
                if (!string.IsNullOrEmpty(_product.Pic))
                {
                    // Glide tied to this fragment loads the file path built by Images.ImagePath
                    // and first shows a thumbnail at 10% of full size, then swaps in the full
                    // image.
                    Glide.With(this).Load(Images.ImagePath(FileManagment_Parts.Pic_PRD,_product.Pic)).Thumbnail(0.1f).Into(_image);
                }
                else
                {
                    _image.Visibility = ViewStates.Gone;
                }

                // A V2Id of 0 means the product has no second unit, so the second unit's name,
                // quantity and both labels are hidden together. Otherwise they are shown
                // explicitly.
                if(_product.V2Id != 0)
                {
                    _v2Name.Visibility = ViewStates.Visible;
                    _v2Qt.Visibility = ViewStates.Visible;
                    _v2QtLabel.Visibility = ViewStates.Visible;
                    _v2NameLabel.Visibility = ViewStates.Visible;
                }
                else
                {
                    _v2Name.Visibility = ViewStates.Gone;
                    _v2Qt.Visibility = ViewStates.Gone;
                    _v2QtLabel.Visibility = ViewStates.Gone;
                    _v2NameLabel.Visibility = ViewStates.Gone;
                }

                // Runs last, so it acts on views that already hold the product's values.
                SetupVisibility();
            }
            catch (Exception ex)
            {
                // The error is written to the local log and sent to Firebase Crash reporting.
                // Views filled before the failure keep their values.
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Tier 1 is always shown. Each of tiers 2 to 8 is hidden when its sell price is exactly 0.
        /// The tier checks only ever hide views, never show them again.
        /// </summary>
        private void SetupVisibility()
        {
            // For example, when Sell2 is 0, the tier-2 price, its label, its discount and the
            // discount label are all set to Gone, so the remaining rows close the gap.
            if(_product.Sell2 == 0)
            {
                _sell2.Visibility = ViewStates.Gone;
                _s2Label.Visibility = ViewStates.Gone;
                _discount2.Visibility = ViewStates.Gone;
                _d2Label.Visibility = ViewStates.Gone;
            }

            if (_product.Sell3 == 0)
            {
                _sell3.Visibility = ViewStates.Gone;
                _s3Label.Visibility = ViewStates.Gone;
                _discount3.Visibility = ViewStates.Gone;
                _d3Label.Visibility = ViewStates.Gone;
            }

            if (_product.Sell4 == 0)
            {
                _sell4.Visibility = ViewStates.Gone;
                _s4Label.Visibility = ViewStates.Gone;
                _discount4.Visibility = ViewStates.Gone;
                _d4Label.Visibility = ViewStates.Gone;
            }

            if (_product.Sell5 == 0)
            {
                _sell5.Visibility = ViewStates.Gone;
                _s5Label.Visibility = ViewStates.Gone;
                _discount5.Visibility = ViewStates.Gone;
                _d5Label.Visibility = ViewStates.Gone;
            }

            if (_product.Sell6 == 0)
            {
                _sell6.Visibility = ViewStates.Gone;
                _s6Label.Visibility = ViewStates.Gone;
                _discount6.Visibility = ViewStates.Gone;
                _d6Label.Visibility = ViewStates.Gone;
            }

            if (_product.Sell7 == 0)
            {
                _sell7.Visibility = ViewStates.Gone;
                _s7Label.Visibility = ViewStates.Gone;
                _discount7.Visibility = ViewStates.Gone;
                _d7Label.Visibility = ViewStates.Gone;
            }

            if (_product.Sell8 == 0)
            {
                _sell8.Visibility = ViewStates.Gone;
                _s8Label.Visibility = ViewStates.Gone;
                _discount8.Visibility = ViewStates.Gone;
                _d8Label.Visibility = ViewStates.Gone;
            }

            // The buy section is visible only when the current user passes the Buy_Insert check in
            // AccessControl. Both branches set visibility explicitly.
            if (!AccessControl.GetValue(State.Buy_Insert))
            {
                _buyParent.Visibility = ViewStates.Gone;
            }
            else
            {
                _buyParent.Visibility = ViewStates.Visible;
            }
        }
    }
}
