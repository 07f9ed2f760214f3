/*
 * Collects the details of a received cheque and returns them to the calling activity as string
 * extras. Each edit of the amount field re-renders the formatted amount label through RefreshSum.
 * Save gathers every value and then runs CheckValidation; only a valid form sets Result.Ok and
 * finishes, while Escape always returns Result.Canceled. The due date is typed as Shamsi day,
 * month and year and converted to a Gregorian DateTime in DateM.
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
	[Activity (Label = "دریافت چک", MainLauncher = false, Icon = "@drawable/icon",Theme="@android:style/Theme.NoTitleBar")]			
	public class Reception_Check_Activity : Activity 
	{
		#region [ Private Properties ]
		private Button _btn_Check_save;
		private Button _btn_Check_escape;

		private EditText _reception_check_bank_name_val;
		private EditText _reception_check_day_val;
		private EditText _reception_check_month_val;
		private EditText _reception_check_year_val;
		private EditText _reception_check_serial_val;
		private EditText _reception_check_price_val;
		/// <summary>
		/// Echoes the amount with group separators and the rial suffix.
		/// </summary>
		private TextView _reception_check_price_hoofi_lbl;
		private EditText _reception_check_hesab_no_val;
		#endregion 
		#region [ Private Methods ]
		protected override void OnCreate (Bundle bundle)
		{
			// An exception during layout setup or view lookup is shown as a long toast and the
			// activity stays open.
			try
			{
				base.OnCreate (bundle);
								
				SetContentView(Resource.Layout.Reception_Check);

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
			_btn_Check_save = (Button)FindViewById(Resource.Id.btn_Check_save);
			_btn_Check_escape = (Button)FindViewById(Resource.Id.btn_Check_escape);

			_reception_check_bank_name_val = (EditText)FindViewById(Resource.Id.reception_check_bank_name_val);
			_reception_check_serial_val = (EditText)FindViewById(Resource.Id.reception_check_serial_val);
			_reception_check_price_val = (EditText)FindViewById(Resource.Id.reception_check_price_val);
			_reception_check_hesab_no_val = (EditText)FindViewById(Resource.Id.reception_check_hesab_no_val);
			_reception_check_price_hoofi_lbl = (TextView)FindViewById(Resource.Id.reception_check_price_hoofi_lbl);
			_reception_check_day_val = (EditText)FindViewById(Resource.Id.reception_check_day_val);
			_reception_check_month_val = (EditText)FindViewById(Resource.Id.reception_check_month_val);
			_reception_check_year_val = (EditText)FindViewById(Resource.Id.reception_check_year_val);

			_reception_check_price_val.TextChanged +=(s,e)=>
			{
				RefreshSum();
			};
						
			_btn_Check_save.Click +=(s,e)=>
			{
				Save();
			};
			
			_btn_Check_escape.Click +=(s,e)=>
			{
				Escape();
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
				
				// Commas are stripped so a grouped entry parses, e.g. "1,250,000" gives 1250000.
				string input = (_reception_check_price_val.Text).Replace(",","");
				// A failed parse leaves value at 0, so empty or non-numeric text reads as a zero
				// amount, which CheckValidation rejects.
				Decimal.TryParse(input,out value);
				
				return value;
			}
			
			set
			{
				// Zero or negative amounts clear the field instead of showing a number.
				if(value <= 0)
					_reception_check_price_val.SetText(""	,TextView.BufferType.Normal);
				else
					_reception_check_price_val.SetText(value.ToString(), TextView.BufferType.Normal);
				
				RefreshSum();
			}
		}
		
		/// <summary>
		/// Reading this property has side effects: an out-of-range part shows a toast, moves focus
		/// to that field and yields DateTime.MinValue.
		/// </summary>
		public DateTime DateM 
		{
			get
			{
				int _Year=0;
				int _Month=0;
				int _Day=0;
				
				// A missing or non-numeric part parses to 0 and then fails its range check.
				Int32.TryParse((_reception_check_day_val.Text).Trim(),out _Day);
				
				Int32.TryParse((_reception_check_month_val.Text).Trim(),out _Month);
				
				Int32.TryParse((_reception_check_year_val.Text).Trim(),out _Year);
				
				// Days are checked only against 1 to 31 here; a day too large for its month is
				// left to Shamsi2Miladi.
				if(_Day > 31 ||_Day <= 0)
				{
					Toast.MakeText(this,"روز وارد شده معتبر نمیباشد",ToastLength.Long).Show();
					_reception_check_day_val.RequestFocus();
					return DateTime.MinValue;
				}
				
				if(_Day >31 || _Day <=0)
				{
					Toast.MakeText(this,"روز وارد شده معتبر نمیباشد",ToastLength.Long).Show();
					_reception_check_day_val.RequestFocus();
					return DateTime.MinValue;
				}
				
				if(_Month > 12 || _Month <=0)
				{
					Toast.MakeText(this,"ماه وارد شده معتبر نمیباشد",ToastLength.Long).Show();
					_reception_check_month_val.RequestFocus();
					return DateTime.MinValue;
				}
				
				// Two-digit years are read as 13xx, e.g. 95 becomes 1395.
				if(_Year < 100)
				{
					_Year = 1300 + _Year ;
				}

				// After that expansion the accepted years are 1351 through 1500, so 50 (1350) is
				// rejected while 51 (1351) passes.
				if(_Year  > 1500 || _Year<=1350)
				{
					Toast.MakeText(this,"سال وارد شده معتبر نمیباشد",ToastLength.Long).Show();
					_reception_check_year_val.RequestFocus();
					return DateTime.MinValue;
				}
				
				// A null result from the conversion also ends as DateTime.MinValue.
				DateTime? miladi = Calendar.Shamsi2Miladi(_Year,_Month,_Day);
				
				if(miladi.HasValue)
					return (DateTime)miladi;
				else
					return DateTime.MinValue;
			}
			// Assignments are ignored; the value always comes from the three fields.
			set{}
		}
		
		public string BankName
		{
			get{	 return (_reception_check_bank_name_val.Text).FixString().Trim()	;}
			set {_reception_check_bank_name_val.SetText(value.ToString(),TextView.BufferType.Normal);}
		}
						
		public string PoshtNomreh
		{
			// A fixed value sent with every save; the setter discards assignments.
			get{	return "";}
			set{}
		}
		
		public Boolean Personal
		{
			// Always false in the result; the setter discards assignments.
			get{	return false;}
			set{}
		}
		
		public string HesabNO
		{
			get{	 return (_reception_check_hesab_no_val.Text).FixString().Trim();}
			set {_reception_check_hesab_no_val.SetText(value.ToString(),TextView.BufferType.Normal);}
		}
		
		public string Number
		{
			get{	 return (_reception_check_serial_val.Text).FixString().Trim();}
			set {_reception_check_serial_val.SetText(value.ToString(),TextView.BufferType.Normal);}
		}
		
		#endregion
		#region [ Methods ]
		/// <summary>
		/// N0 groups digits by the current culture with no decimals, e.g. 1250000 shows as
		/// "1,250,000 ریال" under an English culture.
		/// </summary>
		void RefreshSum()
		{
			_reception_check_price_hoofi_lbl.Text =  Price.ToString("N0")  + " ریال";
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
			
			// Extras are filled before validation, and this intent is discarded if CheckValidation
			// fails. DateM is already read here, so an invalid date shows its toast at this point.
			resultIntent.PutExtra("ItemDateM",this.DateM.ToString());
			resultIntent.PutExtra("ItemNumber",this.Number);
			resultIntent.PutExtra("ItemPrice",this.Price.ToString());
			resultIntent.PutExtra("ItemBankName",this.BankName.ToString());
			resultIntent.PutExtra("ItemHesabNO",this.HesabNO.ToString());
			resultIntent.PutExtra("ItemPoshtNomreh",this.PoshtNomreh.ToString());
			resultIntent.PutExtra("ItemPersonal",this.Personal.ToString());
			
			if(CheckValidation())
			{
				SetResult(Result.Ok,resultIntent);
				this.Finish();
			}
		}
		
		bool CheckValidation()
		{
			// Checks run in the order amount, serial, date; the first failure shows its message,
			// focuses its field and stops.
			if(this.Price <= 0)
			{
				Toast.MakeText(this,"مبلغ مشخص نشده",ToastLength.Long).Show();
				_reception_check_price_val.RequestFocus();
				return false;
			}
			
			if(string.IsNullOrWhiteSpace( this.Number   )  )
			{
				Toast.MakeText(this,"سریال چک را وارد کنید",ToastLength.Long).Show();
				_reception_check_serial_val.RequestFocus();
				return false;
			}
			
			DateTime d = (DateTime)this.DateM;
			// DateM's failure value DateTime.MinValue has year 1, so an invalid date is caught by
			// the lower bound.
			if(  (d).Year > 2050 || DateM.Year < 1900)
			{
				Toast.MakeText(this,"تاریخ وارد شده صحیح نمیباشد",ToastLength.Long).Show();
				_reception_check_day_val.RequestFocus();
				return false;
			}
			
			return true;
		}
		#endregion 
		#endregion 
	}
}
