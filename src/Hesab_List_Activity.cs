/*
 * Shows the accounts of one HesabTypes category in a list and opens the ledger report for the
 * tapped account. OnCreate reads the category into _Type before anything else, because both the
 * adapter load through ClsHesabTree.GetAll and the window title depend on it. A tap takes the
 * account id from ListHesab_Adapter and starts RPT_Sanad_Det_Activity with it and the category as
 * string extras. The title is set in OnCreate and again once the window is attached.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using IXRIVAN.DAL;
using IXRIVAN.Parameters;


namespace IXRIVAN
{
	[Activity (Label = "لیست حسابها", MainLauncher = false, Icon = "@drawable/icon")]
	public class Hesab_List_Activity : Activity 
	{
		#region [ Private Properties ]

		private HesabTypes _Type;
		/// <summary>
		/// Assigned only after List_Hesab has run, which is why List_Hesab looks the view up
		/// itself.
		/// </summary>
		private ListView _listView_hesab_list;
		#endregion
		#region [ Private Methods ]
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
						
			SetContentView(Resource.Layout.Hesab_List_1_Main);

			// The home screen puts the extra as an int HesabTypes value; a missing extra gives 0 (All).
			_Type = (HesabTypes)this.Intent.GetIntExtra("HesabType", 0);

			List_Hesab();

			setFromTitle();

			_listView_hesab_list = FindViewById<ListView>(Resource.Id.hesab_list_1_list);
			_listView_hesab_list.ItemClick += OnListItemClick;
		}


		private void List_Hesab()
		{
			try
			{
				var lstitems = FindViewById<ListView>(Resource.Id.hesab_list_1_list);

				// The same type goes to the adapter, and the click handler casts back to
				// ListHesab_Adapter, so the adapter class here must stay that type.
				lstitems.Adapter = new ListHesab_Adapter(this,ClsHesabTree.GetAll(this._Type) ,this._Type  );
			}
			catch(Exception ex)
			{
				Toast.MakeText(this,"خطا در بارگذاری اطلاعات لیست پیش فاکتور : " + ex.Message,ToastLength.Long).Show();
			}
		}

		protected void OnListItemClick ( object sender, ListView.ItemClickEventArgs e )
		{
			// generate intent
			Intent item = new Intent ( );
			if ( item != null )				
			{
				long _ID = 0;
				
				// The ledger is keyed by the account's HesabID, not the row id.
				_ID = ((ListHesab_Adapter)((ListView)sender).Adapter).GetItemHesabId(e.Position);

				Intent newActivity = new Intent ( this , typeof ( RPT_Sanad_Det_Activity ) );
				
				// The account's HesabID and type go to the ledger.
				newActivity.PutExtra ( "CustomerID" , _ID.ToString()  );
				// Sent as the decimal text of the enum's short value, not as an int extra.
				newActivity.PutExtra ( "HesabType" , ((short)_Type).ToString()  );
				
				this.StartActivityForResult( newActivity , 0 );
			}
		}

		public override void OnAttachedToWindow ()
		{
			base.OnAttachedToWindow ();
			
			// Applies the per-type title again after attachment, in addition to the call in
			// OnCreate.
			setFromTitle();
		}

		private void setFromTitle()
		{
			switch (_Type) {
			case HesabTypes.All:
				this.Window.SetTitle ( "لیست کلیه حسابها" );
				this.Window.SetTitle ( "لیست کلیه حسابها" );
				break;
				
			case HesabTypes.Customers:
				this.Window.SetTitle ( "لیست حسابهای اشخاص" );
				this.Window.SetTitle ( "لیست حسابهای اشخاص" );
				break;
				
			case HesabTypes.Hazine:
				this.Window.SetTitle ( "لیست هزینه ها" );
				this.Window.SetTitle ( "لیست هزینه ها" );
				break;
				
			case HesabTypes.Bardasht:
				this.Window.SetTitle ( "لیست برداشت ها" );
				this.Window.SetTitle ( "لیست برداشت ها" );
				break;
				
			case HesabTypes.Sandogh:
				this.Window.SetTitle ( "لیست صندوق ها" );
				this.Window.SetTitle ( "لیست صندوق ها" );
				break;
				
			case HesabTypes.Bank:
				this.Window.SetTitle ( "لیست بانک ها" );
				this.Window.SetTitle ( "لیست بانک ها" );
				break;
			case HesabTypes.Hesab:
				this.Window.SetTitle ( "لیست حسابها" );
				this.Window.SetTitle ( "لیست حسابها" );
				break;
			// Any _Type value not matched above falls back to the all-accounts title.
			default:
				this.Window.SetTitle ( "لیست کلیه حسابها" );
				this.Window.SetTitle ( "لیست کلیه حسابها" );
				break;
			}
		}
		#endregion
	}
}
