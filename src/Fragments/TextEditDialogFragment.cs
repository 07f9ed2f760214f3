/*
 * Edits one text field of a customer in a dialog, then records the change locally and sends it to
 * the server. NewInstance packs the multiline flag, the CustomerEditColumn, the customer
 * serialized as JSON, and the TextEditType into the arguments. OnCreate unpacks them, so the
 * dialog works on its own deserialized copy of the customer. OnCreateView labels the dialog and
 * fills the box from the chosen column, remembering the starting text in oldValue. On OK, a
 * changed value goes to UpdateCustomer. UpdateCustomer builds an SQL UPDATE for that column as a
 * ClsScript, saves the script and the customer, sends scripts, reloads the customer cache, and
 * asks the host activity, through IEditCustomer, to reload.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;
using IXRIVAN.DAL;
using Newtonsoft.Json;
using Android.Runtime;
using Firebase.Crash;
using Android.Graphics;
using IXRIVAN.Misc;

namespace IXRIVAN.Fragments
{
    class TextEditDialogFragment : Android.Support.V4.App.DialogFragment
    {
        /// <summary>
        /// Read from the arguments. Populate passes its negation to SetSingleLine, so true allows
        /// several lines.
        /// </summary>
        bool multiline;
        /// <summary>
        /// Chooses which customer field is shown, labelled and updated. The column-to-property
        /// mapping is repeated in Populate, UpdateCustomer and UpdateCustomerInstance, so a new
        /// column needs a case in each.
        /// </summary>
        Activities.CustomerEditColumn col;
        ViewAux.PersianTextView label;
        ViewAux.PersianEditText edit;
        ViewAux.PersianTextView ok;
        ViewAux.PersianTextView cancel;
        /// <summary>
        /// Deserialized from the "customer" argument. UpdateCustomer changes one property on it and
        /// then persists it with customer.Save.
        /// </summary>
        ClsCustomerDetail customer;
        RelativeLayout progressContainer;
        Enum.TextEditType editType;
        /// <summary>
        /// Holds the field's text as it was when the dialog opened. Ok_Click compares against it,
        /// and UpdateCustomer writes it into the change description.
        /// </summary>
        string oldValue;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_text_edit, container, false);
            // Initialize must run first, because Populate sets text and click handlers on the
            // views that Initialize finds.
            Initialize(view);
            Populate();

            return view;
        }

        private void Initialize(View view)
        {
            label = view.FindViewById<ViewAux.PersianTextView>(Resource.Id.fragment_dialog_label);
            edit = view.FindViewById<ViewAux.PersianEditText>(Resource.Id.fragment_dialog_edit);
            ok = view.FindViewById<ViewAux.PersianTextView>(Resource.Id.fragment_dialog_ok);
            cancel = view.FindViewById<ViewAux.PersianTextView>(Resource.Id.fragment_dialog_cancel);
            progressContainer = view.FindViewById<RelativeLayout>(Resource.Id.progressContainer);
        }

        private void Populate()
        {
            label.Text = BuildLabel();
            edit.SetSingleLine(!multiline);
            ok.Text = "ویرایش";
            cancel.Text = "لغو";

            ok.Click += Ok_Click;
            cancel.Click += Cancel_Click;

            // Copies the current value into both the box and oldValue. FaceImage, SignatureImage
            // and any column not listed here leave the box empty and oldValue null.
            switch (col)
            {
                case Activities.CustomerEditColumn.Mobile1:
                    oldValue = edit.Text = customer.Mob1;
                    break;

                case Activities.CustomerEditColumn.Mobile2:
                    oldValue = edit.Text = customer.Mob2;
                    break;

                case Activities.CustomerEditColumn.Telephone1:
                    oldValue = edit.Text = customer.Tel1;
                    break;

                case Activities.CustomerEditColumn.Telephone2:
                    oldValue = edit.Text = customer.Tel2;
                    break;

                case Activities.CustomerEditColumn.Fax:
                    oldValue = edit.Text = customer.Fax;
                    break;

                case Activities.CustomerEditColumn.Address1:
                    oldValue = edit.Text = customer.Address1;
                    break;

                case Activities.CustomerEditColumn.Address2:
                    oldValue = edit.Text = customer.Address2;
                    break;

                case Activities.CustomerEditColumn.PostalCode:
                    oldValue = edit.Text = customer.Zip;
                    break;

                case Activities.CustomerEditColumn.Email:
                    // The Email field is stored in RSTR9; Account1, Account2, Card1 and Card2 use
                    // RSTR2 through RSTR5.
                    oldValue = edit.Text = customer.RSTR9;
                    break;

                case Activities.CustomerEditColumn.Description:
                    oldValue = edit.Text = customer.Description;
                    break;

                case Activities.CustomerEditColumn.Account1:
                    oldValue = edit.Text = customer.RSTR2;
                    break;

                case Activities.CustomerEditColumn.Account2:
                    oldValue = edit.Text = customer.RSTR3;
                    break;

                case Activities.CustomerEditColumn.Card1:
                    oldValue = edit.Text = customer.RSTR4;
                    break;

                case Activities.CustomerEditColumn.Card2:
                    oldValue = edit.Text = customer.RSTR5;
                    break;

            }

            switch (editType)
            {
                case Enum.TextEditType.AllCharacters:
                    break;
                case Enum.TextEditType.Numerical:
                    // Numerical sets InputType through Post, so the change runs later from the
                    // view's message queue, after this setup has finished. AllCharacters leaves
                    // the input type from the layout.
                    edit.Post(() =>
                    {
                        edit.InputType = InputTypes.ClassNumber;
                    });
                    break;
            }
            // The progress overlay stays hidden until UpdateCustomer shows it.
            progressContainer.Visibility = ViewStates.Invisible;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            // The entered text goes through Text.FixString before the comparison and before
            // saving, so oldValue is compared with the processed value. When the two are equal,
            // nothing is written. The dialog closes in every case, including when UpdateCustomer
            // has caught an error.
            if (oldValue != Text.FixString(edit.Text))
            {
                UpdateCustomer(col, Text.FixString(edit.Text), oldValue);
            }
            Dismiss();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Arguments is read without a null check, so the fragment has to be created through
            // NewInstance. A missing key yields false, 0 or null.
            multiline = Arguments.GetBoolean("multiline");
            col = (Activities.CustomerEditColumn)Arguments.GetInt("editColumn");
            customer = JsonConvert.DeserializeObject<ClsCustomerDetail>(Arguments.GetString("customer"));
            editType = (IXRIVAN.Enum.TextEditType)Arguments.GetInt("textEditType");
        }

        /// <summary>
        /// Storing the customer as a JSON string lets the whole object travel in the Bundle. The
        /// dialog then edits a deserialized copy, not the caller's instance, which is why
        /// UpdateCustomer asks the activity to reload.
        /// </summary>
        public static TextEditDialogFragment NewInstance(bool multiline, Activities.CustomerEditColumn col, ClsCustomerDetail customer, Enum.TextEditType type)
        {
            var dialog = new TextEditDialogFragment();
            var args = new Bundle();
            args.PutBoolean("multiline", multiline);
            args.PutInt("editColumn", (int)col);
            args.PutString("customer", JsonConvert.SerializeObject(customer));
            args.PutInt("textEditType", (int)type);
            dialog.Arguments = args;
            return dialog;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // NoTitle must be requested before the dialog's content is set, so it is done on the
            // dialog fresh from base.OnCreateDialog.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            return dialog;
        }

        private string BuildLabel()
        {
            // Fields with a settings key use SettingsCache.GetKey's string when it is non-empty,
            // and a built-in Persian label otherwise; for example, Mobile1 reads "Cust3" and Fax
            // reads "Cust7". Email, the image, account and card columns always get fixed labels,
            // and any other column gets the default.
            switch (col)
            {
                case Activities.CustomerEditColumn.Mobile1:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust3"))) ? "همراه 1:" : SettingsCache.GetKey("Cust3");

                case Activities.CustomerEditColumn.Mobile2:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust4"))) ? "همراه 2:" : SettingsCache.GetKey("Cust4");

                case Activities.CustomerEditColumn.Telephone1:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust1"))) ? "تلفن منزل:" : SettingsCache.GetKey("Cust1");

                case Activities.CustomerEditColumn.Telephone2:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust2"))) ? "تلفن محل کار:" : SettingsCache.GetKey("Cust2");

                case Activities.CustomerEditColumn.Fax:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust7"))) ? "فاکس:" : SettingsCache.GetKey("Cust7");

                case Activities.CustomerEditColumn.FaceImage:
                    return "تصویر مشتری:";

                case Activities.CustomerEditColumn.SignatureImage:
                    return "تصویر امضا:";

                case Activities.CustomerEditColumn.Address1:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust5"))) ? "آدرس منزل:" : SettingsCache.GetKey("Cust5");

                case Activities.CustomerEditColumn.Address2:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust6"))) ? "آدرس محل کار:" : SettingsCache.GetKey("Cust6");

                case Activities.CustomerEditColumn.PostalCode:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust8"))) ? "کد پستی:" : SettingsCache.GetKey("Cust8");

                case Activities.CustomerEditColumn.Email:
                    return "ایمیل";

                case Activities.CustomerEditColumn.Description:
                    return (String.IsNullOrEmpty(SettingsCache.GetKey("Cust9"))) ? "توضیحات:" : SettingsCache.GetKey("Cust9");

                case Activities.CustomerEditColumn.Account1:
                    return "شماره حساب 1:";

                case Activities.CustomerEditColumn.Account2:
                    return "شماره حساب 2:";

                case Activities.CustomerEditColumn.Card1:
                    return "کارت بانکی 1:";

                case Activities.CustomerEditColumn.Card2:
                    return "کارت بانکی 2:";

                default: return "ویرایش";
                    
            }
        }

        /// <summary>
        /// Builds one ClsScript describing the change, updates the matching property on the local
        /// customer copy, then runs the save, send and reload chain. Both the progress overlay
        /// changes go through Post.
        /// </summary>
        private void UpdateCustomer(Activities.CustomerEditColumn col, string value, string oldValue)
        {
            progressContainer.Post(() => {
                progressContainer.Visibility = ViewStates.Visible;
            });
            // Doubling each single quote lets the value sit inside the N'...' literal, so a'b
            // becomes a''b. A null value becomes an empty string. The description below uses the
            // unescaped value.
            var sqlValue = (value ?? "").Replace("'", "''");
            var script = new ClsScript();
            // The script carries the customer's DepID and the device's local time in DateM.
            script.DepID = customer.DepID;
            script.DateM = DateTime.Now;
            switch (col)
            {
                case Activities.CustomerEditColumn.Mobile1:
                    // Each case sets three things: the UPDATE for that column, keyed by
                    // customer.Id in quotes with [Modified] set by the database's getdate(); a
                    // Persian description naming the customer with the old and new values; and the
                    // matching property on the local copy.
                    script.Script = "UPDATE [Customers] SET [MOB1]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر موبایل 1 از " + oldValue + " به " + value;
                    customer.Mob1 = value;
                    break;

                case Activities.CustomerEditColumn.Mobile2:
                    script.Script = "UPDATE [Customers] SET [MOB2]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر موبایل 2 از " + oldValue + " به " + value;
                    customer.Mob2 = value;
                    break;

                case Activities.CustomerEditColumn.Telephone1:
                    script.Script = "UPDATE [Customers] SET [TEL1]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر تلفن 1 از " + oldValue + " به " + value;
                    customer.Tel1 = value;
                    break;

                case Activities.CustomerEditColumn.Telephone2:
                    script.Script = "UPDATE [Customers] SET [TEL2]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر تلفن 2 از " + oldValue + " به " + value;
                    customer.Tel2 = value;
                    break;

                case Activities.CustomerEditColumn.Fax:
                    script.Script = "UPDATE [Customers] SET [FAX]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر فاکس از " + oldValue + " به " + value;
                    customer.Fax = value;
                    break;

                case Activities.CustomerEditColumn.FaceImage:
                    // The image columns are handled here, although Populate does not load their
                    // current value, so oldValue in their description is null.
                    script.Script = "UPDATE [Customers] SET [PICFace]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر تصویر شخص از " + oldValue + " به " + value;
                    customer.PicFace = value;
                    break;

                case Activities.CustomerEditColumn.SignatureImage:
                    script.Script = "UPDATE [Customers] SET [PICSign]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر تصویر امضا از " + oldValue + " به " + value;
                    customer.PicSign = value;
                    break;

                case Activities.CustomerEditColumn.Address1:
                    script.Script = "UPDATE [Customers] SET [ADD1]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر آدرس 1 از " + oldValue + " به " + value;
                    customer.Address1 = value;
                    break;

                case Activities.CustomerEditColumn.Address2:
                    script.Script = "UPDATE [Customers] SET [ADD2]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر آدرس 2 از " + oldValue + " به " + value;
                    customer.Address2 = value;
                    break;

                case Activities.CustomerEditColumn.PostalCode:
                    script.Script = "UPDATE [Customers] SET [ZIP]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر کد پستی از " + oldValue + " به " + value;
                    customer.Zip = value;
                    break;

                case Activities.CustomerEditColumn.Email:
                    // Email is written to column RSTR9, matching the RSTR9 property that Populate
                    // reads.
                    script.Script = "UPDATE [Customers] SET [RSTR9]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر ایمیل از " + oldValue + " به " + value;
                    customer.RSTR9 = value;
                    break;

                case Activities.CustomerEditColumn.Description:
                    script.Script = "UPDATE [Customers] SET [DESCRIPTION]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر شرح از " + oldValue + " به " + value;
                    customer.Description = value;
                    break;

                case Activities.CustomerEditColumn.Account1:
                    script.Script = "UPDATE [Customers] SET [RSTR2]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر شماره حساب 1 از " + oldValue + " به " + value;
                    customer.RSTR2 = value;
                    break;

                case Activities.CustomerEditColumn.Account2:
                    script.Script = "UPDATE [Customers] SET [RSTR3]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر شماره حساب 2 از " + oldValue + " به " + value;
                    customer.RSTR3 = value;
                    break;

                case Activities.CustomerEditColumn.Card1:
                    script.Script = "UPDATE [Customers] SET [RSTR4]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر شماره کارت 1 از " + oldValue + " به " + value;
                    customer.RSTR4 = value;
                    break;

                case Activities.CustomerEditColumn.Card2:
                    script.Script = "UPDATE [Customers] SET [RSTR5]=N'" + sqlValue + "', [Modified]=getdate() WHERE [ID]='" + customer.Id + "'";
                    script.Description = customer.FullName + ": تغییر شماره کارت 2 از " + oldValue + " به " + value;
                    customer.RSTR5 = value;
                    break;

            }
            try
            {
                // The steps run in order: store the script, save the customer, send queued
                // scripts, reload the customer cache, then make the host refresh. The host must
                // implement IEditCustomer. An exception at any step skips the rest, is logged
                // through Loger and FirebaseCrash, and is not rethrown, so Ok_Click still
                // dismisses the dialog.
                script.Save();
                customer.Save();
                Cache.SendScripts2Server();
                Cache.Reload_Customers();
                ((Interfaces.IEditCustomer)Activity).Reload();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
            finally
            {
                // The overlay is hidden in finally, so it is hidden again whether the save chain
                // succeeded or threw.
                progressContainer.Post(() => {
                    progressContainer.Visibility = ViewStates.Invisible;
                });
            }
        }

        /// <summary>
        /// Sets value on the same customer property that UpdateCustomer sets for col, with no
        /// script, save or reload. FaceImage and SignatureImage have no case here.
        /// </summary>
        private void UpdateCustomerInstance(string value)
        {
            switch (col)
            {
                case Activities.CustomerEditColumn.Mobile1:
                    customer.Mob1 = value;
                    break;

                case Activities.CustomerEditColumn.Mobile2:
                    customer.Mob2 = value;
                    break;

                case Activities.CustomerEditColumn.Telephone1:
                    customer.Tel1 = value;
                    break;

                case Activities.CustomerEditColumn.Telephone2:
                    customer.Tel2 = value;
                    break;

                case Activities.CustomerEditColumn.Fax:
                    customer.Fax = value;
                    break;

                case Activities.CustomerEditColumn.Address1:
                    customer.Address1 = value;
                    break;

                case Activities.CustomerEditColumn.Address2:
                    customer.Address2 = value;
                    break;

                case Activities.CustomerEditColumn.PostalCode:
                    customer.Zip = value;
                    break;

                case Activities.CustomerEditColumn.Email:
                    customer.RSTR9 = value;
                    break;

                case Activities.CustomerEditColumn.Description:
                    customer.Description = value;
                    break;

                case Activities.CustomerEditColumn.Account1:
                    customer.RSTR2 = value;
                    break;

                case Activities.CustomerEditColumn.Account2:
                    customer.RSTR3 = value;
                    break;

                case Activities.CustomerEditColumn.Card1:
                    customer.RSTR4 = value;
                    break;

                case Activities.CustomerEditColumn.Card2:
                    customer.RSTR5 = value;
                    break;

            }
        }

        public override void OnDestroyView()
        {
            try
            {
                // Detaches the click handlers added in Populate. The empty catch ignores any
                // failure, for example when Initialize never assigned the fields.
                ok.Click -= Ok_Click;
                cancel.Click -= Cancel_Click;
            }
            catch { }
            base.OnDestroyView();
        }
    }
}
