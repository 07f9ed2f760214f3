/*
 * Drives the customer list, ledger and customer detail screens through App.Start and App.Do, which
 * return the current screen as text for the assertions to search. It also reads and saves
 * ClsCustomerDetail directly. Each instance gets the shared ServerFixture and calls SignInAndSync
 * in its constructor, so the synced customers and ledger rows exist before any screen opens. The
 * phone-edit test then polls the stub server's data.xml until the uploaded change appears.
 */
using System;
using System.Threading;
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    /// <summary>
    /// Membership in the "server" collection supplies the ServerFixture that this class shares with
    /// the other server classes, including its stub service and data.xml.
    /// </summary>
    [Collection("server")]
    public class CustomerTests
    {
        readonly ServerFixture _server;

        public CustomerTests(ServerFixture server)
        {
            _server = server;
            // Runs before every test. After the first full sync it only resets the user id to 1,
            // so a test that switched users does not carry that user into this one.
            server.SignInAndSync();
        }

        [Fact]
        public void Customer_list_shows_the_visitors_customers_searches_and_picks_one()
        {
            var screen = App.Start("IXRIVAN.Customer_List_Activity");
            Assert.Contains("Hamid Karimi", screen);
            Assert.Contains("1,250,000 بدهکار", screen);
            Assert.Contains("300,000 بستانکار", screen);
            // The list holds only the visitor's customers, so a synced customer outside that set
            // must not show.
            Assert.DoesNotContain("Noor Wholesale", screen);

            screen = App.Do("type prd_fWordList3 karimi");
            Assert.Contains("Hamid Karimi", screen);
            Assert.DoesNotContain("Maryam Ahmadi", screen);
            // An empty search brings the filtered-out customer back.
            Assert.Contains("Maryam Ahmadi", App.Do("type prd_fWordList3 "));

            // The ledger with no customer opens the list in select mode; the picked row comes back.
            screen = App.Do("start IXRIVAN.RPT_Sanad_Det_Activity", "type prd_fWordList3 karimi", "row listCustomers 0");
            Assert.Contains("IXRIVAN.RPT_Sanad_Det_Activity", screen);
            Assert.Contains("فروش (501)", screen);
        }

        [Fact]
        public void Ledger_shows_the_customers_rows_with_totals_and_searches()
        {
            App.Start("IXRIVAN.Customer_List_Activity");
            // Passing CustomerID=2 opens the ledger for that customer directly instead of in
            // select mode.
            var screen = App.Do("start IXRIVAN.RPT_Sanad_Det_Activity CustomerID=2");
            Assert.Contains("IXRIVAN.RPT_Sanad_Det_Activity", screen);
            Assert.Contains("list_javaheReport_totalDebit TextView \"200,000\"", screen);
            Assert.Contains("list_javaheReport_totalCredit TextView \"500,000\"", screen);
            // The balance of 300,000 is the 500,000 credit total less the 200,000 debit total, so
            // it is shown with the credit suffix.
            Assert.Contains("300,000 بس", screen);

            // A row switches to the detail rows, whose balances come from the server.
            screen = App.Do("row rpt_sanad_det_list 0");
            Assert.Contains("Potato chips 100g", screen);
            Assert.Contains("300,000 بس", screen);

            screen = App.Do("type editText_search_sanad_det_rpt Cheque");
            Assert.DoesNotContain("Potato chips", screen);
            // The cheque search drops the product row and leaves a count of 1.
            Assert.Contains("list_javaheReport_count TextView \"1\"", screen);
        }

        [Fact]
        public void Customer_detail_saves_an_edited_phone_and_sends_it()
        {
            App.Start("IXRIVAN.Customer_List_Activity");
            var screen = App.Do("start IXRIVAN.Activities.CustomerDetailActivity customerId=2");
            Assert.Contains("35.720;51.410", screen);

            // Tapping the phone field opens an edit dialog. The final wait gives the save time to
            // finish before the screen is captured.
            screen = App.Do("tap customerDetail_tel1", "type fragment_dialog_edit 021-99990000", "tap fragment_dialog_ok", "wait 2");
            Assert.Contains("021-99990000", screen);
            // A new ClsCustomerDetail reads the row back from SQLite, which shows the phone was
            // stored and not only displayed.
            Assert.Equal("021-99990000", new ClsCustomerDetail(2).Tel1);
            var end = DateTime.Now.AddSeconds(30);
            // The upload runs in the background, so data.xml is checked every 250 ms for up to 30
            // seconds. The assertion below reports the failure if the value never arrives.
            while (!_server.Data.Contains("[TEL1]=N'021-99990000'") && DateTime.Now < end)
                Thread.Sleep(250);
            Assert.Contains("[TEL1]=N'021-99990000'", _server.Data);
        }

        [Fact]
        public void A_saved_special_customer_stays_special()
        {
            // Works on customer 4 through the data layer alone, with no screen involved.
            var customer = new ClsCustomerDetail(4);
            customer.IsSpecial = true;
            customer.Save();
            Assert.True(new ClsCustomerDetail(4).IsSpecial);
            // Clears the flag again, so the shared SQLite file keeps its earlier value for the
            // other tests.
            customer.IsSpecial = false;
            customer.Save();
        }
    }
}
