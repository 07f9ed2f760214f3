using Android.Host;
using Android.Support.V7.App;
using IXRIVAN.Fragments.PaymentAndReception;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class PaymentChoiceTests
    {
        readonly ServerFixture _server;

        public PaymentChoiceTests(ServerFixture server) => _server = server;

        [Fact]
        public void Payment_choice_opens_a_withdrawal_payment_for_its_customer()
        {
            _server.SignInAndSync();
            App.Start("IXRIVAN.Activities.Main_Activity");
            // Nothing in the app shows the dialog yet; it is shown here as NewInstance(customerId) is meant to be.
            PaymentMultiChoiceDialogFragment.NewInstance(2).Show(((AppCompatActivity)ActivityManager.Top).SupportFragmentManager, "payment");
            Assert.Contains("fragment_payment_multi_withdraw", App.Do("screen"));

            var screen = App.Do("tap fragment_payment_multi_withdraw");
            Assert.Contains("IXRIVAN.Activities.ReceptionActivity", screen);
            Assert.Contains("reception_taraf_hesab TextView \"Maryam Ahmadi\"", screen);
            Assert.DoesNotContain("fragment_payment_multi_withdraw", screen);

            App.Do("type reception_naghd_price_val 33000", "tap btn_naghd_save", "type reception_description_value test withdrawal 17", "tap btn_reception_save");
            var c = Database.GetRecordCursor("SELECT Type, IDCustomer, Sum FROM WebPayment WHERE Description='test withdrawal 17'");
            Assert.True(c.MoveToFirst());
            Assert.Equal(3, c.GetInt(0));
            Assert.Equal(2, c.GetInt(1));
            Assert.Equal("33000", c.GetString(2));
            c.Close();
        }
    }
}
