/*
 * Edits one line of a sales invoice: a product, its quantity in a main and an optional second
 * unit, a unit price, a discount and a description. OnCreate binds the views and wires their
 * events, then Parameters_Load fills the form from the starting intent's string extras. Each value
 * property reads or writes its text field, and their setters and text-change handlers call
 * RefreshSum, which recomputes the line total and labels which price tier is in use. A product is
 * chosen either through the product list opened with StartActivityForResult or by typing its code,
 * and both routes end in the PRDID setter. Saving validates the line and returns every value as a
 * string extra with Result.Ok.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.Parameters;
using Square.Picasso;
using System.Drawing;
using Android.Views;
using Android.Graphics;
using static System.Math;

namespace IXRIVAN.Activities
{
	[Activity(Label = "فاکتور فروش" ,MainLauncher = false, Icon = "@drawable/icon")]
    public class Factor_Item_Activity : Android.App.Activity
    {
        /// <summary>
        /// Views must be bound and handlers attached before Parameters_Load runs, because loading
        /// sets properties that write into those views and relies on the text-change handlers to
        /// keep the sum and the second quantity in step.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // Create your application here
                SetContentView(Resource.Layout.Factor_Item_Layout);
                SetFormHandllers();
                Parameters_Load();

            }
            catch (Exception ex)
            {
                // Any failure during setup is only logged, so the activity can stay open with a
                // partly filled form.
                Loger.StartLog(ex);
            }

        }
        #region "Fields"
        /// <summary>
        /// Unit-conversion data for the current product; V2Qt is the number of main units in one
        /// second unit. The PRDID setter replaces it, and it starts empty until a product is set.
        /// </summary>
        private ClsprdVahedMulti _MultiVahed = new ClsprdVahedMulti();
        private Button btn_save_factor_det;
        private EditText _factordet_prd_code_value;
        private EditText _factordet_discount_Percent_value;
        private EditText _factordet_discount_value;
        private AutoCompleteTextView _factordet_prd_name_value;
        private EditText _factordet_qt1_value;
        private EditText _factordet_qt2_value;
        private TextView _factordet_v1name_lbl;
        private TextView _factordet_v2name_lbl;
        private EditText _factordet_price_value;
        private TextView _factordet_sum_value;
        private EditText _factordet_desc_value;
        private TextView _factordet_price_lbl_8;
        #endregion
        /// <summary>
        /// Besides binding views, this decides whether the price can be edited: the tier-cycling
        /// click on the price label is wired only when the access check passes, otherwise the price
        /// field is hidden. Hidden or not, its text still feeds the total.
        /// </summary>
        private void SetFormHandllers()
        {
            try
            {
                #region "Find Handllers"
                btn_save_factor_det = FindViewById<Button>(Resource.Id.btn_save_factor_det);
                _factordet_prd_code_value = FindViewById<EditText>(Resource.Id.factordet_prd_code_value);
                _factordet_prd_name_value = FindViewById<AutoCompleteTextView>(Resource.Id.factordet_prd_name_value);
                _factordet_qt1_value = FindViewById<EditText>(Resource.Id.factordet_qt1_value);
                _factordet_qt2_value = FindViewById<EditText>(Resource.Id.factordet_qt2_value);
                _factordet_v1name_lbl = FindViewById<TextView>(Resource.Id.factordet_v1name_lbl);
                _factordet_v2name_lbl = FindViewById<TextView>(Resource.Id.factordet_v2name_lbl);
                _factordet_price_value = FindViewById<EditText>(Resource.Id.factordet_price_value);
                _factordet_discount_value = FindViewById<EditText>(Resource.Id.factordet_discount_value);
                _factordet_discount_Percent_value = FindViewById<EditText>(Resource.Id.factordet_discount_Percent_value);
                _factordet_sum_value = FindViewById<TextView>(Resource.Id.factordet_sum_value);
                _factordet_desc_value = FindViewById<EditText>(Resource.Id.factordet_desc_value);
                _factordet_price_lbl_8 = FindViewById<TextView>(Resource.Id.factordet_price_lbl_8);

                #endregion
                #region "Handllers"
                btn_save_factor_det.Click += btn_save_factor_det_Click;
                if (AccessControl.GetValue(State.Sell_EditPrice))
                {
                    _factordet_price_lbl_8.Click += factordet_price_lbl_8_Click;

                }
                else
                {
                    // Invisible keeps the field's layout space, and UnitPrice still reads its
                    // text, so a price loaded from the intent still counts.
                    _factordet_price_value.Visibility = Android.Views.ViewStates.Invisible;
                }



                // The quantity handlers convert between the two units only for the field that has
                // focus. That stops the two fields from rewriting each other endlessly, because a
                // programmatic write lands in the unfocused field.
                _factordet_qt1_value.TextChanged += (sender, e) =>
                {
                    RefreshQT1();
                };
                _factordet_qt2_value.TextChanged += (sender, e) =>
                {
                    RefreshQT2();
                };
                _factordet_price_value.TextChanged += (sender, e) =>
                {
                    RefreshSum();
                };
                _factordet_discount_value.TextChanged += (sender, e) =>
                {
                    RefreshSum();
                };
                _factordet_discount_Percent_value.TextChanged += (sender, e) => { Discount_Percent_Change(); };

                #endregion
                _factordet_prd_code_value.Click += (sender, e) =>
                {
                    SelectPRD();
                };
                _factordet_prd_name_value.Click += (sender, e) =>
                {
                    SelectPRD();
                };
                #region "Automatic"
                // Typing a product code looks the product up live; the PRDID setter detaches this
                // handler while it writes the code itself.
                _factordet_prd_code_value.TextChanged += textChanged;
                #endregion
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Steps the unit price through the product's tiers Sell1 to Sell8 in order, then wraps
        /// back to Sell1 after Sell8 or when the current price matches no tier. The first tier in
        /// order that equals the price wins, so if two tiers share a price, a click moves on from
        /// the earlier one. Setting UnitPrice also refreshes the sum and the tier label.
        /// </summary>
        private void factordet_price_lbl_8_Click(object sender, EventArgs ea)
        {
            try
            {
                var prds = new ClsProducts(_PRDID);
                if (prds == null) { return; };
                if (prds.Id == 0) { return; };
                if (prds.Sell1 == UnitPrice)
                {
                    UnitPrice = prds.Sell2;
                }
                else if (prds.Sell2 == UnitPrice)
                {
                    UnitPrice = prds.Sell3;
                }
                else if (prds.Sell3 == UnitPrice)
                {
                    UnitPrice = prds.Sell4;
                }
                else if (prds.Sell4 == UnitPrice)
                {
                    UnitPrice = prds.Sell5;
                }
                else if (prds.Sell5 == UnitPrice)
                {
                    UnitPrice = prds.Sell6;
                }
                else if (prds.Sell6 == UnitPrice)
                {
                    UnitPrice = prds.Sell7;
                }
                else if (prds.Sell7 == UnitPrice)
                {
                    UnitPrice = prds.Sell8;
                }
                else
                {
                    UnitPrice = prds.Sell1;
                }

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void btn_save_factor_det_Click(object sender, EventArgs ea)
        {
            try
            {
                Parameters_Save();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Setting this loads the product and fills its name, its Sell1 price and its code. The
        /// price write fires the price field's TextChanged, which recomputes the sum. The setter
        /// also reloads the unit data and shows the second-unit field only for a real multi-unit
        /// product.
        /// </summary>
        public int PRDID
        {
            get { return _PRDID; }
            set
            {
                try
                {
                    _PRDID = value;
                    var prds = new ClsProducts(PRDID);
                    _factordet_prd_name_value.SetText(prds.Name, TextView.BufferType.Normal);
                    _factordet_price_value.SetText(prds.Sell1.ToString(), TextView.BufferType.Normal);
                    // The code field's handler is detached while the code is written and
                    // reattached afterwards. Otherwise writing the code would start another lookup
                    // that sets PRDID again.
                    _factordet_prd_code_value.TextChanged -= textChanged;
                    _factordet_prd_code_value.SetText(prds.IdProducts, TextView.BufferType.Normal);
                    // Moves the cursor to the end of the new code so further typing appends to it.
                    _factordet_prd_code_value.SetSelection(_factordet_prd_code_value.Length());
                    _factordet_prd_code_value.TextChanged += textChanged;
                    _MultiVahed = new ClsprdVahedMulti(PRDID);

                    // The second unit is shown only when it exists and converts by a positive
                    // factor other than 1. For example, V2Qt = 12 shows both unit names, while
                    // V2Qt = 1 or 0 hides the second quantity field.
                    if (_MultiVahed.V2Id > 0 && _MultiVahed.V2Qt > 0 && _MultiVahed.V2Qt != 1)
                    {
                        _factordet_v2name_lbl.SetText(_MultiVahed.V2Name, TextView.BufferType.Normal);
                        _factordet_v1name_lbl.SetText(_MultiVahed.V1Name, TextView.BufferType.Normal);
						_factordet_v2name_lbl.Visibility = Android.Views.ViewStates.Visible;
						_factordet_qt2_value.Visibility = Android.Views.ViewStates.Visible;
                    }
                    else
                    {
                        _factordet_v2name_lbl.SetText("", TextView.BufferType.Normal);
                        _factordet_v1name_lbl.SetText(_MultiVahed.V1Name, TextView.BufferType.Normal);
						_factordet_v2name_lbl.Visibility = Android.Views.ViewStates.Invisible;
						_factordet_qt2_value.Visibility = Android.Views.ViewStates.Invisible;
                    }


                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                }
            }

        }

        /// <summary>
        /// The order of steps matters. PRDID goes first because its setter writes the product's
        /// Sell1 price, which the intent's unit price then overwrites; a parsed price of zero or
        /// less clears the field. The quantity field is focused before Quantity is set, so its
        /// text-change handler also derives Quantity2 from it. The code field gets focus last,
        /// ready for typing.
        /// </summary>
        private void Parameters_Load()
        {
            try
            {
                _factordet_prd_name_value.RequestFocus();
                PRDID = ParametersManagment.Parameter2int(Intent.GetStringExtra("PishFactorDets_PRDID"), 0);
                _DPTID = ParametersManagment.Parameter2int(Intent.GetStringExtra("PishFactorDets_DPTID"), 0);
                if (_DPTID <= 0)
                {
                    // With no usable depot in the intent, the logged-in user's depot id is used,
                    // made non-negative with Abs.
                    _DPTID = Abs(new ClsUser(LoginInfo.GetUserAccId()).DepotId);
                }

                _factordet_qt1_value.RequestFocus();
                Description = ParametersManagment.Parameter2String(Intent.GetStringExtra("PishFactorDets_Description"), "");
                Quantity = ParametersManagment.Parameter2float(Intent.GetStringExtra("PishFactorDets_QT"), 0);
                UnitPrice = ParametersManagment.Parameter2Decimal(Intent.GetStringExtra("PishFactorDets_UnitPrice"), 0);
                Discount = ParametersManagment.Parameter2Decimal(Intent.GetStringExtra("PishFactorDets_Discount"), 0);
                _factordet_prd_code_value.RequestFocus();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Runs when the second-unit text changes. Only while that field has focus does it convert
        /// into the main quantity. For example, 2 second units with V2Qt = 12 give Quantity = 24.
        /// </summary>
        private void RefreshQT2()
        {
            try
            {
                if (_factordet_qt2_value.IsFocused)
                {
                    Quantity = Quantity2 * _MultiVahed.V2Qt;
                }
                RefreshSum();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// The reverse conversion, guarded against a zero or negative factor so it never divides by
        /// it. For example, Quantity 30 with V2Qt = 12 gives Quantity2 = 2.5.
        /// </summary>
        private void RefreshQT1()
        {
            try
            {
                if (_factordet_qt1_value.IsFocused && _MultiVahed.V2Qt > 0)
                {
                    Quantity2 = Quantity / _MultiVahed.V2Qt;
                }
                RefreshSum();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void RefreshSum()
        {
            try
            {

                // Total equals the quantity times the price, rounded to a whole number, minus the
                // discount, shown with group separators and no decimals. For example, 3 × 1250.5 =
                // 3751.5, which rounds to 3752 (an exact .5 rounds to the even neighbour with
                // Math.Round); minus a discount of 200 this shows 3,552.
                _factordet_sum_value.Text = (Round(Quantity * (double)UnitPrice) - (double)Discount).ToString("N0");
                // The label update below goes through the tiers in the same order as the
                // price-label click, and falls back to a fixed literal label when no tier matches
                // the typed price.
                var prds = new ClsProducts(PRDID);
                if (prds == null) { return; };
                if (prds.Id <= 0) { return; };
                if (prds.Sell1 == UnitPrice)
                {
                    _factordet_price_lbl_8.SetText(ClsProducts.Sell1Title, TextView.BufferType.Normal);
                }
                else if (prds.Sell2 == UnitPrice)
                {
                    _factordet_price_lbl_8.SetText(ClsProducts.Sell2Title, TextView.BufferType.Normal);
                }
                else if (prds.Sell3 == UnitPrice)
                {
                    _factordet_price_lbl_8.SetText(ClsProducts.Sell3Title, TextView.BufferType.Normal);
                }
                else if (prds.Sell4 == UnitPrice)
                {
                    _factordet_price_lbl_8.SetText(ClsProducts.Sell4Title, TextView.BufferType.Normal);
                }
                else if (prds.Sell5 == UnitPrice)
                {
                    _factordet_price_lbl_8.SetText(ClsProducts.Sell5Title, TextView.BufferType.Normal);
                }
                else if (prds.Sell6 == UnitPrice)
                {
                    _factordet_price_lbl_8.SetText(ClsProducts.Sell6Title, TextView.BufferType.Normal);
                }
                else if (prds.Sell7 == UnitPrice)
                {
                    _factordet_price_lbl_8.SetText(ClsProducts.Sell7Title, TextView.BufferType.Normal);
                }
                else if (prds.Sell8 == UnitPrice)
                {
                    _factordet_price_lbl_8.SetText(ClsProducts.Sell8Title, TextView.BufferType.Normal);
                }
                else
                {
                    _factordet_price_lbl_8.SetText("دستی", TextView.BufferType.Normal);
                }

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// The field shows "/" as its decimal separator. The getter turns "/", "," and "." into the
        /// platform decimal point before parsing, and unparsable text yields 0 because TryParse
        /// sets the out value to zero on failure.
        /// </summary>
        public decimal Discount_Percent
        {
            get
            {
                try
                {
                    decimal o = 0;
                    decimal.TryParse(_factordet_discount_Percent_value.Text.Replace("/", Text.DecimalPoint).Replace(",", Text.DecimalPoint).Replace(".", Text.DecimalPoint), out o);
                    return o;

                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }


            }
            set
            {
                try
                {
                    // Zero or negative values clear the field rather than showing 0, so an empty
                    // field and zero mean the same thing.
                    if (value <= 0)
                    {
                        _factordet_discount_Percent_value.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        _factordet_discount_Percent_value.SetText(value.ToString().Replace(".", "/").Replace(Text.DecimalPoint, "/"), TextView.BufferType.Normal);
                    }
                    RefreshSum();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                }
            }

        }
        public decimal Discount
        {
            get
            {
                try
                {
                    decimal o = 0;
                    // Unlike the quantity and percent fields, no separator replacement is done
                    // here, so the text is parsed exactly as typed.
                    decimal.TryParse(_factordet_discount_value.Text, out o);
                    return o;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }


            }
            set
            {
                try
                {
                    if (value <= 0)
                    {
                        _factordet_discount_value.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        _factordet_discount_value.SetText(value.ToString(), TextView.BufferType.Normal);
                    }
                    RefreshSum();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                }
            }

        }

        /// <summary>
        /// Read and written with "/" as the shown decimal separator, like Discount_Percent, and
        /// rounded to 4 decimals in both directions. For example, typing 1/23456 reads as 1.2346.
        /// </summary>
        public double Quantity
        {
            get
            {
                try
                {
                    double o = 0;
                    var a = _factordet_qt1_value.Text.Replace("/", Text.DecimalPoint).Replace(",", Text.DecimalPoint).Replace(".", Text.DecimalPoint);

                    double.TryParse(a, out o);
                    return Math.Round(o, 4);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }


            }
            set
            {
                try
                {
                    // Rounding before the sign check means a tiny positive value such as 0.00001
                    // becomes 0 and clears the field.
                    value = Math.Round(value, 4);
                    if (value <= 0)
                    {
                        _factordet_qt1_value.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        _factordet_qt1_value.SetText(value.ToString().Replace(".", "/").Replace(Text.DecimalPoint, "/"), TextView.BufferType.Normal);
                    }
                    RefreshSum();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                }
            }

        }

        /// <summary>
        /// The second-unit quantity, with the same "/" separator handling and 4-decimal rounding as
        /// Quantity. It is normally derived by RefreshQT1 and only drives Quantity when its own
        /// field has focus.
        /// </summary>
        public double Quantity2
        {
            get
            {
                try
                {
                    double o = 0;
                    // As with the main quantity, a comma here is converted to the decimal point
                    // before parsing.
                    double.TryParse(_factordet_qt2_value.Text.Replace("/", Text.DecimalPoint).Replace(",", Text.DecimalPoint).Replace(".", Text.DecimalPoint), out o);
                    o = Math.Round(o, 4);
                    return o;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }


            }
            set
            {
                try
                {
                    value = Math.Round(value, 4);
                    if (value <= 0)
                    {
                        _factordet_qt2_value.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        _factordet_qt2_value.SetText(Math.Round(value, 4).ToString().Replace(".", "/").Replace(Text.DecimalPoint, "/"), TextView.BufferType.Normal);
                    }

                    RefreshSum();

                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                }
            }

        }

        /// <summary>
        /// Parsed as typed, without separator replacement; unparsable or empty text gives 0, which
        /// CheckValidation rejects when saving.
        /// </summary>
        public decimal UnitPrice
        {
            get
            {
                try
                {
                    var o = new decimal();
                    decimal.TryParse(_factordet_price_value.Text, out o);

                    return o;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }


            }
            set
            {
                try
                {
                    if (value <= 0)
                    {
                        _factordet_price_value.SetText("", TextView.BufferType.Normal);
                    }
                    else
                    {
                        _factordet_price_value.SetText(value.ToString(), TextView.BufferType.Normal);
                    }
                    RefreshSum();
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                }
            }

        }

        /// <summary>
        /// Plain passthrough to the description field; it takes no part in the total.
        /// </summary>
        public string Description
        {
            get
            {
                try
                {
                    var s = _factordet_desc_value.Text;
                    return s;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }

            }
            set
            {
                try
                {
                    _factordet_desc_value.SetText(value.ToString(), TextView.BufferType.Normal);
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                }
            }

        }

        /// <summary>
        /// Every value is sent as a string under the same keys Parameters_Load reads, so the caller
        /// can reopen this activity with the returned extras. The result is set and the activity
        /// finished only after validation passes; otherwise the form stays open.
        /// </summary>
        private void Parameters_Save()
        {
            try
            {
                Intent intent = new Intent();
                intent.PutExtra("PishFactorDets_PRDID", _PRDID.ToString());
				intent.PutExtra("PishFactorDets_DPTID", _DPTID.ToString());

				intent.PutExtra("PishFactorDets_Description", Description);
                intent.PutExtra("PishFactorDets_UnitPrice", UnitPrice.ToString());
                intent.PutExtra("PishFactorDets_QT", Quantity.ToString());
                intent.PutExtra("PishFactorDets_Discount", Discount.ToString());
                // Sends the second unit's id even when that unit is hidden, together with the
                // current second quantity.
                intent.PutExtra("PishFactor_VID", _MultiVahed.V2Id.ToString());
                intent.PutExtra("PishFactor_QT2", Quantity2.ToString());
                if (CheckValidation())
                {
                    this.SetResult(Result.Ok, intent);
                    this.Finish();
                }

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Opens the product list in selection mode with request code 0; the chosen id comes back
        /// through OnActivityResult.
        /// </summary>
        private void SelectPRD()
        {
            try
            {
                Intent i = new Intent(this, typeof(IXRIVAN.Product_List_Activity));


                i.PutExtra("SelectMode", "true");
                this.StartActivityForResult(i, 0);

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }

        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: product, then quantity, then
        /// unit price. Each failure shows a toast and focuses the field at fault, and a missing
        /// product also reopens the product picker.
        /// </summary>
        private bool CheckValidation()
        {
            try
            {
                if (_PRDID <= 0)
                {
                    Toast.MakeText(this, "کالا انتخاب نشده است", ToastLength.Long).Show();
                    SelectPRD();
                    _factordet_prd_code_value.RequestFocus();
                    return false;
                }
                if (Quantity <= 0)
                {
                    Toast.MakeText(this, "مقدار کالا مشخص نشده است", ToastLength.Long).Show();
                    _factordet_qt1_value.RequestFocus();
                    return false;
                }
                if (UnitPrice <= 0)
                {
                    Toast.MakeText(this, "بهای واحد مشخص نشده است", ToastLength.Long).Show();
                    _factordet_price_value.RequestFocus();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                // The request code is not checked, so any Ok result is treated as a product
                // selection. A missing or unparsable SelectedID parses to 0, and 0 is what gets
                // assigned to PRDID.
                if (resultCode == Result.Ok)
                {
                    int i = 0;
                    int.TryParse(data.GetStringExtra("SelectedID"), out i);
                    PRDID = i;
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        #region "فیلدها"
        /// <summary>
        /// Zero or less means no product is chosen; CheckValidation blocks saving in that case.
        /// </summary>
        private int _PRDID;
        /// <summary>
        /// The depot id, read from the intent or taken from the user's account, and returned
        /// unchanged when the line is saved.
        /// </summary>
        private int _DPTID;
        #endregion
        /// <summary>
        /// Acts only while the percent field has focus. It turns the percent into an absolute
        /// discount, rounded to a whole amount. For example, 10 percent of 3 × 2000 gives Discount
        /// = 600. Changing the quantity or price later does not recompute the discount.
        /// </summary>
        private void Discount_Percent_Change()
        {
            try
            {
                if (!_factordet_discount_Percent_value.IsFocused) { return; };
                Discount = (Round((Discount_Percent * (decimal)Quantity * UnitPrice) / 100));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Looks a product up by the typed code only while the code field has focus and holds
        /// non-blank text. The match is accepted only if it has a positive id and a non-blank name,
        /// so partial codes that match nothing leave the current product untouched.
        /// </summary>
        public void textChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (_factordet_prd_code_value.IsFocused && _factordet_prd_code_value.Text.Trim() != "")
            {
                var dt = new ClsProducts(Text.FixString(_factordet_prd_code_value.Text).Trim());
                if (dt.Id > 0 && dt.Name != null && dt.Name.Trim() != "")
                {
                    PRDID = dt.Id;
                }
            }
        }
    }
}
