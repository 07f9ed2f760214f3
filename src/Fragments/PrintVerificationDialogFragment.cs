using System;
using Android.App;
using Android.OS;
using IXRIVAN.Classes;
using IXRIVAN.DAL;

namespace IXRIVAN.Fragments
{
    /// <summary>
    /// Asks to confirm printing one ledger entry (a long tap on a RptSanadDetAdapter row). Print
    /// fills the itemised ledger template (ClsSanadDetTemp.GetTafsilPrintStyle) with the entry and
    /// the account's name, and sends it through Classes.Printer.
    /// </summary>
    internal class PrintVerificationDialogFragment : Android.Support.V4.App.DialogFragment
    {
        private ClsGardeshHesab item;
        private int hId;
        private HesabTypes hType;

        public static PrintVerificationDialogFragment NewInstance(ClsGardeshHesab item, int hId, HesabTypes hType)
        {
            var fragment = new PrintVerificationDialogFragment();
            fragment.item = item;
            fragment.hId = hId;
            fragment.hType = hType;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Android.Support.V7.App.AlertDialog.Builder(Activity)
                .SetTitle("چاپ")
                .SetMessage(item.DateSh + " " + item.AutoDescriptionShort + " چاپ شود؟")
                .SetPositiveButton("چاپ", (s, e) => Print())
                .SetNegativeButton("انصراف", (s, e) => { })
                .Create();
        }

        private void Print()
        {
            try
            {
                var name = new ClsHesabTree(hType, hId).Name;
                new Printer(ClsSanadDetTemp.GetTafsilPrintStyle(new[] { item }, (int)item.Debit, (int)item.Credit, name)).Print();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
    }
}
