/*
 * Drives the app's account lists through the shared server fixture. Each test signs in and syncs,
 * starts an activity, sends App.Do commands and reads the text dump that each command returns.
 * Value pulls one widget's quoted text out of that dump. The two tests check the same bank data
 * twice: once through the main-screen lists and once through HesabListActivity started by name.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace IXRIVAN.Tests
{
    /// <summary>
    /// Shares one ServerFixture with the other classes in the "server" collection, which xUnit runs
    /// one after another rather than in parallel.
    /// </summary>
    [Collection("server")]
    public class AccountListTests
    {
        readonly ServerFixture _server;

        public AccountListTests(ServerFixture server) => _server = server;

        /// <summary>
        /// Matches the id, a space, one token without spaces, a space and a quoted string, and
        /// returns the string, so lst_itm_blanc_count TextView "2" gives "2". With no match it
        /// returns an empty string, and the id goes into the pattern unescaped.
        /// </summary>
        static string Value(string screen, string id) => Regex.Match(screen, id + @" \S+ ""([^""]*)""").Groups[1].Value;

        [Fact]
        public void Home_banks_and_cash_boxes_list_the_users_accounts_with_count_and_total_and_a_row_opens_the_ledger()
        {
            _server.SignInAndSync();
            Assert.Contains("<Name>Bank Mellat 0202-556677</Name>", _server.Data);
            App.Start("IXRIVAN.Activities.Main_Activity");

            var screen = App.Do("tap btn_main_banks");
            Assert.Contains("IXRIVAN.Hesab_List_Activity", screen);
            Assert.Contains("Bank Melli 0101-223344", screen);
            Assert.Contains("Bank Mellat 0202-556677", screen);
            Assert.Equal("2", Value(screen, "lst_itm_blanc_count"));
            Assert.Equal("47,500,000", Value(screen, "lst_itm_blanc_rem"));

            // User 101 has no stored cash box access setting, so every cash box is listed.
            screen = App.Do("back", "tap btn_main_sandoghs");
            Assert.Contains("Main cash box", screen);
            Assert.Contains("Van 1 cash box", screen);
            Assert.Equal("2", Value(screen, "lst_itm_blanc_count"));
            Assert.Equal("3,650,000", Value(screen, "lst_itm_blanc_rem"));

            // Row 0 of the cash box list opens the older ledger screen, and its debit total comes
            // from the synced data.
            screen = App.Do("row hesab_list_1_list 0");
            Assert.Contains("IXRIVAN.RPT_Sanad_Det_Activity", screen);
            Assert.Equal("500,000", Value(screen, "list_javaheReport_totalDebit"));
        }

        [Fact]
        public void HesabListActivity_started_by_name_lists_the_type_filters_and_opens_the_ledger()
        {
            _server.SignInAndSync();
            App.Start("IXRIVAN.Activities.Main_Activity");

            // HesabType=5 opens the bank list, so the count and total must match what the banks
            // button showed in the other test.
            var screen = App.Do("start IXRIVAN.Activities.HesabListActivity HesabType=5");
            Assert.Contains("title=\"لیست بانک ها\"", screen);
            Assert.Equal("2", Value(screen, "aHome_hesabCount"));
            Assert.Equal("47,500,000", Value(screen, "aHome_remCal"));

            screen = App.Do("type action_filter Melli");
            Assert.DoesNotContain("Bank Mellat", screen);
            Assert.Equal("1", Value(screen, "aHome_hesabCount"));
            // Melli alone holds 35,000,000 of the 47,500,000, so the filter drops Mellat's
            // 12,500,000 and the count falls from 2 to 1.
            Assert.Equal("35,000,000", Value(screen, "aHome_remCal"));

            screen = App.Do("row hesabRecyclerList 0");
            Assert.Contains("IXRIVAN.Activities.RptSanadDetActivity", screen);
            Assert.Equal("800,000", Value(screen, "totalDebitTv"));
        }
    }
}
