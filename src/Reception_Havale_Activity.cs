/*
 * Collects a received bank transfer (bank code, amount, number and description) and returns it to
 * the caller as string extras. Each edit of the bank-code field runs FindBank, which resolves the
 * code to a Bank account, stores its id in _BankID and shows its name. Save builds the result,
 * then CheckValidation allows Result.Ok and Finish only with a positive bank id and amount; Escape
 * returns Result.Canceled. The date sent is the current time.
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

namespace IXRIVAN
{
	[Activity (Label = "دریافت حواله", MainLauncher = false, Icon = "@drawable/icon",Theme="@android:style/Theme.NoTitleBar")]			
	public class Reception_Havale_Activity : Activity 
	{
		#region [ Private Properties ]
		/// <summary>
		/// Stays 0 until a lookup sets it, so saving before any bank code is entered fails
		/// validation.
		/// </summary>
		private int _BankID = 0;
		
		private Button _btn_Havale_save;
		private Button _btn_Havale_escape;
		private EditText _reception_Havale_description_val;
		private TextView _reception_Havale_Bank_name_lbl;
		private EditText _reception_Havale_Bank_code_val;
		private TextView _reception_Havale_horofi_lbl;
		private EditText _reception_Havale_price_val;
		private EditText _reception_havale_number_val;
		#endregion 
		#region [ Private Methods ]
		protected override void OnCreate (Bundle bundle)
		{
			try
			{
				base.OnCreate (bundle);
								
				SetContentView(Resource.Layout.Reception_Havale);

				FindObjectsAndHandleEvents();
			}
			catch(Exception ex)
			{
				Toast.MakeText(this,ex.Message,ToastLength.Long).Show();
			}
		}
		#region [ Find Object and Events ]
		private void FindObjectsAndHandleEvents()
		{
			_btn_Havale_save = (Button)FindViewById(Resource.Id.btn_Havale_save);
			_btn_Havale_escape = (Button)FindViewById(Resource.Id.btn_Havale_escape);
			_reception_Havale_description_val = (EditText)FindViewById(Resource.Id.reception_Havale_description_val);
			_reception_Havale_Bank_name_lbl = (TextView)FindViewById(Resource.Id.reception_Havale_Bank_name_lbl);
			_reception_Havale_Bank_code_val = (EditText)FindViewById(Resource.Id.reception_Havale_Bank_code_val);
			_reception_Havale_horofi_lbl = (TextView)FindViewById(Resource.Id.reception_Havale_horofi_lbl);
			_reception_Havale_price_val = (EditText)FindViewById(Resource.Id.reception_Havale_price_val);
			_reception_havale_number_val = (EditText)FindViewById(Resource.Id.reception_havale_number_val);

			_reception_Havale_price_val.TextChanged +=(s,e)=>
			{
				RefreshSum();
			};
			
			_btn_Havale_save.Click +=(s,e)=>
			{
				Save();
			};
			
			_btn_Havale_escape.Click +=(s,e)=>
			{
				Escape();
			};

			// Fires on every keystroke, so typing "12" looks up "1" and then "12"; the last lookup
			// decides the id.
			_reception_Havale_Bank_code_val.TextChanged += (s,e)=>
			{
				FindBank();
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
				
				string input = (_reception_Havale_price_val.Text).Replace(",","");
				// Empty or non-numeric text parses to 0.
				Decimal.TryParse(input,out value);
				
				return value;
			}
			
			set
			{
				if(value <= 0)
					_reception_Havale_price_val.SetText(""	,TextView.BufferType.Normal);
				else
					_reception_Havale_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
				
				RefreshSum();
			}
		}
		
		public DateTime DateM 
		{
			// The moment of reading, taken when Save runs; the setter ignores assignments.
			get{	return System.DateTime.Now;	}
			set{}
		}
		
		public string Description
		{
			get{ return (_reception_Havale_description_val.Text).FixString().Trim();}
			set {_reception_Havale_description_val.SetText(value.ToString(),TextView.BufferType.Normal);}
		}
		
		public string Number
		{
			get{	 return (_reception_havale_number_val.Text).FixString().Trim();}
			set {_reception_havale_number_val.SetText(value.ToString(),TextView.BufferType.Normal);}
		}
		#endregion
		#region [ Methods ]
		void RefreshSum()
		{
			_reception_Havale_horofi_lbl.Text =  Price.ToString("N0")  + " ریال";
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
			resultIntent.PutExtra("ItemNumber",this.Number);
			// The bank's account id goes out under the ItemHID key.
			resultIntent.PutExtra("ItemHID",this._BankID.ToString());
			resultIntent.PutExtra("ItemPrice",this.Price.ToString());
			
			if(CheckValidation())
			{
				SetResult(Result.Ok,resultIntent);
				this.Finish();
			}
		}
		
		bool CheckValidation()
		{
			// The transfer number and description are not checked, so either may be sent empty.
			if(_BankID <= 0)
			{
				Toast.MakeText(this,"کد بانک مشخص نشده است",ToastLength.Long).Show();
				_reception_Havale_Bank_code_val.RequestFocus();
				return false;
			}
			
			if(this.Price <= 0)
			{
				Toast.MakeText(this,"مبلغ مشخص نشده",ToastLength.Long).Show();
				_reception_Havale_price_val.RequestFocus();
				return false;
			}
			
			return true;
		}

		void FindBank()
		{
			string code = _reception_Havale_Bank_code_val.Text ;

			// Looks up an account of type Bank by the raw, untrimmed field text.
			ClsHesabTree b = new ClsHesabTree(HesabTypes.Bank,code);
			
			// Overwritten on every lookup, so changing or clearing the code changes what Save
			// sends and whether it validates.
			_BankID = b.HesabId ;
			
			_reception_Havale_Bank_name_lbl.Text = b.Name ;
		}
		#endregion 
		#endregion 
	}
}
