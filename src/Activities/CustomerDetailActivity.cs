/*
 * Shows one customer's stored fields as "label: value" rows and routes taps on them to edit
 * dialogs. OnCreate reads the id and loads the customer. It rejects an id that is not positive or
 * that does not match the loaded record. Initialize then binds each row view to its column in the
 * fields dictionary, and Populate writes the rows from the current customer object. The dialogs
 * report back through Reload, which reads the customer again, or AfterUpdate, which changes the
 * location in memory; both repopulate on the UI thread.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.DAL;
using IXRIVAN.Fragments;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Activities
{
    /// <summary>
    /// Shows one customer's fields, opened from the customer lists with the id as a long under
    /// "customerId". Tapping a field opens TextEditDialogFragment, or MapEditDialogFragment for the
    /// location; both save the change and queue or send it to the server, then call back here.
    /// </summary>
    [Activity(Label = "مشخصات مشتری", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
    public class CustomerDetailActivity : AppCompatActivity, IEditCustomer
    {
        /// <summary>
        /// Kept as int for Reload, which builds the customer again from it after a text edit.
        /// </summary>
        private int customerId;
        /// <summary>
        /// The record every row is drawn from. Reload replaces it, AfterUpdate changes it in place,
        /// and it is handed as is to the edit dialogs.
        /// </summary>
        private ClsCustomerDetail customer;
        private PersianTextView name;
        private PersianTextView balance;
        /// <summary>
        /// Maps each editable column to its row view. Initialize fills it, Populate writes every
        /// entry, and each entry's click opens Edit for its key. Name and balance are not in it, so
        /// they have no edit action.
        /// </summary>
        private readonly Dictionary<CustomerEditColumn, PersianTextView> fields = new Dictionary<CustomerEditColumn, PersianTextView>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CustomerDetail);
            try
            {
                // The id comes as a long and is narrowed to int; a missing extra gives 0, which
                // the check below rejects.
                customerId = (int)Intent.GetLongExtra("customerId", 0);
                customer = new ClsCustomerDetail(customerId);
                // A record whose Id differs from customerId counts as not found. The toast shows
                // and the activity closes before any view is bound.
                if (customerId <= 0 || customer.Id != customerId)
                {
                    Toast.MakeText(this, "مشتری پیدا نشد", ToastLength.Long).Show();
                    Finish();
                    return;
                }
                // Initialize must run first, since Populate writes into the views it stores.
                Initialize();
                Populate();
            }
            catch (Exception ex)
            {
                // A failure here is only logged and reported; the activity stays open with
                // whatever rows were bound by then.
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

        private void Initialize()
        {
            name = FindViewById<PersianTextView>(Resource.Id.customerDetail_name);
            balance = FindViewById<PersianTextView>(Resource.Id.customerDetail_balance);
            fields[CustomerEditColumn.Mobile1] = FindViewById<PersianTextView>(Resource.Id.customerDetail_mobile1);
            fields[CustomerEditColumn.Mobile2] = FindViewById<PersianTextView>(Resource.Id.customerDetail_mobile2);
            fields[CustomerEditColumn.Telephone1] = FindViewById<PersianTextView>(Resource.Id.customerDetail_tel1);
            fields[CustomerEditColumn.Telephone2] = FindViewById<PersianTextView>(Resource.Id.customerDetail_tel2);
            fields[CustomerEditColumn.Fax] = FindViewById<PersianTextView>(Resource.Id.customerDetail_fax);
            fields[CustomerEditColumn.Address1] = FindViewById<PersianTextView>(Resource.Id.customerDetail_address1);
            fields[CustomerEditColumn.Address2] = FindViewById<PersianTextView>(Resource.Id.customerDetail_address2);
            fields[CustomerEditColumn.PostalCode] = FindViewById<PersianTextView>(Resource.Id.customerDetail_zip);
            fields[CustomerEditColumn.Email] = FindViewById<PersianTextView>(Resource.Id.customerDetail_email);
            fields[CustomerEditColumn.Description] = FindViewById<PersianTextView>(Resource.Id.customerDetail_description);
            fields[CustomerEditColumn.Account1] = FindViewById<PersianTextView>(Resource.Id.customerDetail_account1);
            fields[CustomerEditColumn.Account2] = FindViewById<PersianTextView>(Resource.Id.customerDetail_account2);
            fields[CustomerEditColumn.Card1] = FindViewById<PersianTextView>(Resource.Id.customerDetail_card1);
            fields[CustomerEditColumn.Card2] = FindViewById<PersianTextView>(Resource.Id.customerDetail_card2);
            fields[CustomerEditColumn.Location] = FindViewById<PersianTextView>(Resource.Id.customerDetail_location);

            foreach (var field in fields)
            {
                // The column is taken into a local so each row's handler is bound to that row's
                // key.
                var col = field.Key;
                field.Value.Click += (sender, e) => Edit(col);
            }
        }

        private void Populate()
        {
            name.Text = customer.FullName;
            balance.Text = customer.AccountHorofiLong;
            foreach (var field in fields)
            {
                // Each row reads as label, colon, value; for example, a customer with no location
                // shows the location label followed by the placeholder that Value returns for it.
                field.Value.Text = Label(field.Key) + ": " + Value(field.Key);
            }
        }

        /// <summary>
        /// Opens the dialog that edits one column; it gets the customer as it is shown now.
        /// </summary>
        private void Edit(CustomerEditColumn col)
        {
            try
            {
                // Location goes to the map dialog and returns, so the text dialog is not opened as
                // well.
                if (col == CustomerEditColumn.Location)
                {
                    MapEditDialogFragment.NewInstatnce(customer).Show(SupportFragmentManager, "mapEdit");
                    return;
                }
                // Only the two addresses and the description get a multiline editor.
                var multiline = col == CustomerEditColumn.Address1 || col == CustomerEditColumn.Address2 ||
                                col == CustomerEditColumn.Description;
                var numerical = col == CustomerEditColumn.Mobile1 || col == CustomerEditColumn.Mobile2 ||
                                col == CustomerEditColumn.Telephone1 || col == CustomerEditColumn.Telephone2 ||
                                col == CustomerEditColumn.Fax || col == CustomerEditColumn.PostalCode ||
                                col == CustomerEditColumn.Account1 || col == CustomerEditColumn.Account2 ||
                                col == CustomerEditColumn.Card1 || col == CustomerEditColumn.Card2;
                // Phones, fax, postal code, accounts and cards get the numerical input; email and
                // description get the enum's default member.
                var type = numerical ? Enum.TextEditType.Numerical : default(Enum.TextEditType);
                TextEditDialogFragment.NewInstance(multiline, col, customer, type).Show(SupportFragmentManager, "textEdit");
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Called by TextEditDialogFragment once the change is saved; reads the customer back.
        /// </summary>
        public void Reload()
        {
            // Runs on the UI thread, so the callback may come from any thread. The customer is
            // read again by id, so the rows show what was stored rather than the object handed to
            // the dialog.
            RunOnUiThread(() =>
            {
                customer = new ClsCustomerDetail(customerId);
                Populate();
            });
        }

        /// <summary>
        /// Called by MapEditDialogFragment once the new location is saved and sent.
        /// </summary>
        internal void AfterUpdate(CustomerEditColumn col, LatLng loc)
        {
            RunOnUiThread(() =>
            {
                // Only a location change is copied into the object, as latitude and longitude
                // joined by a semicolon; for example, 35.7 and 51.4 give "35.7;51.4". Other
                // columns just repaint the existing values without reading the record again.
                if (col == CustomerEditColumn.Location)
                    customer.Location = loc.Latitude.ToString() + ";" + loc.Longitude.ToString();
                Populate();
            });
        }

        /// <summary>
        /// Maps a column to the property that holds it. Email, accounts and cards come from the
        /// RSTR properties named below, and a column not listed yields an empty string.
        /// </summary>
        private string Value(CustomerEditColumn col)
        {
            switch (col)
            {
                case CustomerEditColumn.Mobile1: return customer.Mob1;
                case CustomerEditColumn.Mobile2: return customer.Mob2;
                case CustomerEditColumn.Telephone1: return customer.Tel1;
                case CustomerEditColumn.Telephone2: return customer.Tel2;
                case CustomerEditColumn.Fax: return customer.Fax;
                case CustomerEditColumn.Address1: return customer.Address1;
                case CustomerEditColumn.Address2: return customer.Address2;
                case CustomerEditColumn.PostalCode: return customer.Zip;
                case CustomerEditColumn.Email: return customer.RSTR9;
                case CustomerEditColumn.Description: return customer.Description;
                case CustomerEditColumn.Account1: return customer.RSTR2;
                case CustomerEditColumn.Account2: return customer.RSTR3;
                case CustomerEditColumn.Card1: return customer.RSTR4;
                case CustomerEditColumn.Card2: return customer.RSTR5;
                // An empty or null location shows a fixed placeholder instead of a blank.
                case CustomerEditColumn.Location: return string.IsNullOrEmpty(customer.Location) ? "ثبت نشده" : customer.Location;
                default: return "";
            }
        }

        /// <summary>
        /// Static, since it depends on the column alone. Most titles come from ClsCustomerDetail,
        /// the rest are literals, and an unlisted column gets an empty label.
        /// </summary>
        private static string Label(CustomerEditColumn col)
        {
            switch (col)
            {
                case CustomerEditColumn.Mobile1: return ClsCustomerDetail.Mob1Title;
                case CustomerEditColumn.Mobile2: return ClsCustomerDetail.Mob2Title;
                case CustomerEditColumn.Telephone1: return ClsCustomerDetail.HomeTelTitle;
                case CustomerEditColumn.Telephone2: return ClsCustomerDetail.WorkTelTitle;
                case CustomerEditColumn.Fax: return ClsCustomerDetail.FaxTitle;
                case CustomerEditColumn.Address1: return ClsCustomerDetail.HomeAddressTitle;
                case CustomerEditColumn.Address2: return ClsCustomerDetail.WorkAddressTitle;
                case CustomerEditColumn.PostalCode: return ClsCustomerDetail.ZipTitle;
                case CustomerEditColumn.Email: return "ایمیل";
                case CustomerEditColumn.Description: return ClsCustomerDetail.DescriptionTitle;
                case CustomerEditColumn.Account1: return "شماره حساب 1";
                case CustomerEditColumn.Account2: return "شماره حساب 2";
                case CustomerEditColumn.Card1: return "کارت بانکی 1";
                case CustomerEditColumn.Card2: return "کارت بانکی 2";
                case CustomerEditColumn.Location: return "موقعیت جغرافیایی";
                default: return "";
            }
        }
    }
}
