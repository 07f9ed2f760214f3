/*
 * Lists an invoice's line items and opens Factor_Item_Activity to add or edit one, keeping the
 * invoice in the same parent-intent extra "PishFactorCLS" that the header screen uses. OnCreate
 * may reload a stored invoice by ID, hides the add button for non-drafts and binds the list;
 * OnResume rebinds whenever the screen comes back. A row tap sends that line's fields as string
 * extras with request code 3 and remembers the row in _Index, while the add button uses request
 * code 2. OnActivityResult rebuilds the line from the returned extras, appends or replaces it,
 * autosaves drafts and rebinds.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Xml.Serialization;
using Android;
using Newtonsoft.Json;
using Android.Content.PM;
using Android.Util;
using IXRIVAN.Fragments;
using System.Runtime.CompilerServices;
using Android.Support.V7.App;
using IXRIVAN.DAL;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using IXRIVAN.ViewAux;
using IXRIVAN.Parameters;

namespace IXRIVAN.Activities
{
    [Activity(Label = "My Activity")]
    internal class Factor_Items_Activity: Activity
    {
        // variables
        private ListView Aghlam_ListView;
        /// <summary>
        /// Position of the line being edited, -1 when none; it is saved and restored with the
        /// instance state, so a recreated activity still knows which line to replace.
        /// </summary>
        int _Index = -1;
        protected override void OnStart()
        {
            base.OnStart();
        }
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutInt("Factor_Items_Index", _Index);
        }
        /// <summary>
        /// Rebinding here shows changes made by other screens to the shared invoice.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            List_PishFactor_Details();
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                if (bundle != null) { _Index = bundle.GetInt("Factor_Items_Index", -1); }

                SetContentView(Resource.Layout.factor_items);

                // With no parent intent the ID is 0. A stored invoice is reloaded by ID only when
                // the stored one has a different ID; a new one (ID 0) keeps the draft the other
                // tabs may already have saved.
                int ID = 0;
                if (this.Parent != null && this.Parent.Intent != null)
                {
                    ID = this.Parent.Intent.GetIntExtra("PishFactor_ID", 0);
                }

                if (ID > 0 && Factor.Id != ID)
                {
                    Factor = new ClsPishFactor(ID);
                }

                Aghlam_ListView = (ListView)FindViewById(Resource.Id.factor_items_aghlam_listview);

                Aghlam_ListView.ItemClick += OnListItemClick;

                // Only drafts can get new lines; otherwise the add button is hidden.
                if (Factor.IsTemp == true)
                {
                    Button btn_add_prd2factor = this.FindViewById<Button>(Resource.Id.factor_items_btn_add_prd2_factor);
                    btn_add_prd2factor.Click += btn_add_prd2factor_Click;
                }
                else
                {
                    Button btn_add_prd2factor = this.FindViewById<Button>(Resource.Id.factor_items_btn_add_prd2_factor);
                    btn_add_prd2factor.Visibility = ViewStates.Invisible;
                }


                List_PishFactor_Details();

            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        /// <summary>
        /// Calls whose sender is this activity itself are ignored; other senders trigger a rebind.
        /// </summary>
        public void Change(object sender)
        {
            try
            {
                if (sender != this)
                {
                    List_PishFactor_Details();
                }
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);
                if (resultCode == Result.Ok)
                {
                    // Request code 2 appends a new line. Request code 3 replaces the line at
                    // _Index. A draft is saved before it is written back, so the stored copy
                    // carries the Id the first save gives it and later saves update that row.
                    if (requestCode == 2 || requestCode == 3)
                    {
                        int PRDID = data.GetStringExtra("PishFactorDets_PRDID").Parameter2int();
                        int _dptid = data.GetStringExtra("PishFactorDets_DPTID").Parameter2int();
                        short DptID = (short)_dptid;
                        


                        // A negative depot ID is made positive: -4 becomes 4.
                        if (DptID <= 0)
                        {
                            DptID = (short)(DptID * (-1));
                        }

                        string description = (data.GetStringExtra("PishFactorDets_Description")).Parameter2String("");

                        decimal Price = (data.GetStringExtra("PishFactorDets_UnitPrice")).Parameter2Decimal();

                        float qt = data.GetStringExtra("PishFactorDets_QT").Parameter2float();

                        decimal discount = data.GetStringExtra("PishFactorDets_Discount").Parameter2Decimal();
                        double V2QT = data.GetStringExtra("PishFactor_QT2").Parameter2float();
                        short VID = (short)data.GetStringExtra("PishFactor_VID").Parameter2int();

                        ClsPishfactorDetails items = new ClsPishfactorDetails(0, PRDID, qt, Price, DptID, description, discount, VID, V2QT, 0, "");

                        if (requestCode == 2)
                        {
                            ClsPishFactor cls = Factor;
                            cls.Items.Add(items);
                            if (cls.IsTemp == true) { await cls.AutoSaveOnThread(); }
                            Factor = cls;
                        }
                        else
                        {
                            ClsPishFactor cls = Factor;
                            // Replacing requires _Index to be set by OnListItemClick and to be
                            // inside Items; otherwise the exception is only logged.
                            cls.Items[_Index] = items;
                            if (cls.IsTemp == true) { await cls.AutoSaveOnThread(); }
                            Factor = cls;
                        }
                        List_PishFactor_Details();
                    }
                }
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        /// <summary>
        /// Each get deserializes a fresh copy, and a failure logs and returns a new ClsPishFactor;
        /// a change counts only once it is set back.
        /// </summary>
        public ClsPishFactor Factor
        {
            get
            {
                try
                {
                    return ClsPishFactor.FromXml(this.Parent.Intent.GetStringExtra("PishFactorCLS"));
                }
                catch (Exception ex) { Loger.StartLog(ex); return new ClsPishFactor(); }
            }
            set
            {
                try
                {
                    this.Parent.Intent.PutExtra("PishFactorCLS", value.ToXml());
                }
                catch (Exception ex) { Loger.StartLog(ex); }
            }
        }
        private void List_PishFactor_Details()
        {
            try
            {
                ListView PrdListView = (ListView)FindViewById(Resource.Id.factor_items_aghlam_listview);
                // A new adapter is built on each call from a fresh copy's Items, so row positions
                // match Items indexes.
                PrdListView.Adapter = new Factor_add_Adapter(this, Factor.Items, PrdListView);

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات اقلام پیش فاکتور : " + ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Values are sent as strings, and OnActivityResult parses the edited ones back the same
        /// way.
        /// </summary>
        protected void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {

                ClsPishfactorDetails p = Factor.Items[e.Position];

                Intent factor_item_Page = new Intent(this, typeof(Factor_Item_Activity));
                factor_item_Page.PutExtra("PishFactorDets_Description", p.Description);
                factor_item_Page.PutExtra("PishFactorDets_DPTID", p.DepotId.ToString());
                factor_item_Page.PutExtra("PishFactorDets_PRDID", p.ProductId.ToString());
                factor_item_Page.PutExtra("PishFactorDets_UnitPrice", p.Price.ToString());
                factor_item_Page.PutExtra("PishFactorDets_QT", p.Quantity.ToString());
                factor_item_Page.PutExtra("PishFactorDets_Discount", p.Discount.ToString());
                factor_item_Page.PutExtra("PishFactor_VID", p.Vid.ToString());
                factor_item_Page.PutExtra("PishFactor_QT2", p.V2Qt.ToString());

                _Index = e.Position;
                this.StartActivityForResult(factor_item_Page, 3);
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        private void btn_add_prd2factor_Click(object sender, EventArgs ea)
        {

            try
            {
                Intent factor_item_Page = new Intent(this, typeof(Factor_Item_Activity));
                // No extras are sent, so the item screen opens empty; its result comes back with
                // request code 2.
                this.StartActivityForResult(factor_item_Page, 2);
            }
            catch (Exception ex) { Loger.StartLog(ex); }


        }
    }
}
