/*
 * Dialog for reviewing and editing one customer visit. It shows the customer's contact details and
 * images, records whether a pre-invoice (PishFactor) is attached, offers a reason when none is,
 * and takes a visitor description. NewInstance stores the visit and customer ids, and OnCreate
 * loads VisitDet and ClsCustomerDetail from them. Handlers then write every change directly into
 * the visit object. A factor chosen in FactorActivity or Factor_List_Activity comes back through
 * OnActivityResult and marks the visit Ordered. Done validates and hands the visit to the host
 * through IEditVisit, while Cancel closes without handing it over.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using IXRIVAN.Activities;
using DE.Hdodenhof.Circleimageview;
using IXRIVAN.DAL;
using Com.Bumptech.Glide;
using IXRIVAN.Enum;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;
using Firebase.Crash;

namespace IXRIVAN.Fragments
{
    partial class VisitDetailDialogFragment : Android.Support.V4.App.DialogFragment
    {
        PersianTextView name;
        PersianTextView address;
        PersianTextView telephone;
        PersianTextView mobile;
        PersianTextView selectFactor;

        PersianTextView setFactor;

        PersianRadioButton factored;
        PersianRadioButton notFactored;
        Spinner reason;
        LinearLayout reasonContainer;
        PersianEditText visitorDescription;
        PersianTextView adminDescription;
        CircleImageView signatureImage;
        CircleImageView faceImage;
        ImageView done;
        ImageView cancel;
        /// <summary>
        /// Both are loaded once in OnCreate and edited in place. Only visit is handed to the host
        /// when Done is pressed.
        /// </summary>
        ClsCustomerDetail customer;
        VisitDet visit;
        /// <summary>
        /// Once any spinner selection gets past the early return in Reason_ItemSelected, this stays
        /// false for the rest of the dialog.
        /// </summary>
        bool keepLoadedStatus;
        LinearLayout almightyParent;
        /// <summary>
        /// Shared by both factor launchers, so OnActivityResult treats their results the same way.
        /// </summary>
        public const int GetFactorRequestCode = 1001;

        public VisitDetailDialogFragment()
        {

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.VisitDetailDialog, container, false);
            // A failure in Initialize or Populate is logged, and the view is still returned,
            // possibly only partly filled.
            try
            {

                Initialize(v);
                Populate();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }

            return v;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing key reads as 0, and both ids must be positive. For example,
            // NewInstance(12, 0) gives customerId 0, which leads to the toast and Dismiss, and
            // visit and customer stay null.
            int visitId = Arguments.GetInt("visitId", 0);
            int customerId = Arguments.GetInt("HId", 0);

            if (visitId > 0 && customerId > 0)
            {
                visit =new VisitDet(visitId, customerId);
                customer = new ClsCustomerDetail(customerId);
            }
            else
            {
                Toast.MakeText(Activity, "ویزیت انتخاب نشده است", ToastLength.Long).Show();
                Dismiss();
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            return dialog;
        }

        /// <summary>
        /// HId is read back in OnCreate as the customer id.
        /// </summary>
        public static VisitDetailDialogFragment NewInstance(int visitId, int HId)
        {
            var frag = new VisitDetailDialogFragment();
            var args = new Bundle();
            args.PutInt("visitId", visitId);
            args.PutInt("HId", HId);
            frag.Arguments = args;
            return frag;
        }

        /// <summary>
        /// Only looks up views. All handlers are attached later in Populate.
        /// </summary>
        void Initialize(View view)
        {
            name = view.FindViewById<PersianTextView>(Resource.Id.Detail_name);
            address = view.FindViewById<PersianTextView>(Resource.Id.Detail_address);
            telephone = view.FindViewById<PersianTextView>(Resource.Id.Detail_tel);
            mobile = view.FindViewById<PersianTextView>(Resource.Id.Detail_mobile);
            selectFactor = view.FindViewById<PersianTextView>(Resource.Id.Detail_selectFactor);
            setFactor = view.FindViewById<PersianTextView>(Resource.Id.Detail_setFactor);
            factored = view.FindViewById<PersianRadioButton>(Resource.Id.Detail_factored);
            notFactored = view.FindViewById<PersianRadioButton>(Resource.Id.Detail_notFactored);
            reason = view.FindViewById<Spinner>(Resource.Id.Detail_spinner);
            reasonContainer = view.FindViewById <LinearLayout>(Resource.Id.Detail_spinnerContainer);
            visitorDescription = view.FindViewById<PersianEditText>(Resource.Id.Detail_VisitorDescription);
            adminDescription = view.FindViewById<PersianTextView>(Resource.Id.Detail_AdminDescription);
            signatureImage = view.FindViewById<CircleImageView>(Resource.Id.Detail_signature);
            faceImage = view.FindViewById<CircleImageView>(Resource.Id.Detail_face);
            done = view.FindViewById<ImageView>(Resource.Id.Detail_done);
            cancel = view.FindViewById<ImageView>(Resource.Id.Detail_cancel);
            almightyParent = view.FindViewById<LinearLayout>(Resource.Id.Detail_parent);
        }

        /// <summary>
        /// The order of work matters here. The radio state is set before the click handlers are
        /// attached. The spinner adapter is set before ItemSelected is wired. SetSelection then
        /// fires Reason_ItemSelected, which writes the same status back and also updates EndDate,
        /// except that a loaded Ordered status is kept while the spinner shows it as Other.
        /// </summary>
        void Populate()
        {
            // Each contact field below shows the first non-empty value of its pair and hides the
            // view when both are empty. For example, an empty Tel1 and a set Tel2 shows Tel2.
            // Images load from their URL through Glide, or fall back to a default drawable.
            name.Text = customer.FullName;
            //telephone
            if (!string.IsNullOrEmpty(customer.Tel1))
                telephone.Text = customer.Tel1;
            else if (!string.IsNullOrEmpty(customer.Tel2))
                telephone.Text = customer.Tel2;
            else
                telephone.Visibility = ViewStates.Gone;

            // mobile
            if (!string.IsNullOrEmpty(customer.Mob1))
                mobile.Text = customer.Mob1;
            else if (!string.IsNullOrEmpty(customer.Mob2))
                mobile.Text = customer.Mob2;
            else
                mobile.Visibility = ViewStates.Gone;
            // adress
            if (!string.IsNullOrEmpty(customer.Address1))
                address.Text = customer.Address1;
            else if (!string.IsNullOrEmpty(customer.Address2))
                address.Text = customer.Address2;
            else
                address.Visibility = ViewStates.Gone;
            // face
            if (!string.IsNullOrEmpty(customer.WebFace))
                Glide.With(Activity).Load(customer.WebFace).Into(faceImage);
            else
                faceImage.SetImageResource(Resource.Drawable.DefaultPersonImage);
            // signature
            if (!string.IsNullOrEmpty(customer.WebSignature))
                Glide.With(Activity).Load(customer.WebSignature).Into(signatureImage);
            else
                signatureImage.SetImageResource(Resource.Drawable.DefaultSignatureImage);
            
            // The radio reflects only whether the loaded status is Ordered. Every other status
            // checks notFactored.
            if (visit.VisitStatus == VisitDetailStatus.Ordered)
                factored.Checked = true;
            else
                notFactored.Checked = true;

            // Set before TextChanged is attached at the end of Populate, so loading the text does
            // not write back into visit.
            visitorDescription.Text = visit.VisitorDescription;

            // When empty, the view keeps the text from its layout.
            if (!string.IsNullOrEmpty(visit.AdminDescription))
                adminDescription.Text = visit.AdminDescription;

            factored.Click += Radio_Click;
            notFactored.Click += Radio_Click;

            // The array order fixes the positions used by the SetSelection chain below and by
            // Reason_ItemSelected, so all three must stay in step.
            var visitList = GetVisitList();
            ArrayAdapter<string> adapter =
                new ArrayAdapter<string>(
                    Activity,
                    Resource.Layout.SpinnerInVisitDetail, visitList);
            adapter.SetDropDownViewResource(Resource.Layout.SpinnerDropItem);

            reason.Adapter = adapter;
            reason.ItemSelected += Reason_ItemSelected;
            // Statuses without a spinner row of their own, such as Ordered or Future, fall through
            // to position 5.
            keepLoadedStatus = visit.VisitStatus == VisitDetailStatus.Ordered;

            // set reason selection
            if (visit.VisitStatus == VisitDetailStatus.Unknown)
                reason.SetSelection(0);
            else if (visit.VisitStatus == VisitDetailStatus.ReturnAgain)
                reason.SetSelection(1);
            else if (visit.VisitStatus == VisitDetailStatus.InventoryFull)
                reason.SetSelection(2);
            else if (visit.VisitStatus == VisitDetailStatus.CustomerClosed)
                reason.SetSelection(3);
            else if (visit.VisitStatus == VisitDetailStatus.CustomerMoved)
                reason.SetSelection(4);
            else
                reason.SetSelection(5);

            // These handlers are attached last, after the initial selection and text have been
            // set.
            done.Click += Done_Click;
            cancel.Click += Cancel_Click;
            visitorDescription.TextChanged += VisitorDescription_TextChanged;
            setFactor.Click += SetFactor_Click;
            selectFactor.Click += SelectFactor_Click;
        }

        /// <summary>
        /// A factor is attached only when the result is Ok, the id is positive and the factor is
        /// not IsTemp. Attaching hides the reason spinner, checks factored, and sets OrderId, the
        /// Ordered status and EndDate. Each other outcome leaves the visit fields untouched and
        /// checks notFactored. For example, a returned id of 0 shows the failure message.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode == GetFactorRequestCode)
            {
                if (resultCode == (int)Result.Ok)
                {
                    // The chosen factor id comes in the "DialogResult" extra and reads as 0 when
                    // absent.
                    var factorId = data.GetIntExtra("DialogResult", 0);
                    if (factorId > 0)
                    {
                        var f = new ClsPishFactor(factorId);
                        if (!f.IsTemp)
                        {
                            reasonContainer.Visibility = ViewStates.Gone;
                            factored.Checked = true;
                            visit.OrderId = factorId;
                            visit.VisitStatus = VisitDetailStatus.Ordered;
                            visit.EndDate = DateTime.Now;
                            Snackbar.Make(almightyParent, "الصاق فاکتور موفق بود", Snackbar.LengthLong).Show();
                        }
                        else
                        {
                            Snackbar.Make(almightyParent, "فاکتور در وضعیت موقت بوده و الصاق نشد.", Snackbar.LengthLong).Show();
                            notFactored.Checked = true;
                        }
                    }
                    else
                    {
                        Snackbar.Make(almightyParent, "الصاق فاکتور موفق نبود", Snackbar.LengthLong).Show();
                        notFactored.Checked = true;
                    }
                }
                else
                {
                    Snackbar.Make(almightyParent, "الصاق فاکتور موفق نبود", Snackbar.LengthLong).Show();
                    notFactored.Checked = true;
                }
            }
        }

        /// <summary>
        /// Opens FactorActivity to create a PishFactor for this customer, with the result routed to
        /// OnActivityResult.
        /// </summary>
        void SetFactor_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(FactorActivity));
            intent.PutExtra("FactorType", (int)FactorTypes.PishFactor);
            intent.PutExtra("SelectedId",customer.Id);
            // Starting the activity from the fragment rather than the activity delivers the result
            // to this fragment's OnActivityResult.
            this.StartActivityForResult(intent, GetFactorRequestCode);
        }

        /// <summary>
        /// Opens the factor list for this customer, limited to finalized PishFactors. The pick
        /// returns through the same request code.
        /// </summary>
        void SelectFactor_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(Factor_List_Activity));
            intent.PutExtra("CustomerId", customer.Id);
            intent.PutExtra("ShowOnlyFinalizedFactors", true);
            intent.PutExtra("FactorType", ((int)FactorTypes.PishFactor).ToString());
            this.StartActivityForResult(intent, GetFactorRequestCode);
        }

        void Reason_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Skips only the selection that would overwrite a loaded Ordered status with Other.
            if (keepLoadedStatus && e.Position == 5)
                return;
            keepLoadedStatus = false;

            // Maps the position to a status in GetVisitList order. For example, position 3 gives
            // CustomerClosed.
            if (e.Position == 0)
                visit.VisitStatus = VisitDetailStatus.Unknown;
            else if (e.Position == 1)
                visit.VisitStatus = VisitDetailStatus.ReturnAgain;
            else if (e.Position == 2)
                visit.VisitStatus = VisitDetailStatus.InventoryFull;
            else if (e.Position == 3)
                visit.VisitStatus = VisitDetailStatus.CustomerClosed;
            else if (e.Position == 4)
                visit.VisitStatus = VisitDetailStatus.CustomerMoved;
            else if (e.Position == 5)
                visit.VisitStatus = VisitDetailStatus.Other;
            else
                visit.VisitStatus = VisitDetailStatus.Unknown;

            if (e.Position == 6)
                visitorDescription.RequestFocus();

            // Every accepted selection stamps EndDate, including the one fired by the initial
            // SetSelection in Populate.
            visit.EndDate = DateTime.Now;
        }

        /// <summary>
        /// Index i of this array is spinner position i, from 0 for Unknown to 5 for Other.
        /// </summary>
        string[] GetVisitList()
        {
            return new String[]
            {
                FriendlyEnum.ToFriendly(VisitDetailStatus.Unknown),
                FriendlyEnum.ToFriendly(VisitDetailStatus.ReturnAgain),
                FriendlyEnum.ToFriendly(VisitDetailStatus.InventoryFull),
                FriendlyEnum.ToFriendly(VisitDetailStatus.CustomerClosed),
                FriendlyEnum.ToFriendly(VisitDetailStatus.CustomerMoved),
                FriendlyEnum.ToFriendly(VisitDetailStatus.Other)
            };
        }
        void VisitorDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the text on every change, so Validate always sees the current description.
            visit.VisitorDescription = e.Text.ToString();
        }
        void Cancel_Click(object sender, EventArgs e)
        {
            // Edits already written into visit are not handed to the host.
            Dismiss();
        }

        void Done_Click(object sender, EventArgs e)
        {
            // The host activity must implement IEditVisit, since the cast throws otherwise.
            if (Validate())
            {
              ((IEditVisit)Activity).SetVisit(visit);
                Dismiss();
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure shows its message and returns false. With
        /// factored checked, OrderId must be positive and the status must not be Unknown. With
        /// notFactored checked, Future, Ordered and Unknown are rejected, and Other needs a
        /// description. For example, notFactored with Other and an empty description fails at the
        /// last check.
        /// </summary>
        bool Validate()
        {
            if (factored.Checked && visit.OrderId <= 0)
            {
                Snackbar.Make(almightyParent, "فاکتور زده شده انتخاب نشده است.", Snackbar.LengthLong).Show();
                return false;
            }
            if (factored.Checked && visit.VisitStatus == VisitDetailStatus.Unknown)
            {
                Snackbar.Make(almightyParent, "وضعیت ویزیت نامشخص است", Snackbar.LengthLong).Show();
                return false;
            }

            if (notFactored.Checked)
            {
                if (visit.VisitStatus == VisitDetailStatus.Future || visit.VisitStatus == VisitDetailStatus.Ordered ||
                    visit.VisitStatus == VisitDetailStatus.Unknown)
                {
                    Snackbar.Make(almightyParent, "وضعیت فاکتور صحیح نیست", Snackbar.LengthLong).Show();
                    return false;
                }
            }

            if (notFactored.Checked && visit.VisitStatus == VisitDetailStatus.Other &&
                string.IsNullOrEmpty(visit.VisitorDescription))
            {
                Snackbar.Make(almightyParent, "لطفا علت عدم فاکتور را شرح دهید",
                    Snackbar.LengthLong).Show();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Detaches every handler attached in Populate before the view goes away, then drops the
        /// view references.
        /// </summary>
        public override void OnDestroyView()
        {

            factored.Click -= Radio_Click;
            notFactored.Click -= Radio_Click;
            reason.ItemSelected -= Reason_ItemSelected;
            done.Click -= Done_Click;
            cancel.Click -= Cancel_Click;
            visitorDescription.TextChanged -= VisitorDescription_TextChanged;
            setFactor.Click -= SetFactor_Click;
            selectFactor.Click -= SelectFactor_Click;
            name = null;
            address = null;
            mobile = null;
            telephone = null;
            factored = null;
            notFactored = null;
            selectFactor = null;
            reason = null;
            reasonContainer = null;
            visitorDescription = null;
            adminDescription = null;
            signatureImage = null;
            faceImage = null;
            done = null;
            cancel = null;
            almightyParent = null;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            // These outlive the view and are released only when the fragment itself is destroyed.
            visit = null;
            customer = null;
            base.OnDestroy();
        }
    }
}
