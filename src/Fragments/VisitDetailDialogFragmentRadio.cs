using System;
using Android.Views;
using IXRIVAN.Enum;

namespace IXRIVAN.Fragments
{
    partial class VisitDetailDialogFragment
    {
        /// <summary>
        /// Ordered shows the invoice choices and hides the reason; not ordered shows the reason,
        /// drops any attached invoice and takes the status from the reason now selected, in the
        /// order of GetVisitList.
        /// </summary>
        void Radio_Click(object sender, EventArgs e)
        {
            if (factored.Checked)
            {
                reasonContainer.Visibility = ViewStates.Gone;
                selectFactor.Visibility = ViewStates.Visible;
                setFactor.Visibility = ViewStates.Visible;
                if (visit.OrderId > 0)
                    visit.VisitStatus = VisitDetailStatus.Ordered;
            }
            else if (notFactored.Checked)
            {
                reasonContainer.Visibility = ViewStates.Visible;
                selectFactor.Visibility = ViewStates.Gone;
                setFactor.Visibility = ViewStates.Gone;
                visit.OrderId = 0;
                var reasons = new[]
                {
                    VisitDetailStatus.Unknown, VisitDetailStatus.ReturnAgain, VisitDetailStatus.InventoryFull,
                    VisitDetailStatus.CustomerClosed, VisitDetailStatus.CustomerMoved, VisitDetailStatus.Other
                };
                var position = reason.SelectedItemPosition;
                visit.VisitStatus = position >= 0 && position < reasons.Length ? reasons[position] : VisitDetailStatus.Unknown;
            }
            visit.EndDate = DateTime.Now;
        }
    }
}
