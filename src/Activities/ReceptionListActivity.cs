/*
 * Lists either reception documents or payments in one RecyclerView, choosing by the "isReception"
 * Intent extra, which defaults to true. OnCreate runs Initialize first, since SetSupportActionBar
 * needs the toolbar and Populate needs the recycler, the empty-state view and the flag.
 * SetupToolbar comes after SetSupportActionBar because it uses SupportActionBar. List_Reception
 * loads the chosen list, switches between the list and an empty message, and installs the matching
 * adapter.
 */
using Android;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Adapters;
using IXRIVAN.DAL;
using IXRIVAN.ViewAux;
using System;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace IXRIVAN.Activities
{
    [Activity(Label = "گزارش اسناد دریافت", MainLauncher = false, Icon = "@drawable/icon")]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "ixrivan.ixrivan.ixrivan.MainActivity")]
    public class ReceptionListActivity : AppCompatActivity
    {
        // __Onscreen Controlls

        private RecyclerView receptionRecycler;
        /// <summary>
        /// True picks ClsReception rows of ReceptionTypes.OtherReception; false picks ClsPayment
        /// rows.
        /// </summary>
        private bool isReception;
        /// <summary>
        /// Shown in place of the list when the loaded list is empty.
        /// </summary>
        private PersianTextView noReception;
        private Toolbar toolbar;

        #region Events
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.ReceptionList);

                Initialize();
                SetSupportActionBar(toolbar);
                Populate();
                SetupToolbar();
            }
            catch (Exception ex)
            {
                // Failures outside List_Reception are only logged and reported; List_Reception
                // catches its own errors and also shows a toast.
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }
        #endregion

        #region Functions
        private void Initialize()
        {
            receptionRecycler = FindViewById<RecyclerView>(Resource.Id.receptionRecycler);

            noReception = FindViewById<PersianTextView>(Resource.Id.noReception);

            isReception = Intent.GetBooleanExtra("isReception",true);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

        }

        private void Populate()
        {
            
                receptionRecycler.SetItemAnimator(new Android.Support.V7.Widget.DefaultItemAnimator());
                // Layout manager and animator are set once here, and List_Reception then sets only
                // visibility and the adapter.
                receptionRecycler.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this));

                List_Reception();
           
        }

        private void SetupToolbar()
        {
            
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                // Replaces the default up arrow with the back drawable; up leads to the parent
                // activity named in the MetaData attribute.
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back);
                SupportActionBar.SetDisplayShowTitleEnabled(false);
   
        }

        private void List_Reception()
        {
            try
            {
                 if (isReception)
                {
                    var list = ClsReception.GetAll((short)ReceptionTypes.OtherReception);
                    // An empty list (Count 0) hides the recycler with Gone and shows noReception,
                    // but the adapter below is still set in both cases.
                    if (list.Count <= 0)
                    {
                        noReception.Visibility = ViewStates.Visible;
                        receptionRecycler.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        noReception.Visibility = ViewStates.Gone;
                        receptionRecycler.Visibility = ViewStates.Visible;
                    }
                    
                    receptionRecycler.SetAdapter(new ReceptionListAdapter(this, list, "", receptionRecycler));
                }
                else
                {
                    // The payment branch repeats the same empty-state handling with ClsPayment
                    // data and a PaymentListAdapter.
                    var list = ClsPayment.GetAll();
                    if (list.Count <= 0)
                    {
                        noReception.Visibility = ViewStates.Visible;
                        receptionRecycler.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        noReception.Visibility = ViewStates.Gone;
                        receptionRecycler.Visibility = ViewStates.Visible;
                    }

                    receptionRecycler.SetAdapter(new PaymentListAdapter(this, list, "", receptionRecycler));
                }




            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
                // Load errors are logged, reported and shown in a long toast with the exception
                // message.
                Toast.MakeText(this, "خطا در بارگذاری اطلاعات لیست اسناد دریافت : " + ex.Message, ToastLength.Long).Show();
            }

        }
        #endregion
    }
}
