/*
 * Checks that sorts chosen on the settings screen reorder the customer list, and the product list
 * along with its search. It also checks that the calendar and test screens start. Sort choices are
 * kept in the ixrivan.ixrivan shared preferences, so each sort test removes its key in finally.
 * Otherwise the order would carry into later tests that share the same data folder.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class SettingsTests
    {
        readonly ServerFixture server;
        public SettingsTests(ServerFixture server) { this.server = server; }

        [Fact]
        public void A_sort_chosen_in_settings_orders_the_customer_list()
        {
            server.SignInAndSync();
            try
            {
                App.Start("IXRIVAN.Activities.SettingsActivity");
                var screen = App.Do("select tabs 1");
                // Name ascending is selected while no sort has been saved.
                Assert.Contains("nameAsc PersianRadioButton [x]", screen);
                App.Do("check codeDesc", "back");

                screen = App.Start("IXRIVAN.Customer_List_Activity");
                // Codes are parsed as long, so the order compared against a descending copy is
                // numeric, not textual.
                var codes = Regex.Matches(screen, "customers_list_layout_code PersianTextView \"(\\d+)\"")
                    .Cast<Match>().Select(m => long.Parse(m.Groups[1].Value)).ToList();
                // The order check needs at least two codes to mean anything. The screen text
                // becomes the failure message.
                Assert.True(codes.Count >= 2, screen);
                Assert.Equal(codes.OrderByDescending(c => c), codes);
            }
            finally
            {
                Application.Context.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).Edit().Remove("customerSort").Commit();
            }
        }

        [Fact]
        public void The_home_product_list_and_its_search_follow_the_sort_chosen_in_settings()
        {
            server.SignInAndSync();
            try
            {
                App.Start("IXRIVAN.Activities.SettingsActivity");
                App.Do("select tabs 2", "check fragment_settings_products_check_price_desc", "back");
                App.Start("IXRIVAN.Product_List_Activity");
                // Highest price first. The search for "at" keeps the same order among the two
                // matches.
                Assert.Equal(new[] { "Salted nuts 250g", "Orange juice 1L", "Potato chips 100g", "Cola 330ml", "Mineral water 1.5L #" }, Names(App.Do("wait 1")));
                Assert.Equal(new[] { "Potato chips 100g", "Mineral water 1.5L #" }, Names(App.Do("type prd_fWordList3 at")));
            }
            finally
            {
                Application.Context.GetSharedPreferences("ixrivan.ixrivan", FileCreationMode.Private).Edit().Remove("productSort").Commit();
            }
        }

        /// <summary>
        /// Returns the product names in the order they appear on the screen.
        /// </summary>
        static string[] Names(string screen) => Regex.Matches(screen, "product_list_name TextView \"([^\"]+)\"")
            .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void The_calendar_shows_this_month()
        {
            server.SignInAndSync();
            var cal = new System.Globalization.PersianCalendar();
            var screen = App.Start("IXRIVAN.Activities.CalendarActivity");
            // The title ends with the current Persian year.
            Assert.Contains(" " + cal.GetYear(DateTime.Now) + "\"", screen);
            // Rows are numbered from 0, so the last day of an N-day month is row N-1, for example
            // row 29 for a 30-day month.
            Assert.Contains("row " + (cal.GetDaysInMonth(cal.GetYear(DateTime.Now), cal.GetMonth(DateTime.Now)) - 1) + ":", screen);
            Assert.Contains("(امروز)", screen);
        }

        [Fact]
        public void The_test_screen_starts_by_name()
        {
            server.SignInAndSync();
            var screen = App.Start("IXRIVAN.test_Activity");
            Assert.Contains("activity: IXRIVAN.test_Activity", screen);
            // The test screen opens with its login code field.
            Assert.Contains("user_login_code EditText", screen);
        }
    }
}
