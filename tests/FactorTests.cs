/*
 * Drives the invoice screen from the home screen for purchases, sales, drafts, receipts and
 * reprints. Each test then reads the saved invoice back from tblWebPishfactor3 through
 * ClsPishFactor. SaveInvoice enters a standard two-line invoice, and Last takes the row with the
 * largest ID, so no other invoice may be saved between the action and that read. AssertSent polls
 * the stub server's data.xml for the invoice's Guid. Printing is checked by writing a
 * bluetooth.txt that names a printer, then reading the .out file written for that address.
 */
using System;
using System.IO;
using System.Threading;
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class FactorTests
    {
        readonly ServerFixture _server;

        public FactorTests(ServerFixture server)
        {
            _server = server;
            server.SignInAndSync();
        }

        /// <summary>From the home screen: the invoice button, customer, one piece each of the first and last product, final save.</summary>
        static ClsPishFactor SaveInvoice(string button, string customer)
        {
            App.Start("IXRIVAN.Activities.Main_Activity");
            // Rows 0 and 4 of the product list are the first and last products, and each gets one
            // increase tap, which makes two lines. The waits let each screen settle before the
            // next step.
            App.Do("wait 1", "tap " + button, "wait 1", "tap factorActivity_customer", "type fragment_dialog_edit " + customer,
                "row fragment_dialog_edit 0", "tap fragment_dialog_ok",
                "rowtap mainFactorRecycler 0 Product_increase_v1", "rowtap mainFactorRecycler 4 Product_increase_v1",
                "tap factorActivity_save", "wait 1");
            // The saved invoice is found in the database, not on the screen.
            return Last();
        }

        static ClsPishFactor Last()
        {
            // The newest invoice is the one with the largest ID.
            var c = Database.GetRecordCursor("SELECT MAX(ID) FROM tblWebPishfactor3");
            c.MoveToFirst();
            var id = c.GetInt(0);
            c.Close();
            return new ClsPishFactor(id);
        }

        void AssertSent(ClsPishFactor factor)
        {
            // Up to 60 checks spaced 500 ms apart, about 30 seconds in all, before the assertion
            // fails.
            for (int i = 0; i < 60 && !_server.Data.Contains(factor.Guid.ToString()); i++)
                Thread.Sleep(500);
            Assert.Contains(factor.Guid.ToString(), _server.Data);
        }

        [Fact]
        public void A_purchase_invoice_is_refused_without_customer_or_lines_then_saved_and_sent()
        {
            App.Start("IXRIVAN.Activities.Main_Activity");
            // Saving at once is refused by the customer check first.
            var screen = App.Do("wait 1", "tap btn_main_buy", "tap factorActivity_save");
            Assert.Contains("طرف حساب فاکتور انتخاب نشده است!", screen);
            // With a customer chosen but no lines, the line check refuses the save.
            screen = App.Do("type fragment_dialog_edit Sep", "row fragment_dialog_edit 0", "tap fragment_dialog_ok", "tap factorActivity_save");
            Assert.Contains("اقلام فاکتور انتخاب نشده است", screen);

            var factor = SaveInvoice("btn_main_buy", "Sep");
            Assert.Equal(FactorTypes.Buy, factor.FactorType);
            Assert.Equal(2, factor.Items.Count);
            // 138,000 is 18,000 for the first product plus 120,000 for the last, the same prices
            // the sale tests below show.
            Assert.Equal(138000m, factor.Sum);
            AssertSent(factor);
        }

        [Fact]
        public void A_sale_takes_lines_found_by_name_code_groups_and_a_subgroup_in_list_and_grid_view_and_is_sent()
        {
            App.Start("IXRIVAN.Activities.Main_Activity");
            App.Do("wait 1", "tap btn_main_sell", "wait 1", "tap factorActivity_customer", "type fragment_dialog_edit Ham",
                "row fragment_dialog_edit 0", "tap fragment_dialog_ok");
            Assert.Contains("\"Salted nuts 250g\"", App.Do("type Factor_Products_Search nuts"));
            // Adds one line found by name and one found by code 1002. It then clears the search,
            // switches to grid view and opens a group from the drawer.
            App.Do("rowtap mainFactorRecycler 0 Product_increase_v1", "type Factor_Products_Search 1002", "rowtap mainFactorRecycler 0 Product_increase_v1",
                "type Factor_Products_Search ", "tap Factor_Products_ViewMode", "menu FactorProduct_GroupDrawer", "row recyclerView 1");
            // After a product from the chosen group is added, a product from outside that group
            // must not be listed.
            Assert.DoesNotContain("Cola 330ml", App.Do("rowtap mainFactorRecycler 0 middleFragment_IncreaseButton"));
            var screen = App.Do("row recyclerView 0", "tap Factor_Products_ViewMode", "row recyclerView 1");
            Assert.Contains("CaplName PersianTextView \"Orange juice 1L\"", screen);
            Assert.DoesNotContain("Cola 330ml", screen);
            App.Do("rowtap mainFactorRecycler 0 CplPlus", "row recyclerView 0", "tap Factor_Products_ViewMode", "tap factorActivity_save", "wait 1");

            var factor = Last();
            // Four lines: two from the searches, one added in grid view and one added in list
            // view.
            Assert.Equal(4, factor.Items.Count);
            Assert.Equal(208000m, factor.Sum);
            AssertSent(factor);
        }

        [Fact]
        public void The_receipt_page_first_shown_has_the_customer_the_invoice_sum_and_the_balances()
        {
            // Customer 1's balance is read before the sale, so the expected balances follow
            // whatever the sync stored.
            var before = new ClsHesabTree(HesabTypes.Customers, 1).Account;
            App.Start("IXRIVAN.Activities.Main_Activity");
            var screen = App.Do("wait 1", "tap btn_main_sell", "wait 1", "tap factorActivity_customer", "type fragment_dialog_edit Ham",
                "row fragment_dialog_edit 0", "tap fragment_dialog_ok", "rowtap mainFactorRecycler 0 Product_increase_v1", "select factorActivity_tabs 2");
            Assert.Contains("reception_taraf_hesab TextView \"Hamid Karimi\"", screen);
            Assert.Contains("reception_factor_sum PersianTextView \"18,000\"", screen);
            Assert.Contains("reception_receiption_previousRem PersianTextView \"" + before.ToString("N0") + "\"", screen);
            // The future balance is the previous one plus the 18,000 of the unsaved one-line sale.
            // For example, a previous balance of 1,000,000 shows as 1,018,000.
            Assert.Contains("reception_receiption_futurRem PersianTextView \"" + (before + 18000).ToString("N0") + "\"", screen);
        }

        [Fact]
        public void A_draft_sale_reopened_from_its_report_is_finished_and_sent()
        {
            App.Start("IXRIVAN.Activities.Main_Activity");
            App.Do("wait 1", "tap btn_main_sell", "wait 1", "tap factorActivity_customer", "type fragment_dialog_edit Sep", "row fragment_dialog_edit 0",
                "tap fragment_dialog_ok", "rowtap mainFactorRecycler 0 Product_increase_v1", "tap factorActivity_saveTemp", "wait 1");
            // Saving through the temporary button leaves the draft flag set.
            Assert.True(Last().IsTemp);
            // The draft is reopened from the sales report, given the last product and saved as
            // final.
            App.Do("tap btn_main_rpt_sell", "row list_factors 0", "rowtap mainFactorRecycler 4 Product_increase_v1", "tap factorActivity_save", "wait 1");

            var factor = Last();
            Assert.False(factor.IsTemp);
            // The finished draft holds 18,000 + 120,000 = 138,000.
            Assert.Equal(138000m, factor.Sum);
            AssertSent(factor);
        }

        [Fact]
        public void A_sale_invoice_is_listed_under_its_report_and_reopens_with_its_lines_and_kind_only_to_be_reprinted()
        {
            // The output file is named after the address in bluetooth.txt, with its colons
            // replaced by dashes.
            var printed = Path.Combine(DataFolder.Path, "bluetooth-00-11-22-33-44-66.out");
            File.WriteAllText(Path.Combine(DataFolder.Path, "bluetooth.txt"), "00:11:22:33:44:66 Printer\n");
            var factor = SaveInvoice("btn_main_sell", "Ham");
            App.Start("IXRIVAN.Activities.Main_Activity");
            var screen = App.Do("wait 1", "tap btn_main_rpt_sell");
            Assert.Contains("\"" + factor.Id2 + "\"", screen);
            Assert.Contains("\"138,000\"", screen);
            // The same invoice must not be listed in the other report.
            Assert.DoesNotContain("\"" + factor.Id2 + "\"", App.Do("back", "tap btn_main_rpt_pish_factor"));

            screen = App.Do("back", "tap btn_main_rpt_sell", "row list_factors 0");
            Assert.Contains("فاکتور فروش " + factor.Id2, screen);
            Assert.Contains("Salted nuts 250g", screen);
            Assert.Contains("footerCountAmount PersianTextView \"2\"", screen);
            // A reopened invoice shows no product list and hides the draft button.
            Assert.DoesNotContain("mainFactorRecycler", screen);
            Assert.Contains("factorActivity_saveTemp PersianButton \"\" invisible", screen);

            // Deleting the output first proves that the print comes from this save tap.
            File.Delete(printed);
            App.Do("tap factorActivity_save");
            Assert.Contains("Invoice " + factor.Id2 + " ", File.ReadAllText(printed));
        }

        [Fact]
        public void A_final_invoice_is_printed_to_the_bluetooth_printer_with_its_own_number()
        {
            File.WriteAllText(Path.Combine(DataFolder.Path, "bluetooth.txt"), "00:11:22:33:44:66 Printer\n");
            var factor = SaveInvoice("btn_main_sell", "Ham");
            var printed = File.ReadAllText(Path.Combine(DataFolder.Path, "bluetooth-00-11-22-33-44-66.out"));
            Assert.Contains("Invoice " + factor.Id2 + " ", printed);
            // The last product's line shows quantity 1 and 120,000 as both the unit price and the
            // line total.
            Assert.Contains("2 Salted nuts 250g 1 x 120,000 120,000", printed);
        }
    }
}
