using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Adapters;
using IXRIVAN.DAL;
using IXRIVAN.Enum;
using IXRIVAN.Interfaces;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Activities
{
    /// <summary>
    /// The visitor's tour: the open visits (VisitHistoryAdapter) and the customers of the chosen
    /// one (VisitorTourItemsAdapter). A customer row opens VisitDetailDialogFragment, which hands
    /// the edited row back through IEditVisit. Every change is saved locally and queued as a
    /// ClsScript, then sent with Cache.SendScripts2Server.
    /// </summary>
    [Activity(Label = "تور ویزیت", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
    public class VisitorTourActivity : AppCompatActivity, IEditVisit
    {
        private PersianTextView title;
        private Button tourState;
        private RecyclerView tourItems;
        private RecyclerView history;
        private Visit visit;
        private List<VisitDet> items = new List<VisitDet>();
        private VisitorTourItemsAdapter itemsAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.VisitorTour);
            try
            {
                Initialize();
                Populate();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

        private void Initialize()
        {
            title = FindViewById<PersianTextView>(Resource.Id.visitTour_title);
            tourState = FindViewById<Button>(Resource.Id.visitTour_state);
            tourItems = FindViewById<RecyclerView>(Resource.Id.visitTour_items);
            history = FindViewById<RecyclerView>(Resource.Id.visitTour_history);
            tourItems.SetLayoutManager(new LinearLayoutManager(this));
            history.SetLayoutManager(new LinearLayoutManager(this));
            tourState.Click += TourState_Click;
        }

        /// <summary>
        /// Opens today's visit when there is one, otherwise the first of the list as
        /// VisitHistoryAdapter orders it (started ones newest first, then future ones).
        /// </summary>
        private void Populate()
        {
            var visits = MyVisits();
            RefreshHistory(visits);
            var started = visits.Where(x => x.Status == VisitTourStatus.VisitorStarted).OrderByDescending(x => x.Date);
            var future = visits.Where(x => x.Status == VisitTourStatus.FutureVisit).OrderBy(x => x.Date);
            var open = started.Concat(future).ToList();
            ChangeVisitItem(open.FirstOrDefault(x => x.Date.Date == DateTime.Today) ?? open.FirstOrDefault());
        }

        private List<Visit> MyVisits()
        {
            return Cache.Visits.Where(x => x.VisitorId == Information.VisitorID).ToList();
        }

        private void RefreshHistory(IEnumerable<Visit> visits)
        {
            history.SetAdapter(new VisitHistoryAdapter(this, visits, history));
        }

        /// <summary>
        /// Shows the given visit and its customers; called by VisitHistoryAdapter when a visit is
        /// tapped.
        /// </summary>
        public void ChangeVisitItem(Visit item)
        {
            visit = item;
            if (visit == null)
            {
                title.Text = "تور ویزیتی ثبت نشده است";
                tourState.Visibility = ViewStates.Gone;
                items = new List<VisitDet>();
            }
            else
            {
                title.Text = visit.DateSh + " - " + visit.Status.ToFriendly() + "\r\n" + visit.Description;
                if (visit.Status == VisitTourStatus.FutureVisit)
                {
                    tourState.Text = "شروع تور";
                    tourState.Visibility = ViewStates.Visible;
                }
                else if (visit.Status == VisitTourStatus.VisitorStarted)
                {
                    tourState.Text = "پایان تور";
                    tourState.Visibility = ViewStates.Visible;
                }
                else
                {
                    tourState.Visibility = ViewStates.Gone;
                }
                items = VisitDet.GetAll().Where(x => x.VisitId == visit.Id).OrderBy(x => x.Priority).ToList();
            }
            itemsAdapter = new VisitorTourItemsAdapter(items, this, tourItems);
            tourItems.SetAdapter(itemsAdapter);
        }

        /// <summary>
        /// Starts a future tour or finishes a started one; Visit.CompileScript queues the change.
        /// </summary>
        private void TourState_Click(object sender, EventArgs e)
        {
            if (visit == null)
                return;
            try
            {
                if (visit.Status == VisitTourStatus.FutureVisit)
                {
                    visit.Status = VisitTourStatus.VisitorStarted;
                    visit.StartDate = DateTime.Now;
                }
                else if (visit.Status == VisitTourStatus.VisitorStarted)
                {
                    visit.Status = VisitTourStatus.VisitorFinished;
                    visit.EndDate = DateTime.Now;
                }
                else
                    return;
                visit.Save();
                visit.CompileScript();
                Cache.SendScripts2Server();
                RefreshHistory(MyVisits());
                ChangeVisitItem(visit);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Called by VisitDetailDialogFragment with the visit's outcome, order and description.
        /// </summary>
        public void SetVisit(VisitDet item)
        {
            try
            {
                item.Save();
                var customer = Cache.Customers.FirstOrDefault(x => x.Id == item.HId);
                var script = new ClsScript
                {
                    Script = "UPDATE [VisitDetail] SET [VisitST]='" + (int)item.VisitStatus + "' ,[OrderID]='" + item.OrderId +
                             "' ,[EndDate]='" + item.EndDate.ToString("yyyy-MM-dd H:mm") +
                             "' ,[VisitorDesc]=N'" + (item.VisitorDescription ?? "").Replace("'", "''") +
                             "' WHERE [VisitID]='" + item.VisitId + "' AND [HID]='" + item.HId + "'",
                    Description = "ثبت نتیجه ویزیت " + (customer?.FullName ?? item.HId.ToString()) + ": " + item.VisitStatus.ToFriendly(),
                    DateM = DateTime.Now
                };
                script.Save();
                Cache.SendScripts2Server();

                var position = items.FindIndex(x => x.VisitId == item.VisitId && x.HId == item.HId);
                if (position >= 0)
                {
                    items[position] = item;
                    itemsAdapter.ChangeItem(position, item);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }
    }
}
