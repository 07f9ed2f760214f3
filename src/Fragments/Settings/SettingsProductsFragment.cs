/*
 * Lets the user choose which product fields a product search looks in (code, name, description and
 * eight tag fields) and one of eight sort orders, storing every choice at once in the
 * SharedPreferences file "ixrivan.ixrivan". Populate first reads the stored values into the
 * checkboxes and radios and only then attaches handlers, so loading writes nothing back. Each
 * checkbox change commits its own boolean key. The radios are kept exclusive by code: a change
 * unchecks all eight, checks the one that raised it and stores its ProductSort value as an int
 * under "productSort".
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using IXRIVAN.Enum;
using IXRIVAN.ViewAux;
using Fragment = Android.Support.V4.App.Fragment;

namespace IXRIVAN.Fragments.Settings
{
    internal class SettingsProductsFragment : Fragment
    {

        /// <summary>
        /// One checkbox per search field, each mapped to its own searchProductsFor key in
        /// Item_CheckedChange.
        /// </summary>
        private PersianCheckBox productCode;
        private PersianCheckBox productName;
        private PersianCheckBox productDescription;

        /// <summary>
        /// Tag checkboxes 1 to 8, stored under searchProductsForT1 to searchProductsForT8; all
        /// start unchecked when nothing is stored.
        /// </summary>
        private PersianCheckBox productT1;
        private PersianCheckBox productT2;
        private PersianCheckBox productT3;
        private PersianCheckBox productT4;
        private PersianCheckBox productT5;
        private PersianCheckBox productT6;
        private PersianCheckBox productT7;
        private PersianCheckBox productT8;

        /// <summary>
        /// One radio per ProductSort value; SortRadio_CheckedChange leaves only the radio that
        /// raised the change checked.
        /// </summary>
        private PersianRadioButton codeAsc;
        private PersianRadioButton codeDesc;
        private PersianRadioButton nameAsc;
        private PersianRadioButton nameDesc;
        private PersianRadioButton priceAsc;
        private PersianRadioButton priceDesc;
        private PersianRadioButton inventoryAsc;
        private PersianRadioButton inventoryDesc;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// No arguments: all state comes from the preferences file.
        /// </summary>
        public static SettingsProductsFragment NewInstance()
        {
            var fragment = new SettingsProductsFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_settings_products, container, false);

            // Initialize must run first, since Populate reads and wires the widgets it finds.
            Initialize(view);
            Populate();
            return view;
        }

        private void Initialize(View view)
        {
            productCode = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_code);
            productName = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_name);
            productDescription = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_description);

            productT1 = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_tag1);
            productT2 = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_tag2);
            productT3 = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_tag3);
            productT4 = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_tag4);
            productT5 = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_tag5);
            productT6 = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_tag6);
            productT7 = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_tag7);
            productT8 = view.FindViewById<PersianCheckBox>(Resource.Id.fragment_settings_products_check_tag8);

            codeAsc = view.FindViewById<PersianRadioButton>(Resource.Id.fragment_settings_products_check_code_asc);
            codeDesc = view.FindViewById<PersianRadioButton>(Resource.Id.fragment_settings_products_check_code_desc);
            nameAsc = view.FindViewById<PersianRadioButton>(Resource.Id.fragment_settings_products_check_name_asc);
            nameDesc = view.FindViewById<PersianRadioButton>(Resource.Id.fragment_settings_products_check_name_desc);
            priceAsc = view.FindViewById<PersianRadioButton>(Resource.Id.fragment_settings_products_check_price_asc);
            priceDesc = view.FindViewById<PersianRadioButton>(Resource.Id.fragment_settings_products_check_price_desc);
            inventoryAsc = view.FindViewById<PersianRadioButton>(Resource.Id.fragment_settings_products_check_inventory_asc);
            inventoryDesc = view.FindViewById<PersianRadioButton>(Resource.Id.fragment_settings_products_check_inventory_desc);
        }

        private void Populate()
        {
            // With no stored values, search covers code and name only; description and all tags
            // start off.
            var preferences = Activity.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private);
            productCode.Checked = preferences.GetBoolean("searchProductsForCode", true);
            productName.Checked = preferences.GetBoolean("searchProductsForName", true);
            productDescription.Checked = preferences.GetBoolean("searchProductsForDescription", false);

            productT1.Checked = preferences.GetBoolean("searchProductsForT1",false);
            productT2.Checked = preferences.GetBoolean("searchProductsForT2", false);
            productT3.Checked = preferences.GetBoolean("searchProductsForT3", false);
            productT4.Checked = preferences.GetBoolean("searchProductsForT4", false);
            productT5.Checked = preferences.GetBoolean("searchProductsForT5", false);
            productT6.Checked = preferences.GetBoolean("searchProductsForT6", false);
            productT7.Checked = preferences.GetBoolean("searchProductsForT7", false);
            productT8.Checked = preferences.GetBoolean("searchProductsForT8", false);

            // Radios are set before their handlers are attached, so this neither triggers
            // SortRadio_CheckedChange nor rewrites productSort.
            InitializeSortRadios(preferences);

            // Checkbox handlers are attached only after the stored values are shown, so setting
            // Checked above writes nothing back.
            productCode.CheckedChange += Item_CheckedChange;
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

            // Sort handlers go on last; SortRadio_CheckedChange removes and re-adds them around
            // its own changes.
            RegisterSortRadios();
        }

        private void InitializeSortRadios(ISharedPreferences prefs)
        {
            // With no stored value the default is NameAsc, the order the product lists use then. A
            // stored number that matches no case leaves every radio unchecked.
            var sort = (ProductSort)prefs.GetInt("productSort", (int)ProductSort.NameAsc);
            switch (sort)
            {
                case ProductSort.NameAsc:
                    nameAsc.Checked = true;
                    return;
                case ProductSort.NameDesc:
                    nameDesc.Checked = true;
                    return;
                case ProductSort.CodeAsc:
                    codeAsc.Checked = true;
                    return;
                case ProductSort.CodeDesc:
                    codeDesc.Checked = true;
                    return;
                case ProductSort.PriceAsc:
                    priceAsc.Checked = true;
                    return;
                case ProductSort.PriceDesc:
                    priceDesc.Checked = true;
                    return;
                case ProductSort.InventoryAsc:
                    inventoryAsc.Checked = true;
                    return;
                case ProductSort.InventoryDesc:
                    inventoryDesc.Checked = true;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// The handler ignores e.IsChecked: whichever radio raised the event ends up the only
        /// checked one. Example: nameAsc is checked and priceDesc is tapped, so all eight are
        /// unchecked, priceDesc is checked and PriceDesc is stored.
        /// </summary>
        private void SortRadio_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // If sender is not a PersianRadioButton, item is null, no radio matches, all stay
            // unchecked and no sort value is written.
            var item = sender as PersianRadioButton;
            // Setting Checked below raises CheckedChange again; detaching first keeps those
            // changes from re-entering this handler, and the handlers come back afterwards.
            UnregisterSortRadios();
            UncheckAllSortRadios();
            CheckSpecificSortRadio(item);
            RegisterSortRadios();
        }

        /// <summary>
        /// Paired with RegisterSortRadios so that each radio carries the handler once between the
        /// two calls.
        /// </summary>
        private void UnregisterSortRadios()
        {
            codeAsc.CheckedChange -= SortRadio_CheckedChange;
            codeDesc.CheckedChange -= SortRadio_CheckedChange;
            nameAsc.CheckedChange -= SortRadio_CheckedChange;
            nameDesc.CheckedChange -= SortRadio_CheckedChange;
            priceAsc.CheckedChange -= SortRadio_CheckedChange;
            priceDesc.CheckedChange -= SortRadio_CheckedChange;
            inventoryAsc.CheckedChange -= SortRadio_CheckedChange;
            inventoryDesc.CheckedChange -= SortRadio_CheckedChange;
        }

        private void RegisterSortRadios()
        {
            codeAsc.CheckedChange += SortRadio_CheckedChange;
            codeDesc.CheckedChange += SortRadio_CheckedChange;
            nameAsc.CheckedChange += SortRadio_CheckedChange;
            nameDesc.CheckedChange += SortRadio_CheckedChange;
            priceAsc.CheckedChange += SortRadio_CheckedChange;
            priceDesc.CheckedChange += SortRadio_CheckedChange;
            inventoryAsc.CheckedChange += SortRadio_CheckedChange;
            inventoryDesc.CheckedChange += SortRadio_CheckedChange;
        }

        private void UncheckAllSortRadios()
        {
            // Unchecking a checked radio raises CheckedChange, so callers detach the sort handlers
            // first.
            codeAsc.Checked = false;
            codeDesc.Checked = false;
            nameAsc.Checked = false;
            nameDesc.Checked = false;
            priceAsc.Checked = false;
            priceDesc.Checked = false;
            inventoryAsc.Checked = false;
            inventoryDesc.Checked = false;
        }

        /// <summary>
        /// Checks the radio matching sender and stores its ProductSort as an int, the value
        /// InitializeSortRadios casts back when the screen opens again.
        /// </summary>
        private void CheckSpecificSortRadio(PersianRadioButton sender)
        {
            // Opens an editor on the same preferences file Populate reads.
            var prefsEd = Activity.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).Edit();

            if (sender == codeAsc)
            {
                codeAsc.Checked = true;
                prefsEd.PutInt("productSort", (int)ProductSort.CodeAsc);

            }
            else if (sender == codeDesc)
            {
                codeDesc.Checked = true;
                prefsEd.PutInt("productSort", (int)ProductSort.CodeDesc);
            }
            else if (sender == nameAsc)
            {
                nameAsc.Checked = true;
                prefsEd.PutInt("productSort", (int)ProductSort.NameAsc);
            }
            else if (sender == nameDesc)
            {
                nameDesc.Checked = true;
                prefsEd.PutInt("productSort", (int)ProductSort.NameDesc);
            }
            else if (sender == priceAsc)
            {
                priceAsc.Checked = true;
                prefsEd.PutInt("productSort", (int)ProductSort.PriceAsc);
            }
            else if (sender == priceDesc)
            {
                priceDesc.Checked = true;
                prefsEd.PutInt("productSort", (int)ProductSort.PriceDesc);
            }
            else if (sender == inventoryAsc)
            {
                inventoryAsc.Checked = true;
                prefsEd.PutInt("productSort", (int)ProductSort.InventoryAsc);
            }
            else if (sender == inventoryDesc)
            {
                inventoryDesc.Checked = true;
                prefsEd.PutInt("productSort", (int)ProductSort.InventoryDesc);
            }
            // Commit writes synchronously; it also runs when no branch matched, with nothing new
            // to store.
            prefsEd.Commit();
        }

        /// <summary>
        /// Stores the new state of one checkbox under its own key, and each branch commits at once,
        /// so the setting holds even if the screen closes right after.
        /// </summary>
        private void Item_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Matched by reference against the fields; a sender that is none of them writes
            // nothing.
            var item = sender as PersianCheckBox;
            var editor = Activity.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).Edit();

            if (item == productCode)
            {
                editor.PutBoolean("searchProductsForCode", e.IsChecked).Commit();
            }
            else if (item == productName)
            {
                editor.PutBoolean("searchProductsForName", e.IsChecked).Commit();
            }
            else if (item == productDescription)
            {
                editor.PutBoolean("searchProductsForDescription", e.IsChecked).Commit();
            }
            else if (item == productT1)
            {
                editor.PutBoolean("searchProductsForT1", e.IsChecked).Commit();
            }
            else if (item == productT2)
            {
                editor.PutBoolean("searchProductsForT2", e.IsChecked).Commit();
            }
            else if (item == productT3)
            {
                editor.PutBoolean("searchProductsForT3", e.IsChecked).Commit();
            }
            else if (item == productT4)
            {
                editor.PutBoolean("searchProductsForT4", e.IsChecked).Commit();
            }
            else if (item == productT5)
            {
                editor.PutBoolean("searchProductsForT5", e.IsChecked).Commit();
            }
            else if (item == productT6)
            {
                editor.PutBoolean("searchProductsForT6", e.IsChecked).Commit();
            }
            else if (item == productT7)
            {
                editor.PutBoolean("searchProductsForT7", e.IsChecked).Commit();
            }
            else if (item == productT8)
            {
                editor.PutBoolean("searchProductsForT8", e.IsChecked).Commit();
            }
        }
    }
}
