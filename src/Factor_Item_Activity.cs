/*
 * Edits one invoice line (product, depot, quantity in one or two units, unit price, discount and
 * description) and returns it to the caller as string extras. Parameters_Load fills the form from
 * the intent extras, using the PRDID setter to load the product's name, first sell price and unit
 * data. The two quantity fields convert into each other through _MultiVahed.V2QT. Each change of
 * quantity, price or discount reruns RefreshSum for the total and the price-level label.
 * Parameters_Save returns Ok only when CheckValidation passes.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;
using IXRIVAN.Classes;
using IXRIVAN.Parameters;

namespace IXRIVAN
{
	[Activity (Label = "فاکتور فروش",
		   MainLauncher = false,
		   Icon = "@drawable/icon")]			
	
	public class Factor_Item_Activity : Activity
	{
		/// <summary>
		/// Assigned only inside the PRDID setter, which also refreshes the product views.
		/// </summary>
		private int _PRDID;

		/// <summary>
		/// Depot id sent back with the line. It is taken from the intent or, when that is 0 or
		/// negative, from the logged-in user's depot.
		/// </summary>
		private int _DPTID;
		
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

		/// <summary>
		/// Unit data for the current product, replaced each time PRDID is set. It starts as an
		/// instance so the quantity handlers have an object to read before any product is chosen.
		/// </summary>
		CLSPRDVahedMulti _MultiVahed = new CLSPRDVahedMulti();
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView (Resource.Layout.PishFactor_Detail_Layout);
			
			// Views must be found and handlers attached before Parameters_Load, because loading
			// writes through properties into those views and fires their TextChanged handlers.
			SetFormHandllers();
			Parameters_Load();
		}
		
		
		private void SetFormHandllers()
		{
			//Get our button from the layout resource,
			// and attach an event to it
			btn_save_factor_det = FindViewById<Button>(Resource.Id.btn_factor_det_save);
			_factordet_prd_code_value = FindViewById<EditText>(Resource.Id.factordet_prd_code_value);
			_factordet_prd_name_value =  FindViewById<AutoCompleteTextView>(Resource.Id.factordet_prd_name_value);
			_factordet_qt1_value = FindViewById<EditText>(Resource.Id.factordet_qt1_value);
			_factordet_qt2_value = FindViewById<EditText>(Resource.Id.factordet_qt2_value);
			_factordet_v1name_lbl = FindViewById<TextView>(Resource.Id.factordet_v1name_lbl);
			_factordet_v2name_lbl = FindViewById<TextView>(Resource.Id.factordet_v2name_lbl);
			_factordet_price_value = FindViewById<EditText>(Resource.Id.factordet_price_value);
			_factordet_discount_value = FindViewById<EditText>(Resource.Id.factordet_discount_value);
			_factordet_discount_Percent_value  = FindViewById<EditText>(Resource.Id.factordet_discount_Percent_value);
			_factordet_sum_value = FindViewById<TextView>(Resource.Id.factordet_sum_value);
			_factordet_desc_value = FindViewById<EditText>(Resource.Id.factordet_desc_value);
			_factordet_price_lbl_8 = FindViewById<TextView>(Resource.Id.factordet_price_lbl_8);
			
			
			btn_save_factor_det.Click += new EventHandler(btn_save_factor_det_Click);
			
			
			_factordet_price_lbl_8.Click += new EventHandler(factordet_price_lbl_8_Click);
						
			// Each quantity field recalculates the other only while it has focus (see RefreshQT1
			// and RefreshQT2). This keeps the two handlers from feeding back into each other.
			_factordet_qt1_value.TextChanged += (sender, e) => {this.RefreshQT1();};
			_factordet_qt2_value.TextChanged += (sender, e) => {this.RefreshQT2();};
			
			_factordet_price_value.TextChanged += (sender, e) => {this.RefreshSum();};
			_factordet_discount_value.TextChanged += (sender, e) => {this.RefreshSum();};
			
			this._factordet_discount_Percent_value.TextChanged += (sender, e)=>{this.Discount_Percent_Change();};
			
			// Tapping the code or name field opens the product picker.
			this._factordet_prd_code_value.Click +=
					new global::System.EventHandler((object sender, System.EventArgs e) => {
								SelectPRD();
								});
			
			this._factordet_prd_name_value.Click +=
					new global::System.EventHandler((object sender, System.EventArgs e) => {
								SelectPRD();
								});
			
			// A typed code is looked up only while the code field has focus, so code text written
			// by the PRDID setter triggers no lookup. PRDID is first reset to 0, then set only if
			// the code finds a product with id > 0 and a non-blank name.
			_factordet_prd_code_value.TextChanged += (sender, e) =>{
				
				
				if (_factordet_prd_code_value.IsFocused)
				{
					this.PRDID = 0;
					
					if (this._factordet_prd_code_value.Text.Trim()!="")
					{
						CLSProducts prd = new CLSProducts(Text.FixString(this._factordet_prd_code_value.Text).Trim());
						
						if (prd.ID > 0 && prd.name !=null && prd.name.Trim() !="")
						{
							this.PRDID = prd.ID;
						}
										
					}
				}
			};
			
		
		}
		
		
		/// <summary>
		/// Tapping the price label steps the unit price through the product's levels: a price equal
		/// to level n becomes level n+1. A price equal to sell8, or to no level, goes back to
		/// sell1. For example, a price equal to sell3 becomes sell4, and when levels share a value
		/// the first match wins.
		/// </summary>
		private void factordet_price_lbl_8_Click(object sender, System.EventArgs ea)
		{
			
			CLSProducts prd = new CLSProducts(this._PRDID);
			
			if (prd == null) return ;
			if (prd.ID ==0) return;
			
			if (prd.sell1 == this.UnitPrice)
			{
				this.UnitPrice = prd.sell2;
				return ;
			}
			
			if (prd.sell2 == this.UnitPrice)
			{
				this.UnitPrice = prd.sell3;
				return ;
			}
			
			if (prd.sell3 == this.UnitPrice)
			{
				this.UnitPrice = prd.sell4;
				return ;
			}
			
			if (prd.sell4 == this.UnitPrice)
			{
				this.UnitPrice = prd.sell5;
				return ;
			}
			
			if (prd.sell5 == this.UnitPrice)
			{
				this.UnitPrice = prd.sell6;
				return ;
			}
			
			if (prd.sell6 == this.UnitPrice)
			{
				this.UnitPrice = prd.sell7;
				return ;
			}

			if (prd.sell7 == this.UnitPrice)
			{
				this.UnitPrice = prd.sell8;
				return ;
			}
			this.UnitPrice = prd.sell1;
			
			
		}
		
		/// <summary>
		/// Saving goes only through Parameters_Save, which validates before returning.
		/// </summary>
		private void btn_save_factor_det_Click(object sender, System.EventArgs ea)
		{
			
			this.Parameters_Save();
		}
		
		
		/// <summary>
		/// Setting the id loads the product and overwrites the name and the price with sell1, so
		/// any typed price is replaced when the product changes. The code field is written only
		/// when it is not focused, so the user's typing is not overwritten.
		/// </summary>
		public int PRDID
		{
		 get {return _PRDID ; }
		 set {
		 	
		 	_PRDID= value ;
		 
		 	CLSProducts prd = new CLSProducts(this.PRDID);
		 	
		 	this._factordet_prd_name_value.SetText(prd.name , TextView.BufferType.Normal);
		 	this._factordet_price_value.SetText(prd.sell1.ToString() , TextView.BufferType.Normal);
		 	
		 	if (this._factordet_prd_code_value.IsFocused==false)
		 		this._factordet_prd_code_value.SetText(prd.ID_PRODUCTS , TextView.BufferType.Normal);
		
			
			this._MultiVahed = new CLSPRDVahedMulti(this.PRDID);

			// A second unit is shown only when it exists and its factor is positive and not 1.
			// Otherwise its field and label are hidden but keep their space, because Invisible is
			// used rather than Gone.
			if (this._MultiVahed.V2ID > 0 && this._MultiVahed.V2QT >0 && this._MultiVahed.V2QT !=1)
			{
				this._factordet_v2name_lbl.SetText(this._MultiVahed.V2Name , TextView.BufferType.Normal); 
				this._factordet_v1name_lbl.SetText(this._MultiVahed.V1Name , TextView.BufferType.Normal);
				
				this._factordet_v2name_lbl.Visibility =ViewStates.Visible;
				this._factordet_qt2_value.Visibility =ViewStates.Visible;
				
			}
			else
			{
				this._factordet_v2name_lbl.SetText("" , TextView.BufferType.Normal); 
				this._factordet_v1name_lbl.SetText( this._MultiVahed.V1Name , TextView.BufferType.Normal); 
				
				this._factordet_v2name_lbl.Visibility =ViewStates.Invisible;
				this._factordet_qt2_value.Visibility =ViewStates.Invisible;
				
			}
			
		
		
		}}
		
		/// <summary>
		/// The first quantity field is given focus before the quantity is written, so RefreshQT1
		/// can fill the second quantity from it. The intent's unit price is applied after PRDID, so
		/// it replaces the sell1 price the setter wrote. Focus ends on the code field.
		/// </summary>
		private void Parameters_Load()
		{
			
			this._factordet_prd_name_value.RequestFocus();
			
			this.PRDID =ParametersManagment.Parameter2int (this.Intent.GetStringExtra("PishFactorDets_PRDID"), 0);
				
			this._DPTID =ParametersManagment.Parameter2int (this.Intent.GetStringExtra("PishFactorDets_DPTID"), 0);
			
				// A depot of 0 or less falls back to the user's depot, made positive with
				// Math.Abs.
				if (this._DPTID <=0)
					this._DPTID = (int)Math.Abs(new CLSUser( LoginInfo.UserAccID).DepotID);
			
			
				
			this._factordet_qt1_value.RequestFocus();
			
					
			this.Description = ParametersManagment.Parameter2String (this.Intent.GetStringExtra("PishFactorDets_Description"), "");
					
			this.Quantity  = ParametersManagment.Parameter2float (this.Intent.GetStringExtra("PishFactorDets_QT"), 0f);
				
			this.UnitPrice = ParametersManagment.Parameter2Decimapl (this.Intent.GetStringExtra("PishFactorDets_UnitPrice"), 0m);
				
			this.Discount = ParametersManagment.Parameter2Decimapl (this.Intent.GetStringExtra("PishFactorDets_Discount"), 0m);

			_factordet_prd_code_value.RequestFocus();
		}
				
		/// <summary>
		/// While the second-unit field is focused, the base quantity is derived from it as
		/// Quantity2 × V2QT; for example, 2 with V2QT 12 gives 24.
		/// </summary>
		private void RefreshQT2()
		{
			
			if (this._factordet_qt2_value.IsFocused)
			{
				this.Quantity = this.Quantity2 * _MultiVahed.V2QT;
			}
			RefreshSum();
			
		}

		
		
		/// <summary>
		/// While the base field is focused and V2QT is positive, the second quantity becomes
		/// Quantity ÷ V2QT; for example, 30 with V2QT 12 gives 2.5. A V2QT of 0 or less skips the
		/// division and leaves the second field as it is.
		/// </summary>
		private void RefreshQT1()
		{
			
			if (this._factordet_qt1_value.IsFocused)
			{
				if (_MultiVahed.V2QT > 0)
					this.Quantity2 = this.Quantity / _MultiVahed.V2QT;						
					
			}
			
			RefreshSum();
			
		}
		
		/// <summary>
		/// The total is round(Quantity × UnitPrice) − Discount, formatted "N0"; for example, 2.5 ×
		/// 1000 = 2500, minus a 300 discount, shows 2200 with the culture's grouping. The price
		/// label then shows the title of the first sell level the price equals, or the manual label
		/// when none match.
		/// </summary>
		private void RefreshSum()
		{
			
			this._factordet_sum_value.Text  = ( Math.Round(this.Quantity* (double) this.UnitPrice) - (double)this.Discount) .ToString("N0");
			
			CLSProducts prd = new CLSProducts(this.PRDID);
			
			// Without a product, the price label keeps its current text.
			if (prd == null) return;
			if (prd.ID <= 0) return ;
			
			if (prd.sell1 == this.UnitPrice)
			{
				this._factordet_price_lbl_8.SetText(CLSProducts.Sell1Title , TextView.BufferType.Normal);
				return ;
			}
			
			if (prd.sell2 == this.UnitPrice)
			{
				this._factordet_price_lbl_8.SetText(CLSProducts.Sell2Title, TextView.BufferType.Normal);
				return ;
			}
			
			if (prd.sell3 == this.UnitPrice)
			{
				this._factordet_price_lbl_8.SetText(CLSProducts.Sell3Title, TextView.BufferType.Normal);
				return ;
			}
			
			if (prd.sell4 == this.UnitPrice)
			{
				this._factordet_price_lbl_8.SetText(CLSProducts.Sell4Title, TextView.BufferType.Normal);
				return ;
			}
			
			if (prd.sell5 == this.UnitPrice)
			{
				this._factordet_price_lbl_8.SetText(CLSProducts.Sell5Title, TextView.BufferType.Normal);
				return ;
			}
			
			if (prd.sell6 == this.UnitPrice)
			{
				this._factordet_price_lbl_8.SetText(CLSProducts.Sell6Title, TextView.BufferType.Normal);
				return ;
			}

			if (prd.sell7 == this.UnitPrice)
			{
				this._factordet_price_lbl_8.SetText(CLSProducts.Sell7Title, TextView.BufferType.Normal);
				return ;
			}
			
			if (prd.sell8 == this.UnitPrice)
			{
				this._factordet_price_lbl_8.SetText(CLSProducts.Sell8Title, TextView.BufferType.Normal);
				return ;
			}
			
			this._factordet_price_lbl_8.SetText("دستی" , TextView.BufferType.Normal);
		}
		
		/// <summary>
		/// Accepts '/', ',' or '.' as the decimal separator by mapping each to Text.DecimalPoint
		/// before parsing, and unparsable text reads as 0. When written, the separator is shown as
		/// '/', and 0 or less clears the field.
		/// </summary>
		public decimal Discount_Percent
		{
			get
			{
				decimal result =0;
				
				decimal.TryParse(this._factordet_discount_Percent_value.Text.Replace("/" , Text.DecimalPoint).Replace("," , Text.DecimalPoint).Replace("." , Text.DecimalPoint) , out result );
				
				return result;
			}
			set
			{
				
				if (value <= 0)
					this._factordet_discount_Percent_value.SetText("" , TextView.BufferType.Normal);
				else
					this._factordet_discount_Percent_value.SetText(value.ToString().Replace("." , "/").Replace( Text.DecimalPoint , "/") , TextView.BufferType.Normal);
				
				RefreshSum();
				
			}
		}
		
		
		
		/// <summary>
		/// An amount rather than a percent, parsed without separator mapping. A value of 0 or less
		/// shows an empty field, and each write recalculates the total.
		/// </summary>
		public decimal Discount
		{
			get
			{
				decimal result =0;

				decimal.TryParse(this._factordet_discount_value.Text, out result );
				
				
				return result;
			}
			set
			{
				
				if (value <= 0 )
					this._factordet_discount_value.SetText("" , TextView.BufferType.Normal);
				else
					this._factordet_discount_value.SetText(value.ToString() , TextView.BufferType.Normal);
				
				RefreshSum();
			}
		}
		
		
		/// <summary>
		/// Values are rounded to 4 decimals on both read and write, so "1/23456" reads as 1.2346.
		/// Written values use '/' as the separator, and 0 or less leaves the field empty.
		/// </summary>
		public double Quantity
		{
			get{
				double result =0;
				
				String st =this._factordet_qt1_value.Text.Replace("/" , Text.DecimalPoint).Replace("," , Text.DecimalPoint).Replace("." , Text.DecimalPoint) ;
				double.TryParse(st, out result);
				
				return Math.Round( result , 4);
				}
			
			set{
				
				value = Math.Round(value , 4);
				
				if ( value <= 0 )
					this._factordet_qt1_value.SetText("" , TextView.BufferType.Normal);
				else
					this._factordet_qt1_value.SetText(value.ToString().Replace("." , "/").Replace( Text.DecimalPoint , "/") , TextView.BufferType.Normal);
				
				RefreshSum();
			
				}
		}


		/// <summary>
		/// Second-unit quantity, also rounded to 4 decimals; only '/' and '.' are mapped to the
		/// decimal point here.
		/// </summary>
		public double Quantity2
		{
			get{
				double result =0;
				
				double.TryParse(this._factordet_qt2_value.Text.Replace("/" , Text.DecimalPoint).Replace("." , Text.DecimalPoint), out result);
				
				return Math.Round( result , 4);
				}
			
			set{
				
				value = Math.Round(value , 4);
								
				if ( value <= 0 )
					this._factordet_qt2_value.SetText("" , TextView.BufferType.Normal);
				else
					this._factordet_qt2_value.SetText ( Math.Round(value , 4).ToString().Replace("." , "/").Replace( Text.DecimalPoint , "/")  , TextView.BufferType.Normal);
				
				RefreshSum();
			
				}
		}
		
		/// <summary>
		/// Writing 0 or less clears the field. Every write recalculates the total and the price
		/// label.
		/// </summary>
		public decimal UnitPrice
		{
				get{
				decimal result =0;
				
				decimal.TryParse(this._factordet_price_value.Text, out result);
				
				return result;
			}
				set{
				
				if ( value <= 0 )
					this._factordet_price_value.SetText("" , TextView.BufferType.Normal);
				else
					this._factordet_price_value.SetText(value.ToString() , TextView.BufferType.Normal);
				
				RefreshSum();
			
			}
			
		}
		/// <summary>
		/// Returns the description exactly as typed, without trimming.
		/// </summary>
		public String Description
		{
				get{
				String result =this._factordet_desc_value.Text;
				return result;
				}
			set{
				
				this._factordet_desc_value.SetText(value.ToString() , TextView.BufferType.Normal);
				
				}
			
		}
		

		/// <summary>
		/// All extras are written first, but the result is set and the activity finished only when
		/// CheckValidation passes; otherwise the form stays open. The keys match those
		/// Factor_Activity reads in OnActivityResult, and VID is the second unit's id.
		/// </summary>
		private void Parameters_Save()
		{
			Intent returnIntent = new Intent();

			returnIntent.PutExtra("PishFactorDets_PRDID", this._PRDID.ToString());
			
			returnIntent.PutExtra("PishFactorDets_DPTID", this._DPTID.ToString());
			
			returnIntent.PutExtra("PishFactorDets_Description", this.Description);
			
			returnIntent.PutExtra("PishFactorDets_UnitPrice",this.UnitPrice.ToString());
			
			returnIntent.PutExtra("PishFactorDets_QT", this.Quantity.ToString());
			
			returnIntent.PutExtra("PishFactorDets_Discount", this.Discount.ToString());
			
			returnIntent.PutExtra("PishFactor_VID", this._MultiVahed.V2ID.ToString());
			
			returnIntent.PutExtra("PishFactor_QT2", this.Quantity2.ToString());			
			
			if (this.CheckValidation())
			{

			SetResult(Result.Ok,returnIntent);
			
			Finish();
			}

		}
		
		/// <summary>
		/// The product picker uses request code 0. OnActivityResult treats any Ok result as a
		/// product selection.
		/// </summary>
		private void SelectPRD()
		{
			
			Intent newActivity = new Intent(this, typeof(Product_List_Activity));
			
			newActivity.PutExtra("SelectMode","true");
			
			StartActivityForResult(newActivity , 0);
		}
				
		/// <summary>
		/// Checks product, quantity and unit price in that order and stops at the first failure,
		/// showing a toast and focusing that field. A missing product also reopens the picker.
		/// </summary>
		private bool CheckValidation()
		{
			
		     
			if (this._PRDID <=0 ){
				
				Toast.MakeText(this, "کالا انتخاب نشده است" , ToastLength.Long).Show();
				SelectPRD();
				_factordet_prd_code_value.RequestFocus();
				return false;
			}
			
			if (this.Quantity <=0 )
			{
				Toast.MakeText(this, "مقدار کالا مشخص نشده است" , ToastLength.Long).Show();
				_factordet_qt1_value.RequestFocus();
								
				return false;
			}
			
			if (this.UnitPrice <=0)
			{
				Toast.MakeText(this, "بهای واحد مشخص نشده است" , ToastLength.Long).Show();
				_factordet_price_value.RequestFocus();
								
				
				return false;
			}
			
			return true;
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			
			// Any Ok result sets PRDID from SelectedID. An unparsable id gives 0, which sets PRDID
			// to 0.
			if (resultCode == Result.Ok)
			{
				int id =0;				
				int.TryParse(data.GetStringExtra("SelectedID"), out id );
				
				this.PRDID =id;
		
			}
		}
		
	

		/// <summary>
		/// Reacts only while the percent field is focused, so only typing there changes the
		/// discount. The amount is round(percent × Quantity × UnitPrice ÷ 100), computed in float;
		/// for example, 10 percent of 3 × 2000 gives 600.
		/// </summary>
		private void Discount_Percent_Change()
		{

			if (_factordet_discount_Percent_value.IsFocused == false)
				return ;
			
			
			this.Discount = ( (decimal) Math.Round( ((float)this.Discount_Percent)  * (float) this.Quantity* (float) this.UnitPrice/100));
				
				
		}
		
	
		

		
	}
}
