/*
 * Keeps the signed-in user's account id, department user id, credentials and profile in static
 * fields, each saved through ClsSetting and read back lazily on first use. The profile is loaded
 * through one shared task. GetInfo reuses or rebuilds that task, and GetInfoAsync serves the
 * in-memory copy first, then the locally stored JSON if the last sync is under two hours old, and
 * otherwise logs in to the IxriVan service with the stored user name and password. The Extention
 * properties stamp the device identifier and serials onto a fresh login-extension object for each
 * service namespace. Get_IME must have finished before those objects carry the IMEI.
 */
using System;
using System.Threading.Tasks;
using Android.Util;
using Android.App;
using Android.Content;
using IXRIVAN.Activities;
using IXRIVAN.DAL;
using Newtonsoft.Json;
using Android.Net;
using IXRIVAN.galtemex.IxriVan;
using Firebase.Crash;

namespace IXRIVAN
{
    /// <summary>
    /// All members are static, so every caller shares one set of cached values and one
    /// profile-loading task.
    /// </summary>
    class LoginInfo
    {
        /// <summary>
        /// Profile cache. Once it is non-null, GetInfoAsync returns it without touching storage or
        /// the network. Only GetInfoFromServer and GetInfoFromDb assign it.
        /// </summary>
        private static UserInformation _info = null;

        /// <summary>
        /// Zero means not loaded. GetUserAccId treats any value at or below zero as missing and
        /// reads the setting again.
        /// </summary>
        private static int _UserAccID = 0;

        public static int GetUserAccId()
        {
            try
            {
                // For example, with the setting holding "42", the first call parses 42, caches it
                // and returns it. With an empty or non-numeric value, TryParse yields 0, so
                // nothing useful is cached and the next call reads the setting again.
                if (_UserAccID <= 0)
                {
                    var LoginActMsSet = new ClsSetting("UserAccID");
                    var id = 0;
                    int.TryParse(LoginActMsSet.Value, out id);
                    _UserAccID = id;
                    return id;
                }
                else
                {
                    return _UserAccID;
                }
            }
            catch (Exception exp)
            {

                // On failure, the cached value (possibly 0) is returned after logging and
                // reporting.
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
                return _UserAccID;
            }
        }

        /// <summary>
        /// Saves the setting before updating the cache, so if Save throws, the cached id stays
        /// unchanged and the exception reaches the caller.
        /// </summary>
        public static void SetUserAccID(int UserAccID)
        {
            var setting = new ClsSetting("UserAccID", UserAccID.ToString());
            setting.Save();
            _UserAccID = UserAccID;
        }

        /// <summary>
        /// A negative value makes the getter try the loaded profile first. Zero means read from the
        /// setting.
        /// </summary>
        private static int _Department_UserID = 0;

        public static int Department_UserID
        {
            get
            {
                if (_Department_UserID > 0)
                {
                    return _Department_UserID;
                }
                else if (_Department_UserID < 0)
                {
                    // Reset to 0 before reading Info, so the profile lookup runs once per negative
                    // value. If a profile is available, the setter caches and saves its UserId.
                    _Department_UserID = 0;
                    var info = Info;
                    if (info != null)
                    {
                        Department_UserID = info.UserId;
                    }
                }
                if (_Department_UserID <= 0)
                {
                    // Falls back to the saved setting. For example, "17" becomes 17 and is cached,
                    // while an unparsable value leaves 0, so the next read tries again.
                    int.TryParse(new ClsSetting("Department_UserID").Value, out _Department_UserID);
                }
                return _Department_UserID;

            }
            // Every assignment also writes the setting, including the one GetInfoFromServer makes
            // from the profile's UserId.
            set
            {
                _Department_UserID = value;
                new IXRIVAN.DAL.ClsSetting("Department_UserID", value.ToString()).Save();
            }
        }

        public static UserInformation Info
        {
            get
            {
                try
                {

                    // Starts or joins the shared load without awaiting it, so the value returned
                    // is whatever _info holds at that moment. Until the first load finishes, this
                    // can be null.
                    GetInfo();
                    return _info;

                }
                catch (NullReferenceException)
                {

                    return null;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }

        /// <summary>
        /// Shared load task, so concurrent callers await one GetInfoAsync run instead of each
        /// starting their own.
        /// </summary>
        private static Task<UserInformation> _t_getInfo = null;

        public static async Task<UserInformation> GetInfo()
        {
            try
            {
                if (_t_getInfo == null)
                {
                    _t_getInfo = GetInfoAsync();
                }
                // A pending task, or one that finished with a profile, is reused. A task that
                // faulted, was canceled or finished without a profile is rebuilt here.
                if (_t_getInfo.IsFaulted || _t_getInfo.IsCanceled
                    || (_t_getInfo.Status == TaskStatus.RanToCompletion && _t_getInfo.Result == null))
                {
                    _t_getInfo = GetInfoAsync();
                }
                return await _t_getInfo;
            }
            catch (Exception exp)
            {
                try
                {
                    // Clearing the task makes the next GetInfo call start a new load. Errors here
                    // are logged but not sent to FirebaseCrash, unlike most catch blocks in this
                    // class.
                    _t_getInfo = null;
                }
                catch (Exception)
                { }
                Loger.StartLog(exp);
                return null;
            }
        }

        /// <summary>
        /// Returns false without contacting the service when either credential is empty.
        /// </summary>
        private static bool GetInfoFromServer()
        {
            bool res = false;
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
            {
                return res;
            }
            try
            {
                // One client instance, with its own cookie container, is used for both the login
                // and the profile request that follows.
                var np = new IxriVan
                {
                    Timeout = 30000,
                    CookieContainer = new System.Net.CookieContainer(),
                    EnableDecompression = true,
                };
                np.Login2(UserName, Password, ExtentionIxriVan);
                _info = np.UserInfo();
                // Setting the property also saves Department_UserID.
                Department_UserID = _info.UserId;
                ClsSetting s = new ClsSetting("UserInfoInDb");
                // Normalizes the path before caching. For example, "/App/Products/Items" becomes
                // "/app/products/items" and then "/app/items".
                _info.RelativePath = _info.RelativePath.ToLower().Replace("/products", "");
                s.Value = JsonConvert.SerializeObject(_info);
                s.Save();
                // The sync time is recorded only after the profile is stored. GetInfoAsync uses it
                // to decide whether the stored copy is fresh enough.
                IXRIVAN.Info.Settings.InfoLastSync = DateTime.Now;
                res = true;
            }
            catch (Exception exp)
            {

                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Reads the profile saved by GetInfoFromServer. An empty setting or a deserialization
        /// error returns false and leaves _info as it was. It does not touch InfoLastSync.
        /// </summary>
        private static bool GetInfoFromDb()
        {
            bool res = false;
            try
            {
                var s = new ClsSetting("UserInfoInDb");
                if (!string.IsNullOrEmpty(s.Value))
                {
                    _info = JsonConvert.DeserializeObject<UserInformation>(s.Value);
                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                res = false;
            }
            return res;
        }

        private static async Task<UserInformation> GetInfoAsync()
        {
            bool res = false;
            try
            {
                if (_info != null)
                {
                    return _info;
                }
                // For example, a sync one hour ago uses the stored JSON, while a sync three hours
                // ago, or a failed local read, goes to the server. The blocking reads run on the
                // thread pool through Task.Run.
                if (IXRIVAN.Info.Settings.InfoLastSync > DateTime.Now.AddHours(-2))
                {
                    res = await Task.Run(() => GetInfoFromDb());

                    if (res)
                    {
                        return _info;
                    }
                }

                if (!res)
                {
                    res = await Task.Run(() => GetInfoFromServer());
                    if (res)
                    {
                        return _info;
                    }
                    return null;
                }
            }
            catch (Exception exp)
            {
                Loger.StartLog(exp);
                FirebaseCrash.Report(exp);
                // An exception yields an empty, non-null profile, which GetInfo's rebuild check
                // treats as a completed result and keeps.
                return new UserInformation();
            }
            return null;
        }


        private static string _UserName = null;

        public static string UserName
        {
            get
            {
                try
                {
                    // An empty stored value is returned as "" without caching, so each later read
                    // queries the setting again until a name is saved.
                    if (!string.IsNullOrEmpty(_UserName))
                    {
                        return _UserName;
                    }
                    var s = new ClsSetting("WebServiceUName");
                    if (!string.IsNullOrEmpty(s.Value))
                    {
                        _UserName = s.Value;
                    }
                    else
                    {
                        return "";
                    }
                    return _UserName;

                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return "";
                }
            }
            // The cache is updated only after Save succeeds. On failure, the error is logged and
            // reported and the previous name stays cached.
            set
            {
                try
                {
                    var s = new ClsSetting("WebServiceUName", value);
                    s.Save();
                    _UserName = value;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                }
            }
        }

        /// <summary>
        /// An empty string marks the password as not loaded. The getter caches whatever the setting
        /// returns.
        /// </summary>
        private static string _Password = "";

        public static string Password
        {

            get
            {
                try
                {
                    if (_Password != "")
                    {
                        return _Password;
                    }
                    var s = new ClsSetting("WebServicePass");
                    _Password = s.Value;
                    return _Password;

                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return "";
                }
            }
            set
            {
                try
                {
                    var s = new ClsSetting("WebServicePass", value);
                    s.Save();
                    // A null value is cached as "", so the next read goes back to the setting.
                    _Password = value ?? "";
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                }
            }
        }

        /// <summary>
        /// Each Extention property builds a new object on every read, copying Ime as it currently
        /// stands, which is "" until Get_IME_ has read the IMEI. Any exception gives null.
        /// </summary>
        public static galtemex.Products.LoginExtention ExtentionProducts
        {
            get
            {
                try
                {
                    var r = new galtemex.Products.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = CpuSerial;
                    r.HardSerial = HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }
        public static galtemex.Reception.LoginExtention ExtentionReception
        {
            get
            {
                try
                {
                    var r = new galtemex.Reception.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = CpuSerial;
                    r.HardSerial = HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }
        public static galtemex.Payment.LoginExtention ExtentionPayment
        {
            get
            {
                try
                {
                    var r = new galtemex.Payment.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = CpuSerial;
                    r.HardSerial = HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }

        /// <summary>
        /// GetInfoFromServer passes this object to Login2, so these device values go with every
        /// profile login.
        /// </summary>
        public static galtemex.IxriVan.LoginExtention ExtentionIxriVan
        {
            get
            {
                try
                {
                    var r = new galtemex.IxriVan.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = CpuSerial;
                    r.HardSerial = HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }
        public static galtemex.Reports.LoginExtention ExtentionReports
        {
            get
            {
                try
                {
                    var r = new galtemex.Reports.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = CpuSerial;
                    r.HardSerial = HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }
        public static galtemex.Hesab.LoginExtention ExtentionHesab
        {
            get
            {
                try
                {
                    var r = new galtemex.Hesab.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = CpuSerial;
                    r.HardSerial = HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }
        public static galtemex.ErrorLog.LoginExtention ExtentionLog
        {
            get
            {
                try
                {
                    var r = new galtemex.ErrorLog.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = LoginInfo.CpuSerial;
                    r.HardSerial = LoginInfo.HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }

        public static galtemex.Factor.LoginExtention ExtentionFactor
        {
            get
            {
                try
                {
                    var r = new galtemex.Factor.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = LoginInfo.CpuSerial;
                    r.HardSerial = LoginInfo.HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }

        public static galtemex.FileManagement.LoginExtention ExtentionFileManagement
        {
            get
            {
                try
                {
                    var r = new galtemex.FileManagement.LoginExtention();

                    r.AndroidIME = LoginInfo.Ime;
                    r.CPUSerial = LoginInfo.CpuSerial;
                    r.HardSerial = LoginInfo.HardSerial;
                    return r;
                }
                catch (Exception exp)
                {
                    Loger.StartLog(exp);
                    FirebaseCrash.Report(exp);
                    return null;
                }
            }
        }

        public static bool IsIMEAccessRequested = false;
        public static string Ime { get; private set; } = "";
        /// <summary>
        /// Each call starts a new background thread and returns at once, so Ime may still be ""
        /// when the caller continues.
        /// </summary>
        public static void Get_IME()
        {
            new System.Threading.Thread(Get_IME_).Start();
        }

        private static void Get_IME_()
        {
            try
            {
                // Only queries the telephony service while Ime is empty, and
                // Main_Activity.MainContext must already be set. Any exception is swallowed and
                // leaves Ime unchanged.
                if (Ime == "")
                {
                    var tel = (Android.Telephony.TelephonyManager)Main_Activity.MainContext.GetSystemService(Context.TelephonyService);
                    Ime = tel.Imei;
                    if (string.IsNullOrEmpty(Ime))
                    {
                        Ime = tel.Imei;
                    }
                }

            }
            catch
            { }
        }

        /// <summary>
        /// Returns the same fixed string on every read. HardSerial below does the same, and both
        /// are copied into every login extension.
        /// </summary>
        public static string CpuSerial
        {
            get
            {
                return "222222222";
            }
        }

        public static string HardSerial
        {
            get
            {
                return "222222222";
            }
        }
    }

}
