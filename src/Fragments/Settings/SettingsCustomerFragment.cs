/*
 * Lets the user choose which customer fields a search covers and which order the customer list is
 * sorted in, keeping each choice in the app's private shared preferences file named
 * ixrivan.ixrivan. OnCreateView inflates the layout, Initialize binds the twelve check boxes and
 * six sort radios to fields, and Populate loads the saved values into them, labels nine boxes and
 * only then subscribes the change handlers, so loading never writes back. Each check box change is
 * committed at once under its own boolean key. The sort radios are kept exclusive by hand: a
 * change detaches their handlers, clears all six, checks the sender, stores its CustomerSort value
 * and reattaches the handlers.
 */
using Android.OS;
using Android.Views;
using IXRIVAN.Info;
using System;
using static Android.Widget.CompoundButton;

namespace IXRIVAN.Fragments.Settings
{
    /// <summary>
    /// Each OnCreateView rebinds every field to the new view and reloads it from preferences, so
    /// the fields hold no state of their own between view creations.
    /// </summary>
    class SettingsCustomerFragment : Android.Support.V4.App.Fragment
    {
        //برای دسترسی به آبجکت های محتوا نوع سفارشی المان ها به صورت سراسری قرار داده میشوند
        //Custom types of needed content objects are declared gobal to be accessible from all methods
        private ViewAux.PersianCheckBox customerCode;
        private ViewAux.PersianCheckBox customerName;
        private ViewAux.PersianCheckBox customerSureName;
        private ViewAux.PersianCheckBox customerTel1;
        private ViewAux.PersianCheckBox customerTel2;
        private ViewAux.PersianCheckBox customerMob1;
        private ViewAux.PersianCheckBox customerMob2;
        private ViewAux.PersianCheckBox customerAdd1;
        private ViewAux.PersianCheckBox customerAdd2;
        private ViewAux.PersianCheckBox customerFax;
        private ViewAux.PersianCheckBox customerZip;
        private ViewAux.PersianCheckBox customerDescription;

        /// <summary>
        /// Each radio stands for one CustomerSort value, and all six share the single integer
        /// preference customerSort; after SortRadio_CheckedChange runs, at most one of them is
        /// checked.
        /// </summary>
        private ViewAux.PersianRadioButton nameAsc;
        private ViewAux.PersianRadioButton nameDesc;
        private ViewAux.PersianRadioButton codeAsc;
        private ViewAux.PersianRadioButton codeDesc;
        private ViewAux.PersianRadioButton balanceAsc;
        private ViewAux.PersianRadioButton balanceDesc;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Builds the fragment with no arguments bundle; everything it shows comes from shared
        /// preferences when its view is created.
        /// </summary>
        public static SettingsCustomerFragment NewInstance()
        {
            return new SettingsCustomerFragment();
        }

        /// <summary>
        /// The layout is inflated with attachToRoot false because the fragment manager adds the
        /// returned view to the container itself.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // زمانی که فرگمنت بسازن و نمایش بدن این قسمت فراخوانی می شود
            //when fragment view is building to be shown. This method is called.

            View view = inflater.Inflate(Resource.Layout.SettingsCustomer, container, false);

            //مقداردهی اولیه
            //initialize
            Initialize(view);

            //ایجاد رویداد ها و درج محتوا
            //Populate events and content
            Populate();

            //view اعلام نمایش فرگمنت با ارسال
            //report it be shown by view
            return view;
        }

        /// <summary>
        /// Must run before Populate, which reads and writes every one of these fields. FindViewById
        /// returns null for an id missing from the SettingsCustomer layout, and Populate would then
        /// throw on that field.
        /// </summary>
        private void Initialize(View view)
        {
            customerCode = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerCode);
            customerName = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerName);
            customerSureName = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerSureName);
            customerTel1 = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerTel1);
            customerTel2 = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerTel2);
            customerMob1 = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerMob1);
            customerMob2 = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerMob2);
            customerAdd1 = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerAdd1);
            customerAdd2 = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerAdd2);
            customerFax = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerFax);
            customerZip = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerZip);
            customerDescription = view.FindViewById<ViewAux.PersianCheckBox>(Resource.Id.customerDescription);

            nameAsc = view.FindViewById<ViewAux.PersianRadioButton>(Resource.Id.nameAsc);
            nameDesc = view.FindViewById<ViewAux.PersianRadioButton>(Resource.Id.nameDesc);
            codeAsc = view.FindViewById<ViewAux.PersianRadioButton>(Resource.Id.codeAsc);
            codeDesc = view.FindViewById<ViewAux.PersianRadioButton>(Resource.Id.codeDesc);
            balanceAsc = view.FindViewById<ViewAux.PersianRadioButton>(Resource.Id.balanceAsc);
            balanceDesc = view.FindViewById<ViewAux.PersianRadioButton>(Resource.Id.balanceDesc);
        }

        /// <summary>
        /// Relies on Activity being set, which holds while the fragment is attached and its view is
        /// being created.
        /// </summary>
        private void Populate()
        {
            // Get app shared preferences
            var prefs = Activity.GetSharedPreferences("ixrivan.ixrivan", Android.Content.FileCreationMode.Private);
            // Defaults when nothing is stored: code, name and surname are searched, and the other
            // nine fields are not.
            customerCode.Checked = prefs.GetBoolean("searchCustomersForCode", true);
            customerName.Checked = prefs.GetBoolean("searchCustomersForName", true);
            customerSureName.Checked = prefs.GetBoolean("searchCustomersForSureName", true);
            customerTel1.Checked = prefs.GetBoolean("searchCustomersForTel1", false);
            customerTel2.Checked = prefs.GetBoolean("searchCustomersForTel2", false);
            customerMob1.Checked = prefs.GetBoolean("searchCustomersForMob1", false);
            customerMob2.Checked = prefs.GetBoolean("searchCustomersForMob2", false);
            customerAdd1.Checked = prefs.GetBoolean("searchCustomersForAdd1", false);
            customerAdd2.Checked = prefs.GetBoolean("searchCustomersForAdd2", false);
            customerFax.Checked = prefs.GetBoolean("searchCustomersForFax", false);
            customerZip.Checked = prefs.GetBoolean("searchCustomersForZip", false);
            customerDescription.Checked = prefs.GetBoolean("searchCustomersForDescription", false);
            // Runs before RegisterSortRadios at the end of this method, so checking the stored
            // radio here does not reach SortRadio_CheckedChange and does not write the same value
            // back.
            InitializeSortRadios(prefs);

            // Labels for the nine optional fields come from the static Settings members; code,
            // name and surname keep the text given in the layout.
            customerTel1.Text = IXRIVAN.Info.Settings.Customers_Field1Name_Tell1;
            customerTel2.Text = IXRIVAN.Info.Settings.Customers_Field2Name_Tel2;
            customerMob1.Text = IXRIVAN.Info.Settings.Customers_Field3Name_Mob1;
            customerMob2.Text = IXRIVAN.Info.Settings.Customers_Field4Name_Mob2;
            customerAdd1.Text = IXRIVAN.Info.Settings.Customers_Field5Name_Address1;
            customerAdd2.Text = IXRIVAN.Info.Settings.Customers_Field6Name_Address2;
            customerFax.Text = IXRIVAN.Info.Settings.Customers_Field7Name_Fax;
            customerZip.Text = IXRIVAN.Info.Settings.Customers_Field8Name_Zip;
            customerDescription.Text = IXRIVAN.Info.Settings.Customers_Field9Name_Desc;
            // Subscribed only after every Checked value above is set; subscribing earlier would
            // make the initial load commit each preference again.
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
            RegisterSortRadios();
        }

        /// <summary>
        /// Each call adds one more subscription per radio, so it must alternate with
        /// UnregisterSortRadios; two calls in a row would run the handler twice for a single
        /// change.
        /// </summary>
        private void RegisterSortRadios()
        {
            nameAsc.CheckedChange += SortRadio_CheckedChange;
            nameDesc.CheckedChange += SortRadio_CheckedChange;
            codeAsc.CheckedChange += SortRadio_CheckedChange;
            codeDesc.CheckedChange += SortRadio_CheckedChange;
            balanceAsc.CheckedChange += SortRadio_CheckedChange;
            balanceDesc.CheckedChange += SortRadio_CheckedChange;
        }

        /// <summary>
        /// Detaching lets the handler change the radios' Checked state without re-entering itself
        /// for every radio it touches.
        /// </summary>
        private void UnregisterSortRadios()
        {
            nameAsc.CheckedChange -= SortRadio_CheckedChange;
            nameDesc.CheckedChange -= SortRadio_CheckedChange;
            codeAsc.CheckedChange -= SortRadio_CheckedChange;
            codeDesc.CheckedChange -= SortRadio_CheckedChange;
            balanceAsc.CheckedChange -= SortRadio_CheckedChange;
            balanceDesc.CheckedChange -= SortRadio_CheckedChange;
        }

        /// <summary>
        /// Receives the same preferences object that Populate reads the check boxes from, so one
        /// read serves both.
        /// </summary>
        private void InitializeSortRadios(Android.Content.ISharedPreferences prefs)
        {
            // An unknown stored number matches no case below, which leaves every radio unchecked;
            // with nothing stored, NameAsc is the default, the order the customer list uses then.
            CustomerSort sort = (CustomerSort)prefs.GetInt("customerSort", (int)IXRIVAN.CustomerSort.NameAsc);
            switch (sort)
            {
                case IXRIVAN.CustomerSort.NameAsc:
                    nameAsc.Checked = true;
                    break;
                case IXRIVAN.CustomerSort.NameDesc:
                    nameDesc.Checked = true;
                    break;
                case IXRIVAN.CustomerSort.CodeAsc:
                    codeAsc.Checked = true;
                    break;
                case IXRIVAN.CustomerSort.CodeDesc:
                    codeDesc.Checked = true;
                    break;
                case IXRIVAN.CustomerSort.BalanceAsc:
                    balanceAsc.Checked = true;
                    break;
                case IXRIVAN.CustomerSort.BalanceDesc:
                    balanceDesc.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Ignores e.IsChecked: whether the sender was being checked or unchecked, it ends up the
        /// only checked radio and its sort is saved. Example: with nameAsc stored, tapping
        /// balanceDesc clears all six, checks balanceDesc and commits BalanceDesc under
        /// customerSort.
        /// </summary>
        private void SortRadio_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // If sender is not a PersianRadioButton, send is null, no branch in
            // CheckSpecificSortRadio matches, every radio stays cleared and no sort value is
            // stored.
            ViewAux.PersianRadioButton send = sender as ViewAux.PersianRadioButton;

            // به خاطر جلوگیری از چرخه بازگشتی قبل از تغییر مارک ای وی اس مورد نظر را خاموش می کند
            // for preventing double events firing. Unregisters CheckedChange event.
            UnregisterSortRadios();

            // uncheck all sort radios
            UncheckAllSortRadios();
            // روشن کردن مارک مد نظر
            // and then check out desired radio
            CheckSpecificSortRadio(send);

            // re-subscribing to CheckedChange event of each sort radio
            RegisterSortRadios();
        }

        /// <summary>
        /// Called only while the handlers are detached; clearing all six first is what makes the
        /// single check that follows exclusive.
        /// </summary>
        private void UncheckAllSortRadios()
        {
            codeAsc.Checked = false;
            codeDesc.Checked = false;
            nameAsc.Checked = false;
            nameDesc.Checked = false;
            balanceAsc.Checked = false;
            balanceDesc.Checked = false;
        }

        //turning a radio on and saving the selected sort
        private void CheckSpecificSortRadio(ViewAux.PersianRadioButton sender)
        {
            // gaining access to shared preferences for editing its data sources and saving the changes
            var prefs = Activity.GetSharedPreferences("ixrivan.ixrivan", Android.Content.FileCreationMode.Private).Edit();

            //code selection
            if (sender == codeAsc)
            {
                // The enum's numeric value is stored and InitializeSortRadios casts it back, so
                // renumbering CustomerSort would change what already stored numbers mean.
                codeAsc.Checked = true;
                prefs.PutInt("customerSort", (int)CustomerSort.CodeAsc);
            }
            else if (sender == codeDesc)
            {
                codeDesc.Checked = true;
                prefs.PutInt("customerSort", (int)CustomerSort.CodeDesc);
            }

            //name selection
            else if (sender == nameAsc)
            {
                nameAsc.Checked = true;
                prefs.PutInt("customerSort", (int)CustomerSort.NameAsc);
            }
            else if (sender == nameDesc)
            {
                nameDesc.Checked = true;
                prefs.PutInt("customerSort", (int)CustomerSort.NameDesc);
            }

            //balance selection
            else if (sender == balanceAsc)
            {
                balanceAsc.Checked = true;
                prefs.PutInt("customerSort", (int)CustomerSort.BalanceAsc);
            }
            else if (sender == balanceDesc)
            {
                balanceDesc.Checked = true;
                prefs.PutInt("customerSort", (int)CustomerSort.BalanceDesc);
            }

            //save changes
            prefs.Commit();
        }

        // Save states of check boxes when clicked
        private void Item_CheckedChange(System.Object sender, CheckedChangeEventArgs e)
        {
            // gaining access to shared preferences for editing its data sources and saving the changes
            var prefs = Activity.GetSharedPreferences("ixrivan.ixrivan", Android.Content.FileCreationMode.Private).Edit();

            // A sender that is not one of the twelve check boxes matches no branch below, so
            // nothing is put or committed.
            ViewAux.PersianCheckBox send = sender as ViewAux.PersianCheckBox;

            // Each branch commits synchronously right away under the same key Populate reads, so
            // the choice survives the fragment being recreated; for example unchecking Tel1 stores
            // false under searchCustomersForTel1, and the next Populate shows it unchecked.
            if (send == customerCode) prefs.PutBoolean("searchCustomersForCode", e.IsChecked).Commit();
            else if (send == customerName) prefs.PutBoolean("searchCustomersForName", e.IsChecked).Commit();
            else if (send == customerSureName) prefs.PutBoolean("searchCustomersForSureName", e.IsChecked).Commit();
            else if (send == customerTel1) prefs.PutBoolean("searchCustomersForTel1", e.IsChecked).Commit();
            else if (send == customerTel2) prefs.PutBoolean("searchCustomersForTel2", e.IsChecked).Commit();
            else if (send == customerMob1) prefs.PutBoolean("searchCustomersForMob1", e.IsChecked).Commit();
            else if (send == customerMob2) prefs.PutBoolean("searchCustomersForMob2", e.IsChecked).Commit();
            else if (send == customerAdd1) prefs.PutBoolean("searchCustomersForAdd1", e.IsChecked).Commit();
            else if (send == customerAdd2) prefs.PutBoolean("searchCustomersForAdd2", e.IsChecked).Commit();
            else if (send == customerFax) prefs.PutBoolean("searchCustomersForFax", e.IsChecked).Commit();
            else if (send == customerZip) prefs.PutBoolean("searchCustomersForZip", e.IsChecked).Commit();
            else if (send == customerDescription) prefs.PutBoolean("searchCustomersForDescription", e.IsChecked).Commit();
        }
    }
}
