/*
 * Collects a username and password and checks them with the web service's Login2 call. On success
 * it stores both in LoginInfo and closes with Result.Ok and the string extra DialogResult set to
 * "True". A failed check shows a toast and keeps the screen open for another try.
 */
using Android.App;
using Android.Content;
using Android.Database.Sqlite;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace IXRIVAN
{
    [Activity( Label = "تنظیم کلید تبادل" ,Theme = "@android:style/Theme.NoTitleBar")]
    public class Transfer_Key_Activity : Activity
    {
        EditText transfer_key_pass ;
        EditText transfer_key_u_name;
        Button btn_transfer_key_save ;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Transfer_Key_Layout);

            transfer_key_pass = FindViewById<EditText>(Resource.Id.transfer_key_password);
            transfer_key_u_name= FindViewById<EditText>(Resource.Id.transfer_key_u_name);
            btn_transfer_key_save = FindViewById<Button>(Resource.Id.btn_transfer_key_save);
            btn_transfer_key_save.Click += new System.EventHandler(btn_transfer_key_save_Click);

            
        }

        #region Button Handler

        private void btn_transfer_key_save_Click(object sender, System.EventArgs ea)
        {
            string transfer_key_username;
            string transfer_key_password;
            transfer_key_username = transfer_key_u_name.Text;
            transfer_key_password = transfer_key_pass.Text;


            // Login2 is called synchronously inside the click handler, which runs on the UI
            // thread, so the screen does not respond until the service replies.
            if (Test_User_Pass(transfer_key_username, transfer_key_password))
            {
                LoginInfo.UserName = transfer_key_username;
                LoginInfo.Password = transfer_key_password;
                Intent intent = new Intent();
                if (intent != null)
                {
                    intent.PutExtra("DialogResult", true.ToString());
                    SetResult(Result.Ok, intent);
                    Finish();
                }
            }
            else
            {
                
                Toast.MakeText(this, "نام کاربری یا کلمه عبور وارد شده معتبر نمیباشد.", ToastLength.Long).Show();
            }
            
           
        }

        #endregion



        
        
        private bool Test_User_Pass(string UserName, string Password)
        {
            try
            {
                // Each attempt creates a new client with an empty cookie container, so no cookies
                // from an earlier attempt are sent. Any exception, including a network failure, is
                // returned as false and shown as invalid credentials.
                galtemex.IxriVan.IxriVan api = new galtemex.IxriVan.IxriVan();
                api.CookieContainer = new System.Net.CookieContainer();
                return api.Login2(UserName, Password, LoginInfo.ExtentionIxriVan);
            }
            catch
            {
                return false;
            }
        }
    }
}
