/*
 * Lists invoices of one kind, taken from the FactorType intent extra, in a RecyclerView. A tapped
 * invoice is either opened in FactorActivity or, when a CustomerId extra above zero was passed,
 * returned to the caller. Coming back from FactorActivity with any result reloads the list, so
 * changes made there appear. The window title is derived from the same kind, once in OnCreate and
 * again in OnAttachedToWindow.
 */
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
using Android.Support.V7.Widget;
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
        private FactorTypes _Type;
        // Set by a caller that picks an invoice (the visit dialog): only that customer's invoices are
        // listed, and a tapped row is returned instead of opened.
        private int _CustomerId;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.List_Factor_Layout);
            float type;
            // FactorType arrives as a string, is parsed as a float, and is then truncated to int,
            // so "2" and "2.0" both give kind 2. A missing or unparsable extra gives 0.
            float.TryParse(Intent.GetStringExtra("FactorType"), out type);
            _Type = (FactorTypes)(int)type;
            // A missing CustomerId reads as 0, which means the full list and open-on-tap
            // behaviour.
            _CustomerId = Intent.GetIntExtra("CustomerId", 0);
            List_PishFactor();
            setFromTitle();
        }



        private void List_PishFactor()
        {

          

            try
            {
                RecyclerView _listView_factor_list = FindViewById<RecyclerView>(Resource.Id.list_factors);
                _listView_factor_list.SetLayoutManager(new LinearLayoutManager(this));
                // With no customer, every invoice of the kind is loaded. For a customer, the
                // boolean extra ShowOnlyFinalizedFactors decides whether the overload taking true
                // is used.
                var factors = _CustomerId <= 0 ? ClsPishFactor.GetAll(_Type)
                    : Intent.GetBooleanExtra("ShowOnlyFinalizedFactors", false) ? ClsPishFactor.GetAll(_Type, _CustomerId, true)
                    : ClsPishFactor.GetAll(_Type, _CustomerId);
                _listView_factor_list.SetAdapter(new FactorListAdapter(_listView_factor_list, this, factors, ""));
            }
            catch (Exception E)
            {
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات لیست پیش فاکتور : " + E.Message, ToastLength.Long).Show();
            }
        }






        /// <summary>
        /// Opens the chosen factor by its adapter item id in FactorActivity, which reads the int
        /// extras "PishFactor_ID" and "FactorType" (the list's kind, the invoice's own). Picked for a
        /// customer, the id goes back to the caller as the int extra "DialogResult" with Result.Ok.
        /// </summary>
        public void OnListItemClick(long id)
        {
            Intent intent = new Intent();
            if (_CustomerId > 0)
            {
                intent.PutExtra("DialogResult", (int)id);
                SetResult(Result.Ok, intent);
                Finish();
            }
            else if (intent != null)
            {
               var _Intent = new Intent(this, typeof(Activities.FactorActivity));
               _Intent.PutExtra("PishFactor_ID", (int)id);
               _Intent.PutExtra("FactorType", (int)_Type);
               
           
               StartActivityForResult(_Intent, 0);
            

            }
        }

        /// <summary>
        /// Reloads for any request code and any result, including a cancelled one, by rebuilding
        /// the adapter from the database.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            List_PishFactor();
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            setFromTitle();
        }

        /// <summary>
        /// Maps each of the six named FactorTypes values to a fixed title. Any other value, for
        /// example one produced from an unparsable extra, gets the default title.
        /// </summary>
        private void setFromTitle()
        {
            switch (_Type)
            {
                case FactorTypes.Sell:
                    this.Window.SetTitle("گزارش فاکتور فروش");
                    this.Window.SetTitle("گزارش فاکتور فروش");
                    break;

                case FactorTypes.Buy:
                    this.Window.SetTitle("گزارش فاکتور خرید");
                    this.Window.SetTitle("گزارش فاکتور خرید");
                    break;

                case FactorTypes.BackBuy:
                    this.Window.SetTitle("گزارش فاکتور مرجوعی خرید");
                    this.Window.SetTitle("گزارش فاکتور مرجوعی خرید");
                    break;
                case FactorTypes.BackSell:
                    this.Window.SetTitle("گزارش فاکتور مرجوعی فروش");
                    this.Window.SetTitle("گزارش فاکتور مرجوعی فروش");
                    break;
                case FactorTypes.Zayeat:
                    this.Window.SetTitle("گزارش ضایعات");
                    this.Window.SetTitle("گزارش ضایعات");
                    break;
                case FactorTypes.PishFactor:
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
