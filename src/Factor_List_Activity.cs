using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Text;
using IXRIVAN.DAL;
using Android.Database.Sqlite;
using System.Drawing;
using IXRIVAN.Parameters;
using Android.Graphics;
using Android.Database;
using System.Net.NetworkInformation;
using Java.Nio;
using Android.Util;

namespace IXRIVAN
{
    [Activity(Label = "گزارش فروش", MainLauncher = false,Icon = "@drawable/icon")]
    public class Factor_List_Activity : Activity
    {
        ListView listView_factor_list;
        private ENFactorType _Type;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.List_Factor_Layout);
            // The extra is a string that is parsed as a float and cast to the enum; when it is
            // missing or unparsable, the fallback of 0 becomes the factor type.
            _Type =(ENFactorType) Parameters.ParametersManagment.Parameter2float(Intent.GetStringExtra("FactorType"), 0);
            // This list is filled before the ListView field is assigned, so List_PishFactor looks
            // the view up again itself instead of using the field.
            List_PishFactor();
            setFromTitle();
            listView_factor_list     = FindViewById<ListView>(Resource.Id.list_factors);
            listView_factor_list.ItemClick += OnListItemClick;
        }



        private void List_PishFactor()
        {

          

            try
            {
                ListView _listView_factor_list = FindViewById<ListView>(Resource.Id.list_factors);
                // The empty search string passes every row to the adapter, so the list shows all
                // factors of the chosen type.
                _listView_factor_list.Adapter = new Factor_List_Adapter(this,DAL.CLSPishFactor.GetAll(_Type),"");
            }
            catch (Exception E)
            {
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات لیست پیش فاکتور : " + E.Message, ToastLength.Long).Show();
            }
        }






        /// <summary>
        /// Opens the chosen factor by its adapter item id, which Factor_Activity receives as a
        /// string extra named "PishFactor_ID".
        /// </summary>
        protected void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent();
            if (intent != null)
            {
                long id = 0;
               id =  ((ListView)sender).Adapter.GetItemId(e.Position);
               var _Intent = new Intent(this, typeof(Factor_Activity));
               _Intent.PutExtra("PishFactor_ID", id.ToString());
               
           
               StartActivityForResult(_Intent, 0);
            

            }
        }

        /// <summary>
        /// The title is set again once the window is attached, so a title applied by the platform
        /// after OnCreate does not remain.
        /// </summary>
        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            setFromTitle();
        }

        private void setFromTitle()
        {
            // Each factor type gets its own window title, and any value outside the listed cases,
            // including a bad parse, shows the fallback title.
            switch (_Type)
            {
                case ENFactorType.Sell:
                    this.Window.SetTitle("گزارش فاکتور فروش");
                    this.Window.SetTitle("گزارش فاکتور فروش");
                    break;

                case ENFactorType.Buy:
                    this.Window.SetTitle("گزارش فاکتور خرید");
                    this.Window.SetTitle("گزارش فاکتور خرید");
                    break;

                case ENFactorType.BackBuy:
                    this.Window.SetTitle("گزارش فاکتور مرجوعی خرید");
                    this.Window.SetTitle("گزارش فاکتور مرجوعی خرید");
                    break;
                case ENFactorType.BackSell:
                    this.Window.SetTitle("گزارش فاکتور مرجوعی فروش");
                    this.Window.SetTitle("گزارش فاکتور مرجوعی فروش");
                    break;
                case ENFactorType.Zayeat:
                    this.Window.SetTitle("گزارش ضایعات");
                    this.Window.SetTitle("گزارش ضایعات");
                    break;
                case ENFactorType.PishFactor:
                    this.Window.SetTitle("گزارش پیش فاکتور فروش");
                    this.Window.SetTitle("گزارش پیش فاکتور فروش");
                    break;

                default:
                    this.Window.SetTitle("نامشخص");
                    this.Window.SetTitle("نامشخص");
                    break;
            }
        }

        
    }
}
