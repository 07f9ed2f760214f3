/*
 * Collects a cash receipt (cash-box code, amount and description) and returns it to the caller as
 * string extras. Each edit of the cash-box code runs FindSandogh, which resolves the code to a
 * Sandogh account, stores its id in _SandoghID and shows its name. Save builds the result, then
 * CheckValidation allows Result.Ok and Finish only with a positive cash-box id and amount; Escape
 * returns Result.Canceled. The date sent is the current time, read when Save runs.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;
using IXRIVAN.Classes;

namespace IXRIVAN
{
	[Activity (Label = "دریافت نقد", MainLauncher = false, Icon = "@drawable/icon",Theme="@android:style/Theme.NoTitleBar")]			
	public class Reception_Naghd_Activity : Activity 
	{
		#region [ Private Properties ]
		/// <summary>
		/// 0 until a lookup sets it; validation rejects any value not above 0.
		/// </summary>
		private int _SandoghID = 0;
		private Button _btn_naghd_save;
		private Button _btn_naghd_escape;
		private EditText _reception_naghd_description_val;
		private TextView _reception_naghd_sandogh_name_lbl;
		private EditText _reception_naghd_sandogh_code_val;
		private TextView _reception_naghd_horofi_lbl;
		private EditText _reception_naghd_price_val;
		/// <summary>
		/// Declared as TextView but holds the EditText found for it, which works because EditText
		/// derives from TextView.
		/// </summary>
		private TextView _reception_naghd_day_val;
		private EditText _reception_naghd_month_val;
		private EditText _reception_naghd_year_val;
		private EditText _reception_naghd_time_min_val;
		private TextView _reception_naghd_time_hour_lbl;
		#endregion 
		#region [ Private Methods ]
		protected override void OnCreate (Bundle bundle)
		{
			// An exception during layout setup, view lookup or hiding is shown as a long toast and
			// the activity stays open.
			try
			{
				base.OnCreate (bundle);

				
				SetContentView(Resource.Layout.Reception_Naghd);

				FindObjectsAndHandleEvents();
			   
				View v = FindViewById(Resource.Id.linearLayout1) ;
				// Invisible hides linearLayout1 but keeps the space it takes in the layout, unlike
				// Gone.
				v.Visibility = Android.Views.ViewStates.Invisible;
			}
			catch(Exception ex)
			{
				Toast.MakeText(this,ex.Message,ToastLength.Long).Show();
			}
		}
		#region [ Find Object and Events ]
		private void FindObjectsAndHandleEvents()
		{
			_btn_naghd_save = (Button)FindViewById(Resource.Id.btn_naghd_save);
			_btn_naghd_escape = (Button)FindViewById(Resource.Id.btn_naghd_escape);
			_reception_naghd_description_val = (EditText)FindViewById(Resource.Id.reception_naghd_description_val);
			_reception_naghd_sandogh_name_lbl = (TextView)FindViewById(Resource.Id.reception_naghd_sandogh_name_lbl);
			_reception_naghd_sandogh_code_val = (EditText)FindViewById(Resource.Id.reception_naghd_sandogh_code_val);
			_reception_naghd_horofi_lbl = (TextView)FindViewById(Resource.Id.reception_naghd_horofi_lbl);
			_reception_naghd_price_val = (EditText)FindViewById(Resource.Id.reception_naghd_price_val);
			_reception_naghd_day_val = (EditText)FindViewById(Resource.Id.reception_naghd_day_val);
			_reception_naghd_month_val = (EditText)FindViewById(Resource.Id.reception_naghd_month_val);
			_reception_naghd_year_val = (EditText)FindViewById(Resource.Id.reception_naghd_year_val);
			_reception_naghd_time_min_val = (EditText)FindViewById(Resource.Id.reception_naghd_time_min_val);
			_reception_naghd_time_hour_lbl = (TextView)FindViewById(Resource.Id.reception_naghd_time_hour_lbl);

			_reception_naghd_price_val.TextChanged +=(s,e)=>
			{
				RefreshSum();
			};
			
			_btn_naghd_save.Click +=(s,e)=>
			{
				Save();
			};
			
			_btn_naghd_escape.Click +=(s,e)=>
			{
				Escape();
			};

			// Runs on every keystroke, so typing "7" then "70" does two lookups and the id and
			// name follow the latest text.
			_reception_naghd_sandogh_code_val.TextChanged += (s,e)=>
			{
				FindSandogh();
			};
		}
		#endregion
		#region [ Properties ]
		public decimal Price
		{
			// برای نمایش رقم پشت سر هم و بدون جداکننده هزاران نکته
			get
			{
				decimal value = 0;
				
				string input = (_reception_naghd_price_val.Text).Replace(",","");
				// Commas are removed first; "2,500" reads as 2500 and unparseable text as 0.
				Decimal.TryParse(input,out value);
				
				return value;
			}
			
			set
			{
				if(value <= 0)
					_reception_naghd_price_val.SetText(""	,TextView.BufferType.Normal);
				else
					_reception_naghd_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
				
				RefreshSum();
			}
		}
		
		public DateTime DateM 
		{
			get{	return System.DateTime.Now;	}
			set{}
		}
		
		public string Description
		{
			get{ return (_reception_naghd_description_val.Text).FixString().Trim();}
			set {_reception_naghd_description_val.SetText(value.ToString(),TextView.BufferType.Normal);}
		}
		
		#endregion
		#region [ Methods ]
		void RefreshSum()
		{
			// Same N0 grouping and rial suffix as the amount label on the other receipt forms.
			_reception_naghd_horofi_lbl.Text =  Price.ToString("N0")  + " ریال";
		}
			
		private void Escape()
		{
			Intent resultIntent = new Intent();
			SetResult(Result.Canceled,resultIntent);
			
			this.Finish();
		}

		private void Save()
		{
			Intent resultIntent = new Intent();
			
			resultIntent.PutExtra("ItemDateM",this.DateM.ToString());
			resultIntent.PutExtra("ItemDescription",this.Description);
			// The cash box's account id goes under ItemHID, the same key the transfer form uses
			// for its bank id.
			resultIntent.PutExtra("ItemHID",this._SandoghID.ToString());
			resultIntent.PutExtra("ItemPrice",this.Price.ToString());
			
			if(CheckValidation())
			{
				SetResult(Result.Ok,resultIntent);
				this.Finish();
			}
		}
		
		bool CheckValidation()
		{
			// Checked before the amount, so with both missing only the cash-box message appears.
			if(_SandoghID <= 0)
			{
				Toast.MakeText(this,"کد صندوق مشخص نشده است",ToastLength.Long).Show();
				_reception_naghd_sandogh_code_val.RequestFocus();
				return false;
			}
			
			if(this.Price <= 0)
			{
				Toast.MakeText(this,"مبلغ مشخص نشده",ToastLength.Long).Show();
				_reception_naghd_price_val.RequestFocus();
				return false;
			}
			
			return true;
		}
		
		void FindSandogh()
		{
			string code = _reception_naghd_sandogh_code_val.Text ;
			
			// Looks up an account of type Sandogh by the raw field text, without trimming.
			ClsHesabTree _Sandogh = new ClsHesabTree(HesabTypes.Sandogh,code);

			_SandoghID = _Sandogh.HesabId ;
			
			_reception_naghd_sandogh_name_lbl.Text = _Sandogh.Name ;
		}
		#endregion 
		#endregion 
	}
}
