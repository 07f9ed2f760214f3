/*
 * Lists all received documents from ClsReception.GetAll and opens Reception_Activity for the
 * tapped one. The list is filled in OnCreate before the click handler is wired; a load failure
 * shows a toast and leaves the list empty.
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
	[Activity (Label = "گزارش اسناد دریافت", MainLauncher = false, Icon = "@drawable/icon")]
	public class Reception_List_Activity : Activity 
	{
		#region [ private Properties ]
		private ListView listView_Reception_list;

		#endregion
		#region [ Private Methods ]
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView(Resource.Layout.Reception_List);

			this.List_Reception();

			listView_Reception_list = FindViewById<ListView>(Resource.Id.reception_list_1_list);
			listView_Reception_list.ItemClick += OnListItemClick;
		}
		
		private void List_Reception()
		{
			try
			{
				var lstitems = FindViewById<ListView>(Resource.Id.reception_list_1_list);

				lstitems.Adapter = new ListReception_Adapter(this,ClsReception.GetAll() ,""  );
			}
			catch(Exception ex)
			{
				Toast.MakeText(this,"خطا در بارگذاری اطلاعات لیست اسناد دریافت : " + ex.Message,ToastLength.Long).Show();
			}
		}

		protected void OnListItemClick ( object sender, ListView.ItemClickEventArgs e )
		{
			// generate intent
			Intent item = new Intent ( );
			if ( item != null )				
			{
				long _ID = 0;
				
				// The document id is the adapter's standard item id for the row, sent as text
				// under ReceptionID with request code 0.
				_ID = ((ListView)sender).Adapter.GetItemId(e.Position);

				Intent newActivity = new Intent ( this , typeof ( Reception_Activity ) );
				
				newActivity.PutExtra ( "ReceptionID" , _ID.ToString()  );
				
				this.StartActivityForResult( newActivity , 0 );
			}
		}
		#endregion
	}
}
