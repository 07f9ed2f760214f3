/*
 * Shows a dialog in which the user picks one customer, one product, or one ClsHesabTree account of
 * type Hazine or Bardasht by typing into an auto-complete box, and hands the chosen id back to the
 * host activity through IEntityPickable. NewInstance stores the PickType in the arguments,
 * OnCreate reads it into entityType, and OnCreateView binds the views and fills the suggestion
 * list for that type. Each suggestion is a "code name" string. Ok_Click rebuilds the same strings
 * and accepts only an exact match, so the strings built in the Populate methods and the lookups in
 * Ok_Click must stay identical.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;
using IXRIVAN.Interfaces;
using System;
using System.Linq;

namespace IXRIVAN.Fragments
{
    class PickEntityDialogFragment : Android.Support.V4.App.DialogFragment
    {
        ViewAux.PersianTextView label;
        ViewAux.PersianAutoCompleteTextView edit;
        ViewAux.PersianTextView ok;
        ViewAux.PersianTextView cancel;
        RelativeLayout progressContainer;
        /// <summary>
        /// Set in OnCreate from the "pickType" argument. If the fragment has no arguments, it keeps
        /// the enum's zero value, and Populate handles that like any other value.
        /// </summary>
        Enum.PickType entityType;


        /// <summary>
        /// Initialize must run before Populate, because Populate writes into the views that
        /// Initialize looks up. entityType is already set here, because OnCreate runs earlier in
        /// the fragment lifecycle.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_pick_entity, container, false);
            Initialize(view);
            Populate();

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // AdjustResize makes the dialog window resize when the soft keyboard opens, instead of
            // leaving the keyboard over the box and buttons.
            Dialog.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        private void Initialize(View view)
        {
            label = view.FindViewById<ViewAux.PersianTextView>(Resource.Id.fragment_dialog_label);
            edit = view.FindViewById<ViewAux.PersianAutoCompleteTextView>(Resource.Id.fragment_dialog_edit);
            ok = view.FindViewById<ViewAux.PersianTextView>(Resource.Id.fragment_dialog_ok);
            cancel = view.FindViewById<ViewAux.PersianTextView>(Resource.Id.fragment_dialog_cancel);
            progressContainer = view.FindViewById<RelativeLayout>(Resource.Id.progressContainer);
        }

        private void Populate()
        {
            // Withdraw and any PickType value not listed load the Bardasht accounts. Ok_Click has
            // no default case, so a value not listed there shows suggestions but OK does nothing.
            switch (entityType)
            {
                case Enum.PickType.Customer:
                    PopulateCustomer();
                    break;

                case Enum.PickType.Cost:
                    PopulateCost();
                    break;

                case Enum.PickType.Product:
                    PopulateProduct();
                    break;

                case Enum.PickType.Withdraw:
                default:
                    PopulateWithdraw();
                    break;
            }

            // Single-line mode stops Enter from adding a line break to the text that Ok_Click
            // compares exactly.
            edit.SetSingleLine();
            ok.Text = "قبول";
            cancel.Text = "لغو";

            ok.Click += Ok_Click;
            cancel.Click += Cancel_Click;
            progressContainer.Visibility = ViewStates.Invisible;
        }

        private void PopulateCost()
        {
            label.Text = "لطفا نام حساب هزینه را وارد کنید";

            // Each account becomes Code, a space, then Name; for example, code 101 with name Rent
            // gives "101 Rent". Ok_Click searches for this exact string.
            var hesabs = ClsHesabTree.GetAll(HesabTypes.Hazine).Select(x => x.Code + " " + x.Name).ToList();
            var adapter = new ArrayAdapter<String>(Activity, Resource.Layout.items_auto_complete_textview, hesabs);
            adapter.SetDropDownViewResource(Resource.Layout.items_auto_complete_textview);
            edit.Adapter = adapter;
        }

        private void PopulateWithdraw()
        {
            label.Text = "لطفا نام حساب برداشت را وارد کنید";

            var hesabs = ClsHesabTree.GetAll(HesabTypes.Bardasht).Select(x => x.Code + " " + x.Name).ToList();
            var adapter = new ArrayAdapter<String>(Activity, Resource.Layout.items_auto_complete_textview, hesabs);
            adapter.SetDropDownViewResource(Resource.Layout.items_auto_complete_textview);
            edit.Adapter = adapter;
        }

        private void PopulateCustomer()
        {
            label.Text = "لطفا طرف حساب را وارد کنید";

            // Customers are shown as Code plus FullName, the same form the Customer case in
            // Ok_Click rebuilds.
            var list = Cache.Customers.Select(x => x.Code + " " + x.FullName).ToList();
            var adapter = new ArrayAdapter<String>(Activity, Resource.Layout.items_auto_complete_textview, list);
            adapter.SetDropDownViewResource(Resource.Layout.items_auto_complete_textview);
            edit.Adapter = adapter;
        }

        private void PopulateProduct()
        {
            label.Text = "لطفا نام کالا را وارد کنید";

            // Products are shown with IdProducts, but Ok_Click passes product.Id to the host,
            // which is a different member.
            var list = Cache.Products.Select(x => x.IdProducts + " " + x.Name).ToList();
            var adapter = new ArrayAdapter<String>(Activity, Resource.Layout.items_auto_complete_textview, list);
            adapter.SetDropDownViewResource(Resource.Layout.items_auto_complete_textview);
            edit.Adapter = adapter;
        }

        /// <summary>
        /// The host activity must implement IEntityPickable; otherwise the cast throws before
        /// Dismiss is reached.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            ((IEntityPickable)Activity).Cancel();
            Dismiss();
        }

        /// <summary>
        /// If clicked on OK button, passes the result back and close fragment
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            // An entry is accepted only when edit.Text equals one built string character for
            // character. Partial text such as "101" shows a toast and returns with the dialog
            // still open. If two entries build the same string, FirstOrDefault takes the first.
            switch (entityType)
            {
                case Enum.PickType.Customer:
                    var entity = Cache.Customers.FirstOrDefault(x => (x.Code + " " + x.FullName) == edit.Text);
                    if (entity == null)
                    {
                        Toast.MakeText(Activity, "طرف حساب کامل نشده است", ToastLength.Long).Show();
                        return;
                    }
                    ((IEntityPickable)Activity).SetEntity(entity.Id);
                    Dismiss();
                    break;

                case Enum.PickType.Cost:
                    // The account list is fetched again at click time rather than reused from
                    // PopulateCost, so the match is checked against what ClsHesabTree.GetAll
                    // returns now.
                    var hesab = ClsHesabTree.GetAll(HesabTypes.Hazine).FirstOrDefault(x => (x.Code + " " + x.Name) == edit.Text);
                    if (hesab == null)
                    {
                        Toast.MakeText(Activity, "نام حساب هزینه کامل نشده است", ToastLength.Long).Show();
                        return;
                    }
                    ((IEntityPickable)Activity).SetEntity(hesab.HesabId);
                    Dismiss();
                    break;

                case Enum.PickType.Withdraw:
                    var hesab2 = ClsHesabTree.GetAll(HesabTypes.Bardasht).FirstOrDefault(x => (x.Code + " " + x.Name) == edit.Text);
                    if (hesab2 == null)
                    {
                        Toast.MakeText(Activity, "نام حساب برداشت کامل نشده است", ToastLength.Long).Show();
                        return;
                    }
                    ((IEntityPickable)Activity).SetEntity(hesab2.HesabId);
                    Dismiss();
                    break;

                case Enum.PickType.Product:
                    // The match uses IdProducts, as in PopulateProduct, while the value sent back
                    // is product.Id.
                    var product = Cache.Products.FirstOrDefault(x => (x.IdProducts + " " + x.Name) == edit.Text);
                    if (product == null)
                    {
                        Toast.MakeText(Activity, "نام محصول کامل نشده است", ToastLength.Long).Show();
                        return;
                    }
                    ((IEntityPickable)Activity).SetEntity(product.Id);
                    Dismiss();
                    break;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null)
            {
                // If the "pickType" key is missing, GetInt returns 1, which is cast to PickType as
                // it stands.
                entityType = (IXRIVAN.Enum.PickType)Arguments.GetInt("pickType", 1);
            }
        }

        /// <summary>
        /// Creating the dialog through this method puts the type in the arguments Bundle, which
        /// Android restores when it recreates the fragment.
        /// </summary>
        public static PickEntityDialogFragment NewInstance(IXRIVAN.Enum.PickType type)
        {
            var dialog = new PickEntityDialogFragment();
            var args = new Bundle();
            args.PutInt("pickType", (int)type);
            dialog.Arguments = args;
            return dialog;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // NoTitle must be requested before the dialog's content is set, which is why it is
            // done on the fresh dialog returned by base.OnCreateDialog.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            return dialog;
        }

        public override void OnDestroyView()
        {
            // Detaches the click handlers added in Populate. The empty catch ignores any failure,
            // for example when the view fields were never assigned.
            try
            {
                ok.Click -= Ok_Click;
                cancel.Click -= Cancel_Click;
            }
            catch { }
            base.OnDestroyView();
        }
    }
}
