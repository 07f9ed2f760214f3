/*
 * Shows the cached products in a ListView filtered by a search box. When the SelectMode extra
 * parses as true, a tapped product's id is returned to the caller as the string extra SelectedID.
 * Each keystroke replaces the adapter with a new Product_Adapter built from Cache.Products and the
 * cleaned search text. The adapter's click event is then attached to ShowIMG, which opens
 * product_full_screen_img_Activity for that product id. Outside select mode a row tap does nothing
 * in this activity.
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
using IXRIVAN.Parameters;
using Android.Graphics;
using Android.Database;
using System.Net.NetworkInformation;
using Java.Nio;
using Android.Util;

namespace IXRIVAN
{
    [Activity(Label = "لیست کالاها", MainLauncher = false,Icon = "@drawable/icon" ,Theme = "@android:style/Theme.NoTitleBar")]
    public class Product_List_Activity : Activity
    {
        ListView Products_ListView;
        EditText Product_SearchField;
        ImageView img_product_list;
        Boolean _SelectMode = false; 
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Product_List_Layout);
            try
            {
                // _SelectMode becomes true only for a boolean string such as "True". A missing
                // extra leaves it false.
                Boolean.TryParse(Intent.GetStringExtra("SelectMode"), out _SelectMode);
                Product_SearchField     = FindViewById<EditText>(Resource.Id.prd_fWordList3);
                Products_ListView     = FindViewById<ListView>(Resource.Id.list_products);
                img_product_list     = FindViewById<ImageView>(Resource.Id.img_product_list);
                
                this.Product_SearchField.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) =>
                {
                    this.ListAll2(e.Text.ToString());
                };
                ListAll2("");
                Products_ListView.FastScrollEnabled = true;
                // ItemClick belongs to the ListView rather than the adapter, so this handler
                // survives every adapter replacement made by searching.
                Products_ListView.ItemClick += OnListItemClick;
                
            }
            catch (Exception E)
            {
                Toast.MakeText(this, E.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Sends the product id as a string extra. The ImageView argument is not read.
        /// </summary>
        private void ShowIMG(int PRDID, ImageView IMG)
        {
            
            var _Intent = new Intent(this, typeof(product_full_screen_img_Activity));
            _Intent.PutExtra("PishFactorDets_PRDID", PRDID.ToString());

            StartActivityForResult(_Intent, 0);

        }
        private void ListAll2(string SearchString)
        {
            try
            {
                
                SearchString = Text.FixString(SearchString);
                ListView _Products_ListView = FindViewById<ListView>(Resource.Id.list_products);
                // The adapter is new on each search, so its click event must be attached again
                // every time, or image taps on the new rows would reach no handler.
                _Products_ListView.Adapter = new Product_Adapter(this, Cache.Products, SearchString);
               ( (Product_Adapter)_Products_ListView.Adapter).click += ShowIMG;
            }
            catch (Exception E)
            {
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات کالاها : " + E.Message, ToastLength.Long).Show();
            }
        }


        /// <summary>
        /// Reads the product id from the view's tag under key 1 and opens the same full-screen
        /// image screen. int.Parse throws if that tag is not a whole number.
        /// </summary>
        protected void OnImg_product_listClick(object sender, EventArgs ea)
        {
            long id = 0;
            ImageView button = ((ImageView)sender);

            String string_ID = button.GetTag(1).ToString();

            id = int.Parse(string_ID);
            var _Intent = new Intent(this, typeof(product_full_screen_img_Activity));
            _Intent.PutExtra("PishFactorDets_PRDID", id.ToString());

            StartActivityForResult(_Intent, 0);
        }

        protected void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_SelectMode == true)
            {
                Intent intent = new Intent();
                if (intent != null)
                {
                    long id = 0;
                    // The id comes from the adapter's GetItemId for the tapped position, not from
                    // the position itself.
                    id = ((ListView)sender).Adapter.GetItemId(e.Position);
                    intent.PutExtra("SelectedID", id.ToString());
                    SetResult(Result.Ok, intent);
                    Finish();


                }
            }
        }

        
    }
}
