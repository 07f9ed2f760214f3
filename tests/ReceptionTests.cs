/*
 * Runs a receipt and a payment end to end. Each test enters cash and cheque items, saves, checks
 * the stored rows in SQLite, waits for the upload to reach the stub server's data.xml, and reopens
 * the saved document from its list. WaitFor polls a condition every 250 ms until it holds or the
 * time runs out, so an upload delay does not fail a test at once. Each test signs in first, so the
 * synced customers and balances are in place.
 */
using System;
using System.Threading;
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class ReceptionTests
    {
        readonly ServerFixture _server;

        public ReceptionTests(ServerFixture server) => _server = server;

        /// <summary>
        /// Returns true as soon as the condition holds. It returns false only when a check fails
        /// after the deadline, so the caller can pass its own failure message to Assert.True.
        /// </summary>
        static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(250);
            }
            return true;
        }

        [Fact]
        public void Receipt_with_cash_and_cheque_is_edited_saved_listed_reopened_and_uploaded()
        {
            _server.SignInAndSync();
            App.Start("IXRIVAN.Reception_Activity");
            // Saving with no items is refused with a zero-amount message.
            var screen = App.Do("row listCustomers 1", "tap btn_reception_save");
            Assert.Contains("مبلغ صفر", screen);
            // Adds 100,000 cash and a 250,000 cheque, then edits the first item to 150,000 cash.
            // The total is 150,000 + 250,000 = 400,000.
            App.Do("tap btn_add_naghd", "type reception_naghd_sandogh_code_val 01", "type reception_naghd_price_val 100000", "tap btn_naghd_save",
                "tap btn_add_check", "type reception_check_bank_name_val Melli", "type reception_check_serial_val 556677", "type reception_check_price_val 250000",
                "type reception_check_day_val 15", "type reception_check_month_val 10", "type reception_check_year_val 1405", "tap btn_Check_save",
                "rowtap reception_aghlam_list 0 list_rec_add_item_edit", "type reception_naghd_sandogh_code_val 01", "type reception_naghd_price_val 150000", "tap btn_naghd_save",
                "type reception_description_value test receipt 15", "tap btn_reception_save");
            var c = Database.GetRecordCursor("SELECT Sum, ISMovaghat FROM WebReception1 WHERE Description='test receipt 15'");
            Assert.True(c.MoveToFirst());
            Assert.Equal("400000", c.GetString(0));
            // Both columns are read as text, and a final save stores ISMovaghat as the string
            // false.
            Assert.Equal("false", c.GetString(1));
            c.Close();
            Assert.True(WaitFor(() => _server.Data.Contains("test receipt 15")), "receipt not uploaded");

            App.Start("IXRIVAN.Reception_List_Activity");
            screen = App.Do("screen");
            Assert.Contains("test receipt 15", screen);
            screen = App.Do("row reception_list_1_list 0");
            // The cheque's date shows as year/month/day.
            Assert.Contains("1405/10/15", screen);
            // A reopened receipt hides its save button.
            Assert.Contains("btn_reception_save Button \"\" invisible", screen);
        }

        [Fact]
        public void Payment_with_cash_and_cheque_is_saved_listed_and_uploaded()
        {
            _server.SignInAndSync();
            App.Start("IXRIVAN.Activities.Main_Activity");
            var screen = App.Do("tap btn_main_pardakht", "tap fragment_payment_multi_persons", "row listCustomers 0", "type reception_naghd_price_val 70000", "tap btn_naghd_save");
            // A new payment starts with today's Persian date, a numeric number and an HH:mm time.
            Assert.Contains("reception_date_value TextView \"" + new Classes.PersianCalendar(DateTime.Now).DateSH, screen);
            Assert.Matches("reception_number_value EditText \"\\d+\"(.|\n)*reception_time_value TextView \"\\d\\d:\\d\\d\"", screen);
            // A previous balance of 300,000 less the 70,000 cash payment gives 230,000.
            Assert.Contains("futurRem PersianTextView \"230,000\"\n  reception_receiption_previousRem PersianTextView \"300,000\"", screen);
            Assert.Contains("btn_reception_temp_save Button \"\" invisible", screen);
            App.Do("select reception_tabs 2", "type fragment_payment_check_serial 7788", "type fragment_payment_check_price 20000",
                "type fragment_payment_check_date_day 20", "type fragment_payment_check_date_month 11", "type fragment_payment_check_date_year 1405",
                "select fragment_payment_check_spinner_hesab 1", "tap fragment_payment_check_save",
                "type reception_description_value test payment 17", "tap btn_reception_save");
            var c = Database.GetRecordCursor("SELECT p.Sum, k.BankId FROM WebPayment p JOIN WebPaymentCheckSh k ON k.PaymentId=p.ID WHERE p.Description='test payment 17'");
            Assert.True(c.MoveToFirst());
            // 90,000 is the 70,000 cash plus the 20,000 cheque. Choosing spinner item 1 stores
            // BankId 2.
            Assert.Equal("90000", c.GetString(0));
            Assert.Equal(2, c.GetInt(1));
            c.Close();
            Assert.True(WaitFor(() => _server.Data.Contains("test payment 17")), "payment not uploaded");

            Assert.Contains("test payment 17", App.Do("tap btn_main_rpt_pardakht"));
            screen = App.Do("row receptionRecycler 0");
            Assert.Contains("btn_reception_save Button \"\" invisible", screen);
            // Reopened from the report, the payment hides its save button and its receipt card.
            Assert.Contains("reception_receiption_container CardView gone", screen);
        }
    }
}
