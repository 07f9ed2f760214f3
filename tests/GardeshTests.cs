using System.IO;
using Android.Host;
using Android.Widget;
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class GardeshTests
    {
        public GardeshTests(ServerFixture server)
        {
            server.SignInAndSync();
        }

        [Fact]
        public void A_long_tap_on_a_customer_opens_its_ledger_with_totals_and_a_long_tap_on_an_entry_prints_it()
        {
            App.Start("IXRIVAN.Customer_List_Activity");
            var screen = App.Do("type prd_fWordList3 karimi", "longtap customers_parent");
            Assert.Contains("IXRIVAN.Activities.RptSanadDetActivity", screen);
            Assert.Contains("totalDebitTv TextView \"1,750,000\"", screen);
            Assert.Contains("totalCreditTv TextView \"500,000\"", screen);
            Assert.Contains("rptSanadHeaderCount TextView \"2\"", screen);
            Assert.Contains("type TextView \"دریافت (502)\"", screen);

            // A tap opens the invoice's lines; a long tap asks, then prints the entry with the ledger template.
            Assert.Contains("sfiFactorAghlamTxtName TextView \"Orange juice 1L\"", App.Do("row gardeshRecycler 0"));
            File.WriteAllText(Path.Combine(DataFolder.Path, "bluetooth.txt"), "00:11:22:33:44:77 Printer\n");
            var output = Path.Combine(DataFolder.Path, "bluetooth-00-11-22-33-44-77.out");
            Assert.Contains("1402/12/01 فروش (501) چاپ شود؟", App.Do("longtap date"));
            App.Do("dialog negative");
            Assert.False(File.Exists(output));
            App.Do("longtap date", "dialog positive");
            var printed = File.ReadAllText(output);
            Assert.Contains("STATEMENT Hamid Karimi  1402/12/01 - 1402/12/01", printed);
            Assert.Contains("  Orange juice 1L 20*45,000", printed);

            // Nothing in the app shows the older RPT_SanadDet_Adapter; it is hosted here on the ledger layout,
            // whose totals it fills.
            var activity = ActivityManager.Top;
            activity.SetContentView(Resource.Layout.rpt_sanad_det);
            activity.FindViewById<ListView>(Resource.Id.rpt_sanad_det_list).Adapter = new RPT_SanadDet_Adapter(activity, ClsGardeshHesab.GetAll(1, 1), IXRIVAN.Enum.Sort.Date);
            screen = App.Do("wait 1");
            Assert.Contains("RPT_SanadDet_Summery_Debit_TextView_Price TextView \"1,750,000\"", screen);
            Assert.Contains("RPT_SanadDet_Summery_Count_TextView_Sum TextView \"2\"", screen);

            // Two duty lines of one invoice get no single duty footer, so both stay as lines.
            screen = App.Do("start IXRIVAN.Activities.RptSanadDetActivity CustomerID=3 HesabType=1", "row gardeshRecycler 0");
            Assert.Contains("sfiFactorAghlamTxtSum TextView \"30,000\"", screen);
            Assert.Contains("sfiFactorAghlamTxtSum TextView \"20,000\"", screen);
        }
    }
}
