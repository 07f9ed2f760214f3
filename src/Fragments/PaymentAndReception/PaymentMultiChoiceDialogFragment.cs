/*
 * Shows a dialog without a title bar, holding three buttons; each opens ReceptionActivity as a
 * payment (isReception false) and then closes the dialog. The buttons differ only in the
 * paymentType extra, 1, 2 or 3. A customer id passed to NewInstance(int) is read in OnCreate and
 * forwarded to the activity only when positive.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using IXRIVAN.Activities;
using IXRIVAN.ViewAux;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace IXRIVAN.Fragments.PaymentAndReception
{
    internal class PaymentMultiChoiceDialogFragment : Android.Support.V4.App.DialogFragment
    {
        private PersianButton persons;
        private PersianButton cost;
        private PersianButton withdraw;
        /// <summary>
        /// 0 means no customer; it stays 0 when the fragment was made without arguments.
        /// </summary>
        private int customerId = 0;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_payment_multichoice, container, false);
            Initialize(view);
            Populate();
            return view;
        }

        /// <summary>
        /// No arguments, so OnCreate finds Arguments null and customerId stays 0.
        /// </summary>
        public static PaymentMultiChoiceDialogFragment NewInstance()
        {
            var fragment = new PaymentMultiChoiceDialogFragment();
            return fragment;
        }

        public static PaymentMultiChoiceDialogFragment NewInstance(int customerId)
        {
            var fragment = new PaymentMultiChoiceDialogFragment();
            var bundle = new Bundle();
            bundle.PutInt("CustomerId", customerId);
            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                // A missing key also reads as 0, so no customer is forwarded.
                customerId = Arguments.GetInt("CustomerId", 0);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // The feature is requested right after the dialog is created, before the view from
            // OnCreateView is placed in it, which Android requires for window features.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            return dialog;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Handlers are removed with the view; Populate adds them again on each new one.
            persons.Click -= Persons_Click;
            cost.Click -= Cost_Click;
            withdraw.Click -= Withdraw_Click;
        }

        private void Initialize(View view)
        {
            persons = view.FindViewById<PersianButton>(Resource.Id.fragment_payment_multi_persons);
            cost = view.FindViewById<PersianButton>(Resource.Id.fragment_payment_multi_cost);
            withdraw = view.FindViewById<PersianButton>(Resource.Id.fragment_payment_multi_withdraw);
        }

        private void Populate()
        {
            persons.Click += Persons_Click;
            cost.Click += Cost_Click;
            withdraw.Click += Withdraw_Click;
        }

        private void Withdraw_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this.Activity, typeof(ReceptionActivity));
            Bundle args = new Bundle();
            intent.PutExtra("isReception", false);
            // paymentType 3; the other two buttons differ only in this value.
            intent.PutExtra("paymentType", 3);
            // With no positive id no CustomerId extra is added, so ReceptionActivity finds no such
            // key.
            if (customerId > 0)
            {
                intent.PutExtra("CustomerId", customerId);
            }
            StartActivity(intent);
            // Dismiss after StartActivity closes this dialog while the new activity opens.
            Dismiss();
        }

        private void Cost_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this.Activity, typeof(ReceptionActivity));
            Bundle args = new Bundle();
            intent.PutExtra("isReception", false);
            // paymentType 2.
            intent.PutExtra("paymentType", 2);
            if (customerId > 0)
            {
                intent.PutExtra("CustomerId", customerId);
            }
            StartActivity(intent);
            Dismiss();
        }

        private void Persons_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this.Activity, typeof(ReceptionActivity));
            Bundle args = new Bundle();
            intent.PutExtra("isReception", false);
            // paymentType 1.
            intent.PutExtra("paymentType", 1);
            if (customerId > 0)
            {
                intent.PutExtra("CustomerId", customerId);
            }
            StartActivity(intent);
            Dismiss();
        }
    }
}
