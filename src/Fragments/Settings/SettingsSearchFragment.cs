/*
 * Shows a settings screen of check boxes that choose which product and customer fields a search
 * will look through, each box kept in step with one boolean in a private shared-preferences file.
 * OnCreateView inflates the layout, Initialize binds every box to a field, and Populate loads each
 * box's state, sets the labels of nine customer boxes and only then attaches one shared change
 * handler. Item_CheckedChange finds which box fired by comparing the sender to those fields and
 * commits that box's key straight away, so there is no save step.
 */
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using IXRIVAN.Info;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Fragments.Settings
{
    /// <summary>
    /// Settings screen with one check box per product or customer field a search may look through.
    /// Each box mirrors a boolean in the "ixrivan.ixrivan" preferences file.
    /// </summary>
    class SettingsSearchFragment : Android.Support.V4.App.Fragment
    {
        #region PERSONAL

        //Search Settings : Products Codes
        PersianCheckBox productCode;
        /// <summary>
        /// Each box field is set in Initialize, loaded in Populate and matched by reference in
        /// Item_CheckedChange, so adding a box means adding a line to all three and keeping the
        /// preference key the same in both Populate and the handler.
        /// </summary>
        PersianCheckBox productName;
        PersianCheckBox productDescription;
        PersianCheckBox productT1;
        PersianCheckBox productT2;
        PersianCheckBox productT3;
        PersianCheckBox productT4;
        PersianCheckBox productT5;
        PersianCheckBox productT6;
        PersianCheckBox productT7;
        PersianCheckBox productT8;

        //Search Settings : Customers Codes
        PersianCheckBox customerCode;
        /// <summary>
        /// The customer boxes from customerTel1 to customerDescription get their captions at run
        /// time from IXRIVAN.Info.Settings, while customerCode, customerName and customerSureName
        /// keep the text set in the layout.
        /// </summary>
        PersianCheckBox customerName;
        PersianCheckBox customerSureName;
        PersianCheckBox customerTel1;
        PersianCheckBox customerTel2;
        PersianCheckBox customerMob1;
        PersianCheckBox customerMob2;
        PersianCheckBox customerAdd1;
        PersianCheckBox customerAdd2;
        PersianCheckBox customerFax;
        PersianCheckBox customerZip;
        PersianCheckBox customerDescription;


        #endregion PERSONAL

        #region FORM METHODS

        /// <summary>
        /// Nothing is built here because the boxes belong to the view, and the view can be inflated
        /// again while this fragment instance lives on.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false for attachToRoot returns the inflated tree unattached, so the fragment
            // manager can place it in container itself.
            var view = inflater.Inflate(Resource.Layout.fragment_settings2_search, container, false);
            // Initialize has to run first, since Populate dereferences every box field and would
            // throw on a null one.
            Initialize(view);
            Populate();
            return view;
        }

        /// <summary>
        /// No arguments bundle is set, because the fragment reads everything it shows from the
        /// preferences file when its view is created.
        /// </summary>
        public static SettingsSearchFragment NewInstance()
        {
            var frag = new SettingsSearchFragment();
            return frag;
        }

        void Initialize(View view)
        {
            productCode = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsCode);
            productName = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsName);
            productDescription = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsDescription);
            productT1 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsT1);
            productT2 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsT2);
            productT3 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsT3);
            productT4 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsT4);
            productT5 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsT5);
            productT6 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsT6);
            productT7 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsT7);
            productT8 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachProductsT8);

            customerCode = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersCode);
            customerName = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersName);
            customerSureName = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersSurName);
            customerTel1 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersTel1);
            customerTel2 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersTel2);
            customerMob1 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersMob1);
            customerMob2 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersMob2);
            customerAdd1 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersAdd1);
            customerAdd2 = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersAdd2);
            customerFax = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersFax);
            customerZip = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersZip);
            customerDescription = view.FindViewById<PersianCheckBox>(Resource.Id.SettingsSerachCustomersDescription);
        }

        /// <summary>
        /// Reads the stored flags into the boxes, sets the customer captions and wires the handler,
        /// in that order.
        /// </summary>
        void Populate()
        {
            //Search Settings : Products Codes
            var d = this.Activity.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private);
            // GetBoolean returns the given default when the key has never been written, so on a
            // fresh install only the product code and name boxes show as checked. The key is not
            // written until the user toggles that box.
            productCode.Checked = d.GetBoolean("searchProductsForCode", true);
            productName.Checked = d.GetBoolean("searchProductsForName", true);
            productDescription.Checked = d.GetBoolean("searchProductsForDescription", false);
            productT1.Checked = d.GetBoolean("searchProductsForT1", false);
            productT2.Checked = d.GetBoolean("searchProductsForT2", false);
            productT3.Checked = d.GetBoolean("searchProductsForT3", false);
            productT4.Checked = d.GetBoolean("searchProductsForT4", false);
            productT5.Checked = d.GetBoolean("searchProductsForT5", false);
            productT6.Checked = d.GetBoolean("searchProductsForT6", false);
            productT7.Checked = d.GetBoolean("searchProductsForT7", false);
            productT8.Checked = d.GetBoolean("searchProductsForT8", false);

            //Search Settings : Customers Codes
            customerCode.Checked = d.GetBoolean("searchCustomersForCode", true);
            // For customers the defaults leave code, name and surname checked and the other nine
            // unchecked.
            customerName.Checked = d.GetBoolean("searchCustomersForName", true);
            customerSureName.Checked = d.GetBoolean("searchCustomersForSureName", true);
            customerTel1.Checked = d.GetBoolean("searchCustomersForTel1", false);
            customerTel2.Checked = d.GetBoolean("searchCustomersForTel2", false);
            customerMob1.Checked = d.GetBoolean("searchCustomersForMob1", false);
            customerMob2.Checked = d.GetBoolean("searchCustomersForMob2", false);
            customerAdd1.Checked = d.GetBoolean("searchCustomersForAdd1", false);
            customerAdd2.Checked = d.GetBoolean("searchCustomersForAdd2", false);
            customerFax.Checked = d.GetBoolean("searchCustomersForFax", false);
            customerZip.Checked = d.GetBoolean("searchCustomersForZip", false);
            customerDescription.Checked = d.GetBoolean("searchCustomersForDescription", false);

            // These captions are read once, when the view is created, so a later change to these
            // Settings values only shows after the view is inflated again.
            customerTel1.Text = IXRIVAN.Info.Settings.Customers_Field1Name_Tell1;
            customerTel2.Text = IXRIVAN.Info.Settings.Customers_Field2Name_Tel2;
            customerMob1.Text = IXRIVAN.Info.Settings.Customers_Field3Name_Mob1;
            customerMob2.Text = IXRIVAN.Info.Settings.Customers_Field4Name_Mob2;
            customerAdd1.Text = IXRIVAN.Info.Settings.Customers_Field5Name_Address1;
            customerAdd2.Text = IXRIVAN.Info.Settings.Customers_Field6Name_Address2;
            customerFax.Text = IXRIVAN.Info.Settings.Customers_Field7Name_Fax;
            customerZip.Text = IXRIVAN.Info.Settings.Customers_Field8Name_Zip;
            customerDescription.Text = IXRIVAN.Info.Settings.Customers_Field9Name_Desc;

            //Add Handler
            productCode.CheckedChange += Item_CheckedChange;
            // The handlers are added only after every Checked value has been set, so loading the
            // stored values does not raise CheckedChange and write each key back to the file.
            productName.CheckedChange += Item_CheckedChange;
            productDescription.CheckedChange += Item_CheckedChange;
            productT1.CheckedChange += Item_CheckedChange;
            productT2.CheckedChange += Item_CheckedChange;
            productT3.CheckedChange += Item_CheckedChange;
            productT4.CheckedChange += Item_CheckedChange;
            productT5.CheckedChange += Item_CheckedChange;
            productT6.CheckedChange += Item_CheckedChange;
            productT7.CheckedChange += Item_CheckedChange;
            productT8.CheckedChange += Item_CheckedChange;
            customerCode.CheckedChange += Item_CheckedChange;
            customerName.CheckedChange += Item_CheckedChange;
            customerSureName.CheckedChange += Item_CheckedChange;
            customerTel1.CheckedChange += Item_CheckedChange;
            customerTel2.CheckedChange += Item_CheckedChange;
            customerMob1.CheckedChange += Item_CheckedChange;
            customerMob2.CheckedChange += Item_CheckedChange;
            customerAdd1.CheckedChange += Item_CheckedChange;
            customerAdd2.CheckedChange += Item_CheckedChange;
            customerFax.CheckedChange += Item_CheckedChange;
            customerZip.CheckedChange += Item_CheckedChange;
            customerDescription.CheckedChange += Item_CheckedChange;
        }

        /// <summary>
        /// Persists one toggle, using the sender's identity to pick which of the 23 keys receives
        /// e.IsChecked.
        /// </summary>
        void Item_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // A sender that is not a PersianCheckBox becomes null here, and once every box field
            // has been bound it matches no branch, so nothing is written.
            var send = sender as PersianCheckBox;
            // A new editor is opened on every event, even when no branch ends up using it.
            var d = this.Activity.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).Edit();

            // Commit writes to storage before it returns, so the value is already saved when the
            // handler finishes. For example, unticking the product description box stores
            // searchProductsForDescription as false, and that branch ends the chain.
            if (send == productCode) d.PutBoolean("searchProductsForCode", e.IsChecked).Commit();
            else if (send == productName) d.PutBoolean("searchProductsForName", e.IsChecked).Commit();
            else if (send == productDescription) d.PutBoolean("searchProductsForDescription", e.IsChecked).Commit();
            else if (send == productT1) d.PutBoolean("searchProductsForT1", e.IsChecked).Commit();
            else if (send == productT2) d.PutBoolean("searchProductsForT2", e.IsChecked).Commit();
            else if (send == productT3) d.PutBoolean("searchProductsForT3", e.IsChecked).Commit();
            else if (send == productT4) d.PutBoolean("searchProductsForT4", e.IsChecked).Commit();
            else if (send == productT5) d.PutBoolean("searchProductsForT5", e.IsChecked).Commit();
            else if (send == productT6) d.PutBoolean("searchProductsForT6", e.IsChecked).Commit();
            else if (send == productT7) d.PutBoolean("searchProductsForT7", e.IsChecked).Commit();
            else if (send == productT8) d.PutBoolean("searchProductsForT8", e.IsChecked).Commit();

            else if (send == customerCode) d.PutBoolean("searchCustomersForCode", e.IsChecked).Commit();
            else if (send == customerName) d.PutBoolean("searchCustomersForName", e.IsChecked).Commit();
            else if (send == customerSureName) d.PutBoolean("searchCustomersForSureName", e.IsChecked).Commit();
            else if (send == customerTel1) d.PutBoolean("searchCustomersForTel1", e.IsChecked).Commit();
            else if (send == customerTel2) d.PutBoolean("searchCustomersForTel2", e.IsChecked).Commit();
            else if (send == customerMob1) d.PutBoolean("searchCustomersForMob1", e.IsChecked).Commit();
            else if (send == customerMob2) d.PutBoolean("searchCustomersForMob2", e.IsChecked).Commit();
            else if (send == customerAdd1) d.PutBoolean("searchCustomersForAdd1", e.IsChecked).Commit();
            else if (send == customerAdd2) d.PutBoolean("searchCustomersForAdd2", e.IsChecked).Commit();
            else if (send == customerFax) d.PutBoolean("searchCustomersForFax", e.IsChecked).Commit();
            else if (send == customerZip) d.PutBoolean("searchCustomersForZip", e.IsChecked).Commit();
            else if (send == customerDescription) d.PutBoolean("searchCustomersForDescription", e.IsChecked).Commit();
        }

        #endregion FORM METHODS
    }
}
