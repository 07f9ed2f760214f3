/*
 * Title-less dialog that lists preset descriptions. Tapping a row passes the matching string to
 * the hosting FactorActivity through SetDescriptionText and closes the dialog. Rows are drawn by
 * DescriptionMakerAdapter, but the text handed back is looked up by position in Desc.GetAll, so
 * both must list items in the same order.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using IXRIVAN.Activities;
using IXRIVAN.Adapters;
using IXRIVAN.DAL;
using System.Collections.Generic;

namespace IXRIVAN.Fragments
{
    class DescriptionMakerDialogFragment : Android.Support.V4.App.DialogFragment
    {
        ListView reasonList;
        List<string> stringList;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.DescriptionMakerDialog, container, false);
            Initialize(v);
            Populate();

            return v;

        }

        public static DescriptionMakerDialogFragment NewInstance()
        {
            return new DescriptionMakerDialogFragment();
        }

        void Initialize(View view)
        {
            reasonList = view.FindViewById<ListView>(Resource.Id.DescMaker_List);

        }

        void Populate()
        {
            reasonList.Adapter =
                new DescriptionMakerAdapter((Activity)Activity);
            // Removing before adding keeps exactly one handler attached if Populate runs more than
            // once.
            reasonList.ItemClick -= ReasonList_ItemClick;
            reasonList.ItemClick += ReasonList_ItemClick;

            stringList = Desc.GetAll();
        }

        void ReasonList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            string description = "";
            // The clicked position indexes stringList directly. This assumes the host is a
            // FactorActivity, since the cast below throws otherwise.
            description += stringList[e.Position];

            ((FactorActivity)Activity).SetDescriptionText(description);
            Dismiss();
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            // Drops the title bar. RequestFeature has to happen here, before the dialog's content
            // is set.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            return dialog;

        }

        public override void OnDestroyView()
        {
            // Detaches the click handler before the list view is released.
            reasonList.ItemClick -= ReasonList_ItemClick;
            base.OnDestroyView();
        }
    }
}
