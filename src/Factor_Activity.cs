/*
 * Edits one invoice header held in a CLSPishFactor, with its list of line items, and saves it.
 * OnCreate loads the record from the "PishFactor_ID" extra and sets FactorType from the
 * "FactorType" extra. When no customer is set, it opens Customer_List_Activity in select mode with
 * request 1. Items are added through Factor_Item_Activity with request 2, or edited with request 3
 * after OnListItemClick stores the tapped row in _Index. OnActivityResult builds a
 * CLSPishfactorDetails from the returned extras, and RefreshForm writes the record's values into
 * the views.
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
		   Icon = "@drawable/icon",
		   Theme = "@android:style/Theme.NoTitleBar")]			
	public class Factor_Activity : Activity
	{
		/// <summary>
		/// The invoice record the screen reads from and writes to; created in OnCreate, then
		/// changed in place by the result handlers and the save button.
		/// </summary>
		private CLSPishFactor _CLS;
				
		EditText factor_number_value;
		TextView factor_date_value;
		TextView factor_time_value1;
		TextView factor_taraf_hesab_value;
		EditText factor_description_value;
		TextView factor_sum_aghlam_value;
		EditText factor_discount_value;
		TextView factor_pardakhti_value;
		TextView factor_rem_value;
					
		ListView Aghlam_ListView;
						
		Button btn_factor_save;
		ImageView img_factor_download_number;
		
		protected override void OnCreate (Bundle bundle)
		{
			try
			{
			
				base.OnCreate (bundle);
				
				// On recreation, only the position of the row being edited comes back from the
				// bundle. A pending request-3 result can then still replace the right row; the
				// record itself is rebuilt from the intent extras below.
				if (bundle != null)
					_Index = bundle.GetInt("Factor_Item_Index", -1);

				SetContentView (Resource.Layout.Factor_Layout);
				
				if (_CLS==null)
				{
					this._CLS= new CLSPishFactor();
					
					// Extras arrive as strings, and unparsable values fall back to 0 through
					// ParametersManagment. The FactorType extra is parsed as a float and then cast
					// to the enum.
					int PishFactorID =ParametersManagment.Parameter2int(this.Intent.GetStringExtra("PishFactor_ID"), 0);
					_CLS = new CLSPishFactor(PishFactorID);
					_CLS.FactorType =(ENFactorType) ParametersManagment.Parameter2float(this.Intent.GetStringExtra("FactorType"), 0f);
				}
				
				// A header whose customer id is 0 or negative sends the user to pick a customer
				// first. The chosen id comes back in OnActivityResult under request code 1.
				if (_CLS.HID <=0){
					
					Intent newActivity = new Intent(this, typeof(Customer_List_Activity));
					newActivity.PutExtra("SelectMode","true");
					
					
					StartActivityForResult(newActivity,1);
				}
				
				
				// The title depends only on FactorType, so it can be set before the views are
				// looked up.
				setFromTitle();
				

				Button btn_add_prd2factor = FindViewById<Button>(Resource.Id.btn_factor_new_item);
				btn_factor_save = FindViewById<Button>(Resource.Id.btn_factor_save);
				
				factor_number_value= (EditText)FindViewById<EditText>(Resource.Id.factor_number_value);
				factor_date_value =(TextView)FindViewById<TextView>(Resource.Id.factor_date_value);
				factor_time_value1 =(TextView)FindViewById<TextView>(Resource.Id.factor_time_value);
				factor_taraf_hesab_value =(TextView)FindViewById<TextView>(Resource.Id.factor_taraf_hesab_value);
				factor_description_value =(EditText)FindViewById<EditText>(Resource.Id.factor_description_value);
				factor_sum_aghlam_value =(TextView)FindViewById<TextView>(Resource.Id.factor_sum_aghlam_value);
				factor_discount_value =(EditText)FindViewById<EditText>(Resource.Id.factor_discount_value);
				factor_pardakhti_value =(TextView)FindViewById<TextView>(Resource.Id.factor_pardakhti_value);
				factor_rem_value =(TextView)FindViewById<TextView>(Resource.Id.factor_rem_value);
						
				Aghlam_ListView = (ListView)FindViewById<ListView>(Resource.Id.Aghlam_ListView);				
				
				img_factor_download_number = (ImageView)FindViewById<ImageView>(Resource.Id.img_factor_download_number);

				// Handlers are attached only after every field has been found, since RefreshForm
				// and the handlers dereference those fields.
				btn_add_prd2factor.Click += new EventHandler(btn_add_prd2factor_Click);
				btn_factor_save.Click += new EventHandler(btn_factor_save_Click);

				Aghlam_ListView.ItemClick +=new EventHandler<AdapterView.ItemClickEventArgs>(OnListItemClick);
					
				RefreshForm();
			}
			catch (Exception excep){
			
				// Any failure during setup shows its message as a toast instead of ending the
				// activity.
				Toast.MakeText(this, excep.Message, ToastLength.Long).Show();
			}

		}
	
		
	
		private void ReDraw()
		{
		}
		
		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			// Only the item index goes into the bundle; the record and its items are rebuilt from
			// the intent on recreation.
			outState.PutInt("Factor_Item_Index", _Index);
		}
		
		/// <summary>
		/// Rebinds the item list and writes the header values into the views. It runs after every
		/// change to the customer or the items, so the displayed totals always come from _CLS.
		/// </summary>
		private void RefreshForm()
		{
			
			try{
				
			
			List_PishFactor_Details();
						
			
			factor_date_value.SetText( new PersianCalendar(this._CLS.Date).ToString() , TextView.BufferType.Normal);
			// Hour and minute are joined without padding, so 9:05 appears as "9:5".
			factor_time_value1.SetText(this._CLS.Date.Hour.ToString() + ":" + this._CLS.Date.Minute.ToString() , TextView.BufferType.Normal);
				
			// The customer is looked up again from HID on each refresh, so a customer chosen in
			// OnActivityResult shows here at once.
			CLSCus c = new CLSCus(this._CLS.HID);
			this.factor_taraf_hesab_value.SetText(c.Name + " " + c.Family , TextView.BufferType.Normal);
			this.factor_description_value.SetText(this._CLS.Description , TextView.BufferType.Normal);;
			this.factor_sum_aghlam_value.SetText(this._CLS.AghlamSum.ToString() , TextView.BufferType.Normal);
			this.factor_discount_value.SetText(this._CLS.Discount.ToString() , TextView.BufferType.Normal);
			// The paid amount is always shown as zero, and the remaining field shows the record's
			// full Sum.
			this.factor_pardakhti_value.SetText("0" , TextView.BufferType.Normal);
			this.factor_rem_value.SetText(this._CLS.Sum.ToString() , TextView.BufferType.Normal);
			
			Description = this._CLS.Description;
			
			}
			catch (Exception excep){
			
				Toast.MakeText(this, excep.Message, ToastLength.Long).Show();
			}
		}
		
		/// <summary>
		/// Position in _CLS.Items of the row being edited, or -1 when none. It is set by
		/// OnListItemClick and kept across recreation.
		/// </summary>
		int _Index =-1;
		/// <summary>
		/// Opens an empty item form; its result arrives with request code 2 and is appended to the
		/// items.
		/// </summary>
		private void btn_add_prd2factor_Click(object sender, System.EventArgs ea)
		{
			Intent newActivity = new Intent(this, typeof(Factor_Item_Activity));
			
			StartActivityForResult(newActivity,2);
			
		
		}
		
		
		private void btn_factor_save_Click(object sender, System.EventArgs ea)
		{
			
			// Sum is taken from the record, not from the fields on screen. A total of zero or less
			// is refused with a toast, and nothing is saved.
			if (this._CLS.Sum <= 0)
			{
				
				Toast.MakeText(this, "فاکتور با مبلغ صفر یا منفی قابل ثبت نمیباشد!", ToastLength.Long).Show();
				
				return ;
			}
			
			// Just before Save, the record takes the logged-in account and the text currently in
			// the description and discount fields. Edits that exist only in the views therefore
			// reach the record.
			_CLS.UserACCID = LoginInfo.UserAccID;
			
			_CLS.Description = this.Description;
			
			_CLS.Discount = this.Discount;
			
			// On success, the activity returns Ok to its caller, finishes, and then calls
			// DAL.SendPishFactor2Server. On failure it stays open and shows an error toast.
			if (this._CLS.Save())
			{
				SetResult(Result.Ok);
				this.Finish();
				
				DAL.DAL.SendPishFactor2Server();
			}				
			else
			{
				
				Toast.MakeText(this, "خطا در ثبت فاکتور" , ToastLength.Long).Show();
				
				return ;
				
			}


		}
		
		
		// Called when an activity you launched exits, giving you the requestCode
			// you started it with, the resultCode it returned, and any additional
			// data from it.  The resultCode will be RESULT_CANCELED if the activity
			// explicitly returned that, didn't return any result, or crashed during
			// its operation.
			
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			
			// Request 1 is the customer picker. A missing or unparsable SelectedID leaves CusID at
			// 0.
			if (resultCode == Result.Ok && requestCode == 1 )
			{
				int CusID = 0;
				int.TryParse(data.GetStringExtra("SelectedID"), out CusID);
				
				this._CLS.HID = CusID;
					
				RefreshForm();
		
			}
			
			if (resultCode == Result.Ok)
			{
				
				// Requests 2 (new item) and 3 (edit item) return the line in the same extras, so
				// one block builds the item for both.
				if (requestCode ==2 || requestCode ==3)
				{
				
				int ProductID = ParametersManagment.Parameter2int (data.GetStringExtra("PishFactorDets_PRDID"), 0);
				
				short DepotID = (short) ParametersManagment.Parameter2int (data.GetStringExtra("PishFactorDets_DPTID"), 0);
				
				// A negative depot id is made positive, so -3 becomes 3; zero stays zero.
				if (DepotID <=0)
					DepotID = (short)Math.Abs(DepotID);
					
				String Description = ParametersManagment.Parameter2String (data.GetStringExtra("PishFactorDets_Description"), "");
				
				decimal UnitPrice = (decimal) ParametersManagment.Parameter2Decimapl (data.GetStringExtra("PishFactorDets_UnitPrice"), 0m);
				
				float Quantity  = (float)ParametersManagment.Parameter2float (data.GetStringExtra("PishFactorDets_QT"), 0f);
				
				decimal Discount = (decimal) ParametersManagment.Parameter2Decimapl (data.GetStringExtra("PishFactorDets_Discount"), 0m);
				
				double paramQT2 = ParametersManagment.Parameter2float(data.GetStringExtra("PishFactor_QT2"), 0f);
				
				short paramVID = (short)ParametersManagment.Parameter2int(data.GetStringExtra("PishFactor_VID"), 0);
				// The item is built fresh from the returned extras, so an edited row is replaced
				// as a whole rather than updated field by field.
				CLSPishfactorDetails item = new CLSPishfactorDetails(0,ProductID , Quantity , UnitPrice , DepotID 
																						 , Description , Discount , paramVID , paramQT2 , 0, "");
																										  
				
				// For request 3, the stored _Index picks the row to replace. If the index is out
				// of range, for example -1, the item is appended instead.
				if (requestCode ==2)
				{
					_CLS.Items.Add ( item);
				}
				else if (_Index >= 0 && _Index < _CLS.Items.Count)
					_CLS.Items[ _Index] = item ;
				else
					_CLS.Items.Add ( item);
					
					
				// RefreshForm also calls List_PishFactor_Details itself.
				List_PishFactor_Details();
				RefreshForm();
				}
			}
			
			
		}
		
		/// <summary>
		/// Sets a new Factor_add_Adapter over _CLS.Items each time, so the list shows the current
		/// items after any add or replace. A failure is shown as a toast with a loading-error
		/// prefix.
		/// </summary>
		private void List_PishFactor_Details()
		{
			
			try{
			
				ListView My_ListView = (ListView)FindViewById<ListView>(Resource.Id.Aghlam_ListView);
				
				
				My_ListView.Adapter =new Factor_add_Adapter(this, _CLS.Items); 
				
			}
			catch (Exception excep){
			
				Toast.MakeText(this,"خطا در بارگذاری اطلاعات اقلام پیش فاکتور : " + excep.Message, ToastLength.Long).Show();
			}
		}
		
		
		
		protected void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			

			// The tapped position indexes _CLS.Items directly, matching the order in which the
			// adapter was given the items.
			var item = this._CLS.Items[e.Position];
			
			Intent newActivity = new Intent(this, typeof(Factor_Item_Activity));
			
			// Values go out as strings under the same keys that Factor_Item_Activity reads on load
			// and returns on save, so the form opens prefilled with this row.
			newActivity.PutExtra("PishFactorDets_Description", item.Description);
			newActivity.PutExtra("PishFactorDets_DPTID", item.DepotID.ToString());
			newActivity.PutExtra("PishFactorDets_PRDID", item.ProductID.ToString());
			newActivity.PutExtra("PishFactorDets_UnitPrice",item.Price.ToString());
			newActivity.PutExtra("PishFactorDets_QT", item.Quantity.ToString());
			newActivity.PutExtra("PishFactorDets_Discount", item.Discount.ToString());
			newActivity.PutExtra("PishFactor_VID", item.VID.ToString());			
			newActivity.PutExtra("PishFactor_QT2", item.V2QT.ToString());	
			
			// Remembered so that the request-3 result replaces this row.
			_Index = e.Position;
			
			
			StartActivityForResult(newActivity,3);
			
		
		}
		
		
		/*  Headers of Factor */
		

		public decimal Discount
		{
			// Empty or unparsable text gives 0.
			get
			{
				decimal result =0;
				

				decimal.TryParse(this.factor_discount_value.Text, out result );
				
				
				return result;
			}
			// A value of zero or less shows an empty field. The setter then calls RefreshForm,
			// which rewrites the field from _CLS.Discount.
			set
			{
				
				if (value <= 0 )
					this.factor_discount_value.SetText("" , TextView.BufferType.Normal);
				else
					this.factor_discount_value.SetText(value.ToString() , TextView.BufferType.Normal);
				
				RefreshForm();
			}
		}
		
		public String Description
		{
			get{
					// Text.FixString is applied before trimming, and btn_factor_save_Click stores
					// the result on the record.
					String result = Text.FixString(this.factor_description_value.Text).Trim();
					return result;
			}
			set {
				
				
				this.factor_description_value.SetText(value, TextView.BufferType.Normal);
				
			}
		}
		
		/// <summary>
		/// Reads and writes the invoice number field. Unparsable text reads as 0, and a value of 0
		/// or less clears the field.
		/// </summary>
		public int ID2
		{
			
			get{
				
				int result=0;
				
				int.TryParse(this.factor_number_value.Text, out result);
				
				return result;
				
			}
			
			set{
			
				
				if ( value <=0)
					this.factor_number_value.SetText("" , TextView.BufferType.Normal);
				else
					this.factor_number_value.SetText(value.ToString() , TextView.BufferType.Normal);
				
			}
			
		}
		
		private void setFromTitle()
		{
			
			// Picks a title for each factor type. Any value not listed here, including one cast
			// from an unexpected number, gets the default title.
			switch (_CLS.FactorType)	
			{
				case ENFactorType.Sell:
					Window.SetTitle("فاکتور فروش");
					break;
					
				case ENFactorType.Buy:
					Window.SetTitle("فاکتور خرید");
					break;
				case ENFactorType.BackBuy:
					Window.SetTitle("فاکتور مرجوعی خرید");
					break;
				case ENFactorType.BackSell:
					Window.SetTitle("فاکتور مرجوعی فروش");
					break;
				case ENFactorType.Zayeat:
					Window.SetTitle("ضایعات");
					break;
				case ENFactorType.PishFactor:
					Window.SetTitle("پیش فاکتور فروش");
					break;
				default:
					Window.SetTitle("نامشخص");
				break;
			}
			
		}
		
		
		
	}
}
