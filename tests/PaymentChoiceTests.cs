/*
 * Checks that the home payment buttons follow the signed-in user's payment rights, and that the
 * withdrawal choice leads through customer selection to a row saved in WebPayment. User 2 is set
 * only inside the try block, and finally restores user 1. The rest of the test, and the tests
 * after it, therefore run as the synced user.
 */
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class PaymentChoiceTests
    {
        readonly ServerFixture _server;

        public PaymentChoiceTests(ServerFixture server) => _server = server;

        [Fact]
        public void Payment_choice_opens_a_withdrawal_payment_and_the_home_payment_buttons_follow_the_payment_rights()
        {
            _server.SignInAndSync();
            try
            {
                // For user 2 both payment buttons render disabled.
                LoginInfo.SetUserAccID(2);
                var home = App.Start("IXRIVAN.Activities.Main_Activity");
                Assert.Contains("btn_main_pardakht Button \"\" disabled", home);
                Assert.Contains("btn_main_rpt_pardakht Button \"\" disabled", home);
            }
            finally
            {
                LoginInfo.SetUserAccID(1);
            }
            App.Start("IXRIVAN.Activities.Main_Activity");
            Assert.Contains("fragment_payment_multi_withdraw", App.Do("tap btn_main_pardakht"));

            // Picking a customer closes the choice dialog and opens the receipt screen for that
            // customer.
            var screen = App.Do("tap fragment_payment_multi_withdraw", "type prd_fWordList3 ahmadi", "row listCustomers 0");
            Assert.Contains("IXRIVAN.Activities.ReceptionActivity", screen);
            Assert.Contains("reception_taraf_hesab TextView \"Maryam Ahmadi\"", screen);
            Assert.DoesNotContain("fragment_payment_multi_withdraw", screen);

            App.Do("type reception_naghd_price_val 33000", "tap btn_naghd_save", "type reception_description_value test withdrawal 17", "tap btn_reception_save");
            var c = Database.GetRecordCursor("SELECT Type, IDCustomer, Sum FROM WebPayment WHERE Description='test withdrawal 17'");
            Assert.True(c.MoveToFirst());
            // The row stores type 3 for this withdrawal and customer 2, the one picked.
            Assert.Equal(3, c.GetInt(0));
            Assert.Equal(2, c.GetInt(1));
            Assert.Equal("33000", c.GetString(2));
            c.Close();
        }
    }
}
