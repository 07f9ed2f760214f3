/*
 * Binds ClsGardeshHesab rows into the same row layout as the detail adapter, filtering on and
 * displaying AutoDescriptionShort. The footer totals are computed differently. Each row's net
 * Credit minus Debit is added, as a positive amount, to the debit label when negative, and to the
 * credit label when zero or positive. The labels therefore show summed net balances rather than
 * gross columns. As with the detail adapter, the hosting activity must contain the three total and
 * count TextViews.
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
    class RTP_SanadDet_Temprory_Tajmi_Adapter : BaseAdapter<ClsGardeshHesab>
    {
        public List<ClsGardeshHesab> items;
        Activity context;

        /// <summary>
        /// SearchString must not be null, because string.Contains throws on null. A null list is
        /// treated as empty.
        /// </summary>
        public RTP_SanadDet_Temprory_Tajmi_Adapter(Activity context, List<ClsGardeshHesab> items, string SearchString)
            : base()
        {
            if (items == null)
            {
                items = new List<ClsGardeshHesab> { };
            }

            this.context = context;
            this.items = items.Where(e => e.AutoDescriptionShort.Contains(SearchString)).ToList();
            var TotalCredits = 0m;
            var TotalCreditsums = 0m;
            var TotalRow = 0;
            foreach (var _List in this.items)
            {
                TotalRow++;
                // Example: rows with Debit 800/Credit 300 and Debit 100/Credit 400 have nets of
                // -500 and 300. The debit label shows 500 and the credit label 300, where gross
                // sums would give 900 and 700. A row netting 0 adds nothing.
                if ((_List.Credit - _List.Debit) < 0)
                {
                    TotalCredits += (-1) * (_List.Credit - _List.Debit);
                }
                else
                {
                    TotalCreditsums += (_List.Credit - _List.Debit);
                }
            }
            context.FindViewById<TextView>(Resource.Id.list_javaheReport_totalDebit).Text = TotalCredits.ToString("N0");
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

        public override ClsGardeshHesab this[int position]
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
            ClsGardeshHesab item = items[position];
            View view = convertView;

            // A recycled view may arrive here. All widths, texts and colors are reset below so
            // nothing carries over from another row.
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.RPT_SanadDet_layout, null);
            }

            // Example: Credit 1200 and Debit 200 give 1000, which is shown in the positive color.
            decimal sum = (item.Credit - item.Debit);


            view.FindViewById<TextView>(Resource.Id.list_rptSanad_sum).SetWidth(Info.Screen.Width / 3);
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_date).SetWidth(Info.Screen.Width / 3);
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_remain).SetWidth(Info.Screen.Width / 3);
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_date).Text = item.DateSh;
            view.FindViewById<TextView>(Resource.Id.list_rptSanad_description).Text = item.AutoDescriptionShort;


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


            // Rem is shown independently of the row's own sum: a positive value uses one suffix
            // and color, a negative value the other, and zero shows the settled label in black.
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
