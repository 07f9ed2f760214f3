/*
 * Records error entries in the local WebErrLog1 table and reads them back on Android. One
 * constructor fills a new entry from the current login and device info so that Save can insert it.
 * The other constructors load a row through LoadData, either by ID or from a cursor position that
 * GetAll moves forward one row at a time. Delete removes the row by its Id. Loading, listing and
 * deleting catch their exceptions, log them and report them to Firebase Crash.
 */
using System;
using System.Collections.Generic;
using Android.Database;
using Formatting = Newtonsoft.Json.Formatting;


namespace IXRIVAN.DAL
{
    class ErrorLog
    {
        /// <summary>
        /// جدول ثبت خطاهای سیستم
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebErrLog1 (ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "UserID VARCHAR,Date VARCHAR,Exception VARCHAR,Description VARCHAR,FuncName VARCHAR,ClassName VARCHAR,GUID VARCHAR," +
                    "StackTrace VARCHAR,CPUSerial VARCHAR,HDDSerial VARCHAR,LKSerial VARCHAR,DepU_UserName VARCHAR,DepU_Pass VARCHAR);";
        /// <summary>
        /// Backing field for Except; the getter returns it with single quotes replaced by dashes.
        /// </summary>
        private string _exception = "";
        private string _description = "";
        /// <summary>
        /// Filled from LoginInfo.Ime by the new-entry constructor, but no other code shown reads
        /// it.
        /// </summary>
        private string _ime = "";
        /// <summary>
        /// نام متد اجرا کننده
        /// </summary>
        public string FuncName { get; set; } = "";
        /// <summary>
        /// نام کلاس اجرا کننده
        /// </summary>
        public string ClassName { get; set; } = "";
        /// <summary>
        /// شناسه یکتای خطا
        /// </summary>
        public Guid Guid { get; set; } = Guid.NewGuid();
        /// <summary>
        /// مسیر خطا
        /// </summary>
        public string StackTrace { get; set; } = "";
        /// <summary>
        /// سریال پردازنده
        /// </summary>
        public string CpuSerial { get; set; } = "";
        /// <summary>
        /// سریال هارد دیسک
        /// </summary>
        public string HddSerial { get; set; } = "";
        /// <summary>
        /// لایسنس
        /// </summary>
        public string LkSerial { get; set; } = "";
        /// <summary>
        /// نام کاربری حسابدار
        /// </summary>
        public string DepUUserName { get; set; } = "";
        /// <summary>
        /// کلمه عبور حسابدار
        /// </summary>
        public string DepUPass { get; set; } = "";
        /// <summary>
        /// تاریخ ثبت خطا و زمان آن
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Now;
        /// <summary>
        /// بازیابی خطاهای ثبت شده در پایگاه داده
        /// </summary>
        /// <param name="cr"></param>
        /// <param name="index"></param>
        public ErrorLog(ICursor cr, int index)
        {
            // How the row is chosen depends on the cursor's current position; see
            // LoadData(ICursor, int).
            LoadData(cr, index);
        }
        /// <summary>
        /// بازیابی خطاهای ثبت شده در پایگاه داده
        /// </summary>
        /// <param name="id"></param>
        public ErrorLog(int id)
        {
            LoadData(id);
        }
        /// <summary>
        /// ایجاد شیی جدید در خطای سیسیتم
        /// </summary>
        /// <param name="except">متن استثنا</param>
        /// <param name="stackTrace">مسیر خطا</param>
        /// <param name="description">شرح خطا</param>
        /// <param name="funcName">نام متد اجرا کننده</param>
        /// <param name="className">نام کلاس</param>
        public ErrorLog(string except,string stackTrace,string description,string funcName,string className)
        {
            // An Id of 0 marks an entry that has not been saved, which is the condition Save
            // requires before it inserts.
            Id = 0;
            UserId = (short)LoginInfo.GetUserAccId();
            Date = DateTime.Now;
            Except = except;
            Description = description;
            FuncName = funcName;
            ClassName = className;
            Guid = Guid.NewGuid();
            StackTrace = stackTrace;
            _ime = LoginInfo.Ime;
            CpuSerial = "";
            // This column holds the screen size, not a disk serial, for example "H:1920 W:1080".
            HddSerial = "H:" + Info.Screen.Height + " W:" + Info.Screen.Width;
            // This column holds the application version, not a license key.
            LkSerial = Info.Application.AppVersion.ToString();
            DepUUserName = LoginInfo.UserName;
            DepUPass = "";
        }

        private void LoadData(int id)
        {
            // The cursor is read at index 0, which moves to its first row, so only one row
            // matching the ID is loaded.
            ICursor cr = Database.GetRecordCursor("Select ID,UserID,Date,Exception,Description " +
                ",FuncName,ClassName,GUID,StackTrace,CPUSerial,HDDSerial,LKSerial,DepU_UserName,DepU_Pass from WebErrLog1 where ID=" + id); LoadData(cr, 0);
            cr.Close();
            cr?.Dispose();
        }
        private void LoadData(ICursor cr,int index)
        {
            try
            {
                // Each early return leaves the object with its field defaults: empty strings, Id
                // 0, a fresh Guid and the current time.
                if (cr == null)
                {
                    return;
                }

                if (cr.Count == 0)
                {
                    return;
                }

                if (cr.ColumnCount == 0)
                {
                    return;
                }

                if (index >= cr.Count)
                {
                    return;
                }

                // Any index above 0 advances the cursor by exactly one row from where it is now,
                // so the result is correct only when callers pass 0, 1, 2 and so on in order on
                // the same cursor, as GetAll does.
                if (index <= 0)
                {
                    cr.MoveToFirst();
                }
                else
                {
                    cr.MoveToNext();
                }

                Id = cr.GetInt(0);
                // If this Parse or Guid.Parse throws, the fields already assigned keep their
                // values and the rest keep their defaults, because the catch below does not
                // rethrow.
                UserId = short.Parse(cr.GetString(1));
                // If the stored text fails to parse, _dt is DateTime.MinValue, and Date gets that
                // value.
                DateTime.TryParse(cr.GetString(2), out DateTime _dt);
                Date = _dt;
                Except = cr.GetString(3);
                Description = cr.GetString(4);
                FuncName = cr.GetString(5);
                ClassName = cr.GetString(6);
                Guid = Guid.Parse(cr.GetString(7));
                StackTrace = cr.GetString(8);
                CpuSerial = cr.GetString(9);
                HddSerial = cr.GetString(10);
                LkSerial = cr.GetString(11);
                DepUUserName = cr.GetString(12);
                DepUPass = cr.GetString(13);
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "");
                Firebase.Crash.FirebaseCrash.Report(e);
            }
        }

        /// <summary>
        /// بازیابی 100 خطای آخر سیستم
        /// </summary>
        /// <returns></returns>
        public static List<ErrorLog> GetAll()
        {
            try
            {
                List<ErrorLog> returnValue = new List<ErrorLog>();
                // Sorting by id in descending order puts the newest entries first, so the cap of
                // 100 keeps the most recent ones.
                ICursor cr = Database.GetRecordCursor("Select ID,UserID,Date,Exception,Description " +
                ",FuncName,ClassName,GUID,StackTrace,CPUSerial,HDDSerial,LKSerial,DepU_UserName,DepU_Pass from WebErrLog1 order by id desc");
                if (cr == null)
                {
                    // A null cursor gives an empty list, but an exception gives null, so callers
                    // have to check for both.
                    return returnValue;
                }
                int i = 0, j = 100;
                // The loop stops at whichever is smaller, the row count or 100. For example, 250
                // rows give 100 entries and 7 rows give 7.
                for (; i < cr.Count && i < j; i++)
                {
                    returnValue.Add(new ErrorLog(cr, i));
                }
                cr.Close();
                cr?.Dispose();
                return returnValue;
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "");
                Firebase.Crash.FirebaseCrash.Report(e);
                return null;
            }
        }

        private static string Esc(string value)
        {
            // Doubling a single quote escapes it inside a SQL string literal. A null input stays
            // null and is concatenated as empty text.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// ذخیره این شیی در پایگاه داده
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            try
            {
                // Entries loaded from the table have a positive Id, so Save inserts only entries
                // built with the new-entry constructor.
                if (Id <= 0)
                {
                    // Except and Description use their getters, which have already turned quotes
                    // into dashes. The other text fields go through Esc.
                    Database.ExecuteQuery_ErrorLog("INSERT INTO WebErrLog1 (UserID,Date,Exception,Description "+
                        ",FuncName,ClassName,GUID,StackTrace,CPUSerial,HDDSerial,LKSerial,DepU_UserName,DepU_Pass) values('"
                        + UserId + "','" + Esc(Date.ToString()) + "','" + Except + "','" + Description + "','" + Esc(FuncName) + "','" + Esc(ClassName) + "','" + Guid + "','" + Esc(StackTrace) + "','"
                        + Esc(CpuSerial) + "','" + Esc(HddSerial) + "','" + Esc(LkSerial) + "','" + Esc(DepUUserName) + "','" + Esc(DepUPass) + "')");
                    return true;
                }
                return false;


            }
            catch
            {
                // Any failure is reported only as false; unlike the other methods, it is neither
                // logged nor sent to Firebase.
                return false;
            }
        }

        public bool Delete()
        {
            try
            {
                // An Id of 0 or less means no row is stored, so nothing is deleted and the method
                // returns false.
                if (Id > 0)
                {
                    Database.ExecuteQuery("delete from  WebErrLog1 where id='" + Id + "'");
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "");
                Firebase.Crash.FirebaseCrash.Report(e);
                return false;
            }
        }
        public int Id { get; private set; }
        public short UserId { get; set; }
        /// <summary>
        /// The stored value is kept as it was given; quotes are replaced only when the value is
        /// read.
        /// </summary>
        public string Except { get { return _exception.Replace("'", "-"); } set { _exception = value; } }
        public string Description { get { return _description.Replace("'", "-"); } set { _description = value; } }
        /// <summary>
        /// Builds a zero-padded 24-hour "HH:mm" string from Date. For example, 9:05 gives "09:05"
        /// and 14:30 gives "14:30".
        /// </summary>
        public string Time { get {  string dateStr = "";
                if (Date.Hour < 10)
                {
                    dateStr = "0" + Date.Hour;
                }
                else
                {
                    dateStr = "" + Date.Hour;
                }
                if (Date.Minute < 10)
                {
                    dateStr += ":0" + Date.Minute;
                }
                else
                {
                    dateStr += ":" + Date.Minute;
                }return dateStr; } }
    }
}
