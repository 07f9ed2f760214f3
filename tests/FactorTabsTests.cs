/*
 * Drives the tabbed invoice screen through host commands, then checks the saved row in
 * tblWebPishfactor3 and the replacement server's data.xml. Each test starts the app, opens
 * Factor_Activity with a FactorType extra, adds lines and saves from the header tab. It then reads
 * back the invoice with the highest ID and waits until that invoice's GUID reaches the server.
 */
using System.Threading;
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    /// <summary>The older tabbed invoice screen (Activities.Factor_Activity) started by name.</summary>
    [Collection("server")]
    public class FactorTabsTests
    {
        readonly ServerFixture _server;

        public FactorTabsTests(ServerFixture server)
        {
            _server = server;
            // Every test needs user 1 signed in, but the shared fixture runs the full sync only on
            // its first call.
            server.SignInAndSync();
        }

        /// <summary>
        /// The invoice just saved is taken to be the one with the highest ID.
        /// </summary>
        static ClsPishFactor Last()
        {
            var c = Database.GetRecordCursor("SELECT MAX(ID) FROM tblWebPishfactor3");
            c.MoveToFirst();
            var id = c.GetInt(0);
            c.Close();
            return new ClsPishFactor(id);
        }

        void AssertSent(ClsPishFactor factor)
        {
            // Re-reads data.xml up to 60 times at 500 ms, about 30 seconds, before the final
            // assert.
            for (int i = 0; i < 60 && !_server.Data.Contains(factor.Guid.ToString()); i++)
                Thread.Sleep(500);
            Assert.Contains(factor.Guid.ToString(), _server.Data);
        }

        [Fact]
        public void A_sale_gets_its_line_from_the_line_screen_and_is_saved_once_from_the_header_tab()
        {
            App.Start("IXRIVAN.Activities.Main_Activity");
            App.Do("start IXRIVAN.Activities.Factor_Activity FactorType=3", "wait 1", "row listCustomers 1", "row listCustomers 1",
                "select android:tabhost 2", "tap factor_items_btn_add_prd2_factor", "type factordet_prd_code_value 1002",
                "type factordet_qt1_value 3", "tap btn_save_factor_det", "wait 1");
            var screen = App.Do("select android:tabhost 3");
            // Quantity 3 of product 1002 gives a total of 54,000, which is 18,000 a unit.
            Assert.Contains("\"54,000\"", screen);
            // The description is typed, then the test moves to tab 2 and back to tab 3, so the
            // save also checks that the text survives a tab change.
            App.Do("wait 1", "type factor_header_factor_description_value deliver at noon", "select android:tabhost 2", "select android:tabhost 3");
            App.Do("wait 1", "tap factor_header_btn_factor_save", "wait 1");

            var factor = Last();
            Assert.False(factor.IsTemp);
            Assert.Equal(FactorTypes.Sell, factor.FactorType);
            Assert.Equal(54000m, factor.Sum);
            Assert.Equal("deliver at noon", factor.Description);
            // Exactly one row with this GUID shows that the tab switches and the save stored the
            // invoice only once.
            var c = Database.GetRecordCursor("SELECT COUNT(*) FROM tblWebPishfactor3 WHERE GUID='" + factor.Guid + "'");
            c.MoveToFirst();
            Assert.Equal(1, c.GetInt(0));
            c.Close();
            AssertSent(factor);
        }

        [Fact]
        public void A_pre_invoice_made_on_the_products_tab_keeps_its_lines_on_the_other_tabs()
        {
            // The view mode is saved before the app starts, and the Plus taps below act on product
            // rows shown in that mode.
            new ClsSetting("DefaultViewMode", "LargeGrid").Save();
            App.Start("IXRIVAN.Activities.Main_Activity");
            App.Do("start IXRIVAN.Activities.Factor_Activity FactorType=400", "wait 1", "row listCustomers 0",
                "select android:tabhost 0", "wait 1", "rowtap product_recycler 3 Plus", "wait 1", "rowtap product_recycler 3 Plus", "wait 1");
            // Two Plus taps on row 3 give quantity 2, shown on the lines tab as 2*120,000=240,000.
            Assert.Contains("\"2*120,000=240,000\"", App.Do("select android:tabhost 1"));
            App.Do("select android:tabhost 2", "wait 1", "tap factor_header_btn_factor_save", "wait 1");

            var factor = Last();
            Assert.False(factor.IsTemp);
            Assert.Equal(FactorTypes.PishFactor, factor.FactorType);
            Assert.Equal(240000m, factor.Sum);
            AssertSent(factor);
        }
    }
}
