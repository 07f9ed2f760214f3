/*
 * Adapts ClsSanadDetTemp ledger rows for a list view, filtered once at construction by a search
 * string. The constructor also writes the filtered rows' total debit, total credit and row count
 * into three TextViews of the hosting activity, so that activity's layout must contain those ids.
 * Each row shows the date and description, then Credit minus Debit as an absolute amount colored
 * by its sign. It also shows the remainder Rem with a suffix and color chosen by its sign, or a
 * settled label when Rem is zero.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using IXRIVAN.DAL;

namespace IXRIVAN
{
    class RTP_SanadDet_Temprory_Adapter : BaseAdapter<ClsSanadDetTemp>
    {
        public List<ClsSanadDetTemp> items;
        Activity context;

        /// <summary>
        /// SearchString must not be null, because string.Contains throws on null. Passing "" keeps
        /// every row.
        /// </summary>
        public RTP_SanadDet_Temprory_Adapter(Activity context, List<ClsSanadDetTemp> items, string SearchString)
            : base()
        {
            // A null list becomes empty, so Count is 0 and all three totals show 0.
            if (items == null)
            {
                items = new List<ClsSanadDetTemp> { };
            }

            this.context = context;
            // The filter matches on AutoDescription, which is the text each row displays.
            this.items = items.Where(e => e.AutoDescription.Contains(SearchString)).ToList();
            var TotalDebitsums = 0m;
            var TotalCreditsums = 0m;
            var TotalRow = 0;
            // Totals are gross columns. For example, rows with Debit 500/Credit 0 and Debit
            // 0/Credit 200 give total debit 500, total credit 200 and count 2.
            foreach (var _List in this.items)
            {
                TotalRow++;
                TotalDebitsums += _List.Debit;
                TotalCreditsums += _List.Credit;
            }
            context.FindViewById<TextView>(Resource.Id.list_javaheReport_totalDebit).Text = TotalDebitsums.ToString("N0");
            context.FindViewById<TextView>(Resource.Id.list_javaheReport_totalCredit).Text = TotalCreditsums.ToString("N0");
            context.FindViewById<TextView>(Resource.Id.list_javaheReport_count).Text = TotalRow.ToString("N0");
        }
        /// <summary>
        /// Item ids are the rows' AsId values, not list positions.
        /// </summary>
        public override long GetItemId(int position)
        {
            return items[position].AsId;
        }

        public override ClsSanadDetTemp this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ClsSanadDetTemp item = items[position];
            View view = convertView;

            // Android may pass a recycled row view. Every text and color below is set on each
            // call, so no value from a previous row can remain visible.
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.RPT_SanadDet_layout, null);
            }

            // Example: Credit 300 and Debit 1000 give -700, which is shown as 700 in the negative
            // color.
            decimal sum = item.Credit - item.Debit;


            // Each of the three columns is sized to a third of Info.Screen.Width on every bind.
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_sum).SetWidth(Info.Screen.Width / 3);
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_date).SetWidth(Info.Screen.Width / 3);
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_remain).SetWidth(Info.Screen.Width / 3);
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_date).Text = item.DateSh;
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_description).Text = item.AutoDescription;
            

            view.FindViewById<TextView>(Resource.Id.list_rptSanad_sum).Text = System.Math.Abs(sum).ToString("N0");

            if (sum < 0)
            {
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_sum).SetTextColor(Color.ParseColor("#ca2424"));
            }
            else if (sum > 0)
            {
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_sum).SetTextColor(Color.ParseColor("#29aa1c"));
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_sum).SetTextColor(Color.ParseColor("#000000"));
            }


            // The sign of Rem picks both the color and the suffix. For example, Rem -1500 shows
            // 1500, formatted with N0, followed by the negative-side suffix.
            if (item.Rem > 0)
            {
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_remain).SetTextColor(Color.ParseColor("#29aa1c"));
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_remain).Text = System.Math.Abs(item.Rem).ToString("N0") + " بس ";
            }
            else if (item.Rem < 0)
            {
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_remain).SetTextColor(Color.ParseColor("#ca2424"));
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_remain).Text = System.Math.Abs(item.Rem).ToString("N0") + " بد ";
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_remain).Text = "تسویه";
                view.FindViewById<TextView>(Resource.Id.list_rptSanad_remain).SetTextColor(Color.ParseColor("#000000"));
            }
            
            return view;
        }
    }
}
