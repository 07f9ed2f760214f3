/*
 * Checks the two start-up gates. The activation screen needs the web-service user and password,
 * and the user login screen needs a code and password from the synced users. Clearing LoginInfo or
 * the stored user id before App.Start decides which screen the app opens on.
 */
using IXRIVAN.DAL;
using Xunit;

namespace IXRIVAN.Tests
{
    [Collection("server")]
    public class StartTests
    {
        /// <summary>
        /// The fixture is taken only so that the server is running and IXRIVAN_SERVER is set.
        /// </summary>
        public StartTests(ServerFixture server) { }

        [Fact]
        public void Activation_refuses_a_wrong_password_and_keeps_the_right_one()
        {
            LoginInfo.UserName = "";
            App.Start();
            var screen = App.Do("wait 7");
            Assert.Contains("IXRIVAN.Transfer_Key_Activity", screen);

            // A wrong password keeps the activation screen open and leaves UserName empty.
            screen = App.Do("type transfer_key_u_name demo", "type transfer_key_password wrong", "tap btn_transfer_key_save");
            Assert.Contains("IXRIVAN.Transfer_Key_Activity", screen);
            Assert.Equal("", LoginInfo.UserName);

            screen = App.Do("type transfer_key_password demo123", "tap btn_transfer_key_save");
            Assert.Contains("IXRIVAN.User_login_Activity", screen);
            Assert.Equal("demo", LoginInfo.UserName);
        }

        [Fact]
        public void User_login_refuses_a_wrong_code_and_a_later_start_skips_it()
        {
            // A test that signed in before keeps the user id in LoginInfo as well as in the settings.
            LoginInfo.SetUserAccID(0);
            ClsSetting.DeleteUserAccId();
            App.Start();
            var screen = App.Do("wait 7");
            Assert.Contains("IXRIVAN.User_login_Activity", screen);

            // The first tap also starts the sync that brings the users.
            screen = App.Do("type user_login_code 101", "type user_login_pass 9", "tap user_login_btn_ok");
            Assert.Contains("IXRIVAN.User_login_Activity", screen);
            // Waits one second at a time, up to 60 times, until the sync has stored user 101 with
            // password 1111.
            for (int i = 0; i < 60 && new ClsUser("101", "1111").Id <= 0; i++)
                App.Do("wait 1");

            screen = App.Do("type user_login_pass 1111", "tap user_login_btn_ok");
            Assert.True(screen.Contains("IXRIVAN.Activities.Main_Activity"), screen);
            Assert.Equal(1, LoginInfo.GetUserAccId());
            var c = Database.GetRecordCursor("SELECT Pass FROM User_ WHERE Code='101'");
            c.MoveToFirst();
            // The stored password must not hold the plain text that was typed.
            Assert.DoesNotContain("1111", c.GetString(0));
            c.Close();

            // With the user id now kept, a restart goes straight to the main screen.
            App.Start();
            Assert.Contains("IXRIVAN.Activities.Main_Activity", App.Do("wait 7"));
        }
    }
}
