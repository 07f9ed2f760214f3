/*
 * Runs the visitor tour screen on the synced tour data and follows each visit outcome into
 * VisitDetail and then into the replacement server's data.xml. The first test records a
 * not-ordered outcome with a description. The second saves pre-invoices, attaches one from the
 * invoice list and checks that its id becomes the visit's order. The upload is pushed by calling
 * Cache.SendScripts2Server in a loop until the expected text appears or 60 seconds pass.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class VisitTourTests
    {
        readonly ServerFixture _server;

        public VisitTourTests(ServerFixture server) => _server = server;

        [Fact]
        public void A_visit_outcome_is_saved_shown_again_and_reaches_the_server()
        {
            _server.SignInAndSync();
            var screen = App.Start("IXRIVAN.Activities.VisitorTourActivity");
            // The list shows the tour's entries and leaves out Noor wholesale.
            Assert.Contains("Weekly visit, Sepehr market", screen);
            Assert.Contains("Sepehr Market #", screen);
            Assert.DoesNotContain("Noor wholesale", screen);

            // The tour starts on a device whose calendar is not the Gregorian one.
            var culture = Thread.CurrentThread.CurrentCulture;
            // The culture is changed only around the tap that starts the tour and is restored at
            // once, so the later steps run under the usual culture.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            App.Do("tap visitTour_state");
            Thread.CurrentThread.CurrentCulture = culture;
            App.Do("row visitTour_items 0", "check Detail_notFactored", "select Detail_spinner 1",
                "type Detail_VisitorDescription come back on monday", "tap Detail_done");
            screen = App.Do("row visitTour_items 0");
            Assert.Contains("* item 1:", screen);
            Assert.Contains("come back on monday", screen);
            var c = Database.GetRecordCursor("SELECT VisitStatus FROM VisitDetail WHERE VisitId=1 AND HId=4");
            Assert.True(c.MoveToFirst());
            // A not-ordered visit with the reason picked in the spinner is stored with status 3.
            Assert.Equal(3, c.GetInt(0));
            c.Close();

            // Each round sends the pending scripts and sleeps 500 ms, and the loop gives up after
            // 60 seconds.
            var end = DateTime.Now.AddSeconds(60);
            while (!_server.Data.Contains("come back on monday") && DateTime.Now < end)
            {
                Cache.SendScripts2Server();
                Thread.Sleep(500);
            }
            Assert.Contains("[VisitorDesc]=N'come back on monday'", _server.Data);
            // The start date must be today in Gregorian yyyy-MM-dd form, even though the tour was
            // started under th-TH.
            Assert.Contains("UPDATE [Visit] Set [ST]='2' ,[StartDate]='" + DateTime.Now.ToString("yyyy-MM-dd ", System.Globalization.CultureInfo.InvariantCulture), _server.Data);
        }

        [Fact]
        public void Select_invoice_lists_the_visits_customers_final_pre_invoices_and_attaches_the_one_picked()
        {
            _server.SignInAndSync();
            App.Start("IXRIVAN.Activities.Main_Activity");
            // Makes three pre-invoices: a final one and a temporary one for the customer matched
            // by Mar, and a final one for Ham. The list must therefore filter both by customer and
            // by final state.
            foreach (var (customer, save) in new[] { ("Mar", "factorActivity_save"), ("Mar", "factorActivity_saveTemp"), ("Ham", "factorActivity_save") })
                App.Do("tap btn_main_pish_factor", "wait 1", "tap factorActivity_customer", "type fragment_dialog_edit " + customer,
                    "row fragment_dialog_edit 0", "tap fragment_dialog_ok", "rowtap mainFactorRecycler 0 Product_increase_v1", "tap " + save, "wait 1");
            var finals = ClsPishFactor.GetAll(FactorTypes.PishFactor, 2, true);

            App.Start("IXRIVAN.Activities.VisitorTourActivity");
            var screen = App.Do("row visitTour_items 1", "check Detail_factored", "tap Detail_selectFactor");
            Assert.Contains("IXRIVAN.Factor_List_Activity", screen);
            // Every row shown must belong to Maryam Ahmadi, and the number of rows must equal the
            // number of final pre-invoices that GetAll returned.
            Assert.Equal(finals.Count, Regex.Matches(screen, "factorslist_row_fullname TextView \"Maryam Ahmadi\"").Count);
            Assert.Equal(finals.Count, Regex.Matches(screen, "factorslist_row_fullname").Count);
            Assert.DoesNotContain("\"موقت\"", screen);

            Assert.Contains("الصاق فاکتور موفق بود", App.Do("row list_factors 0"));
            App.Do("tap Detail_done");
            var c = Database.GetRecordCursor("SELECT VisitStatus, OrderId FROM VisitDetail WHERE VisitId=1 AND HId=2");
            Assert.True(c.MoveToFirst());
            Assert.Equal(2, c.GetInt(0));
            // The first row of the list is taken to be finals[0], so the list and GetAll must
            // return the invoices in the same order.
            Assert.Equal(finals[0].Id, c.GetInt(1));
            c.Close();
            var end = DateTime.Now.AddSeconds(60);
            while (!_server.Data.Contains("[OrderID]='" + finals[0].Id + "'") && DateTime.Now < end)
            {
                Cache.SendScripts2Server();
                Thread.Sleep(500);
            }
            // The server update carries VisitST 2 together with the id of the attached invoice.
            Assert.Contains("[VisitST]='2' ,[OrderID]='" + finals[0].Id + "'", _server.Data);

            // Reopened and done again, the visit keeps its ordered status.
            App.Do("row visitTour_items 1", "tap Detail_done");
            c = Database.GetRecordCursor("SELECT VisitStatus FROM VisitDetail WHERE VisitId=1 AND HId=2");
            Assert.True(c.MoveToFirst());
            Assert.Equal(2, c.GetInt(0));
            c.Close();
        }
    }
}
