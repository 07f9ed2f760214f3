/*
 * Checks the product list, its search and its picture screen, and the product detail dialog opened
 * from the invoice screen. It also checks that depot and special-product access follow the
 * signed-in user. The first test reloads the cache so prices and stock come from the synced
 * tables. The second switches LoginInfo's user id and restores user 1 in finally.
 */
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class ProductTests
    {
        readonly ServerFixture _server;

        public ProductTests(ServerFixture server) => _server = server;

        [Fact]
        public void Product_list_shows_prices_and_own_depot_stock_searches_and_opens_picture_and_detail()
        {
            _server.SignInAndSync();
            // Reloads the cache even if the fixture already synced, because SignInAndSync returns
            // early after its first run.
            Cache.LoadAllData().Wait();

            App.Start("IXRIVAN.Product_List_Activity");
            var screen = App.Do("wait 1");
            Assert.Contains("\"Orange juice 1L\"", screen);
            Assert.Contains("Retail: 45,000   Wholesale: 42,750", screen);
            // User 101 sees the stock of his depot 1 only (120 of the 144 in both depots).
            Assert.Contains("موجودی:120\"", screen);

            screen = App.Do("type prd_fWordList3 cola");
            Assert.Contains("Cola 330ml", screen);
            Assert.DoesNotContain("Orange juice", screen);

            // Tapping a row's image opens the full-screen picture screen with that product's image
            // path.
            screen = App.Do("rowtap list_products 0 product_list_image", "wait 2");
            Assert.Contains("IXRIVAN.product_full_screen_img_Activity", screen);
            Assert.Contains("Pic_PRD/prd2.png", screen);

            // The detail dialog opens from a product's picture on the invoice screen.
            App.Start("IXRIVAN.Activities.Main_Activity");
            // Tapping a product's picture on the sale screen opens the detail dialog.
            screen = App.Do("tap btn_main_sell", "rowtap mainFactorRecycler 0 productImage");
            Assert.Contains("ProductDetailDialogFragment", screen);
            Assert.Contains("Txt_name PersianTextView \"Cola 330ml\"", screen);
            Assert.Contains("Txt_sell8 PersianTextView \"16,740\"", screen);
            Assert.Contains("Txt_v2Name PersianTextView \"Box\"", screen);
            Assert.Contains("Txt_v2Qt PersianTextView \"24\"", screen);
        }

        [Fact]
        public void Depot_and_special_product_access_are_read_again_for_the_signed_in_user()
        {
            _server.SignInAndSync();
            try
            {
                // Read before any user is signed in (as the sync after a refused login does).
                LoginInfo.SetUserAccID(0);
                // With no user signed in, both access flags read true.
                Assert.True(Information.Dastrasi_AllDepots);
                Assert.True(Information.Dastrasi_KalaBekhosos);

                LoginInfo.SetUserAccID(2);
                // After the switch to user 2, both flags must be read again and give that user's
                // values, not the ones read a moment earlier.
                Assert.False(Information.Dastrasi_AllDepots);
                Assert.False(Information.Dastrasi_KalaBekhosos);
            }
            finally
            {
                LoginInfo.SetUserAccID(1);
            }
        }
    }
}
