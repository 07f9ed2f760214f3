/*
 * Checks a user code and password and reports the outcome to the caller. A tap builds a ClsUser
 * from the Text.FixString-normalised code and password, and an Id above 0 counts as a match. A
 * match is stored through LoginInfo.SetUserAccID, and the activity finishes with Result.Ok.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace IXRIVAN
{
    [Activity(Label = "ورود کاربر", MainLauncher = false, Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar")]
    public class User_login_Activity : Activity
    {
        private Button _user_login_btn_ok;
        private EditText _user_login_code;
        private EditText _user_login_pass;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(2130903066);
            _user_login_btn_ok = (Button)FindViewById(2131099864);
            _user_login_code = (EditText)FindViewById(2131099862);
            _user_login_pass = (EditText)FindViewById(2131099863);
            _user_login_btn_ok.Click += user_login_btn_ok_Click;
        }

        private void user_login_btn_ok_Click(object sender, EventArgs ea)
        {
            // On a match login() runs twice, each time building a new ClsUser; the stored id comes
            // from the second call.
            if (login() > 0)
            {
                LoginInfo.SetUserAccID(login());
                Intent intent = new Intent();
                if (intent != null)
                {
                    // true.ToString() yields "True".
                    intent.PutExtra("DialogResult", true.ToString());
                    SetResult(Result.Ok, intent);
                    Finish();
                }
            }
            // Runs after every tap, matched or not; on a match it still runs because Finish does
            // not end this handler.
            IXRIVAN.DAL.Cache.LoadAllData();
        }

        private int login()
        {
            IXRIVAN.DAL.ClsUser user = new IXRIVAN.DAL.ClsUser(Code, Pass);
            return user.Id;
        }

        public string Code
        {
            get { return Text.FixString(_user_login_code.Text); }
        }

        public string Pass
        {
            get { return Text.FixString(_user_login_pass.Text); }
        }
    }
}
