/*
 * Shows the cached customers in a RecyclerView with a search box and a count label, behaving in
 * one of two ways depending on the SelectMode intent extra. Every keystroke rebuilds the adapter
 * from Cache.Customers and, for non-empty text, starts its filter. The filter's completion
 * callback, OnFilterComplete, then puts the filtered count on the label. In select mode a tapped
 * customer's id goes back to the caller as the string extra SelectedID. The summary and count
 * labels are hidden on narrow screens.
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
using Android.Support.V7.Widget;

namespace IXRIVAN
{
    [Activity(Label = "لیست اشخاص", MainLauncher = false,Icon = "@drawable/icon" ,Theme = "@android:style/Theme.NoTitleBar")]
    public class Customer_List_Activity : Activity, Filter.IFilterListener
    {
        RecyclerView _Customer_ListView;

        EditText _Customer_SearchField;
        TextView _list_customers_count_value;
        Boolean _SelectMode = false;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Customer_List_Layout);
            // _SelectMode becomes true only when the extra parses as a boolean string such as
            // "True" or "true". A missing or unparsable extra leaves it false.
            Boolean.TryParse(Intent.GetStringExtra("SelectMode"), out _SelectMode);
            _list_customers_count_value = FindViewById<TextView>(Resource.Id.lbllistCustomers);
            _Customer_SearchField = FindViewById<EditText>(Resource.Id.prd_fWordList3);
            try
            {
                

                this._Customer_SearchField.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) =>
                {
                    this.ListAll2(e.Text.ToString());
                };
                ListAll2("");

                // Below width 1200 the summary and count labels are hidden. CheckResoulotion runs
                // afterwards and can only hide them, so a wide screen whose smaller side is at
                // most 400 still hides them.
                if (Info.Screen.Width < 1200)
                {
                    FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Invisible;
                    FindViewById<TextView>(Resource.Id.lbllistCustomers).Visibility = ViewStates.Invisible;
                }
                else
                {
                    FindViewById<TextView>(Resource.Id.textView2).Visibility = ViewStates.Visible;
                    FindViewById<TextView>(Resource.Id.lbllistCustomers).Visibility = ViewStates.Visible;
                }

            }
            catch (Exception E)
            {
                Toast.MakeText(this, E.Message, ToastLength.Long).Show();
            }
            
            CheckResoulotion();
        }

        /// <summary>
        /// This is attached as the adapter's ItemPicked callback only in select mode, below. The
        /// else branch opens RPT_Sanad_Det_Activity with the id as the string extra CustomerID.
        /// </summary>
        protected void OnListItemClick(long id)
        {
            if (_SelectMode)
            {
                Intent intent = new Intent();
                if (intent != null)
                {
                    
                    intent.PutExtra("SelectedID", id.ToString());
                    SetResult(Result.Ok, intent);
                    Finish();
                }
            }
            else
            {
                var intent = new Intent(this, typeof(RPT_Sanad_Det_Activity));
                intent.PutExtra("CustomerID", id.ToString());

                StartActivityForResult(intent, 0);
            }
        }

        /// <summary>
        /// A new layout manager and adapter are built on every call instead of refiltering the
        /// existing one, so each search starts from the full cached list. The adapter receives the
        /// RecyclerView as well as the activity and the data.
        /// </summary>
        private void ListAll2(string SearchString)
        {
            try
            {
                
                SearchString= Text.FixString(SearchString);
                _Customer_ListView = FindViewById<RecyclerView>(Resource.Id.listCustomers);
                var lv = FindViewById<RecyclerView>(Resource.Id.listCustomers);
                lv.SetLayoutManager(new LinearLayoutManager(this));
                var adapter = new Customer_Adapter(this, Cache.Customers, lv);
                // In select mode a tap returns the row; otherwise the adapter opens the detail (tap) or the ledger (long tap).
                if (_SelectMode) adapter.ItemPicked = OnListItemClick;
                lv.SetAdapter(adapter);
                // Empty text skips filtering, so the label shows the size of the whole list.
                if (SearchString != "") adapter.Filter.InvokeFilter(SearchString, this);
                
                // This count is taken before the filter finishes, since Android filters run
                // asynchronously. OnFilterComplete later replaces it with the matching count.
                _list_customers_count_value.SetText(adapter.ItemCount.ToString("N0"), TextView.BufferType.Normal);
            }
            catch(Exception E)
            {
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات اشخاص : " + E.Message, ToastLength.Long).Show();
            }
 
        }

        /// <summary>
        /// Called by the Filter when it finishes, with the number of rows that matched.
        /// </summary>
        public void OnFilterComplete(int count)
        {
            _list_customers_count_value.SetText(count.ToString("N0"), TextView.BufferType.Normal);
        }

        private void CheckResoulotion()
        {
            if (Info.Screen.minOf_W_H <= 400)
            {
                TextView textview_SarJam_of_Customers = FindViewById<TextView>(Resource.Id.textView2);
                TextView _list_customers_count_value2 = FindViewById<TextView>(Resource.Id.lbllistCustomers);
                textview_SarJam_of_Customers.Visibility = ViewStates.Invisible;
                _list_customers_count_value2.Visibility = ViewStates.Invisible;
            }
        }

    }
}
