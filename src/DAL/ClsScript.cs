using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Firebase.Crash;
using IXRIVAN.galtemex.IxriVan;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// یک دستور SQL برای اجرا روی سرور که در صف ارسال نگهداری می شود
    /// </summary>
    class ClsScript
    {
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS Script (ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "Script VARCHAR,Description VARCHAR,DepID INTEGER,DateM VARCHAR,ServerID INTEGER);";

        public int Id { get; private set; }
        public string Script { get; set; } = "";
        public string Description { get; set; } = "";
        public short DepID { get; set; }
        public DateTime DateM { get; set; } = DateTime.Now;
        /// <summary>
        /// شناسه سرور؛ صفر یعنی هنوز ارسال نشده
        /// </summary>
        public int ServerId { get; set; }

        public ClsScript()
        {
        }

        private ClsScript(ICursor cr)
        {
            Id = cr.GetInt(0);
            Script = cr.GetString(1);
            Description = cr.GetString(2);
            DepID = cr.GetShort(3);
            DateTime.TryParse(cr.GetString(4), out DateTime dateM);
            DateM = dateM;
            ServerId = cr.GetInt(5);
        }

        /// <summary>
        /// ذخیره در صف؛ ردیف موجود با همان شناسه جایگزین می شود
        /// </summary>
        public bool Save()
        {
            var values = new ContentValues();
            if (Id > 0)
            {
                values.Put("ID", Id);
            }
            values.Put("Script", Script);
            values.Put("Description", Description);
            values.Put("DepID", DepID);
            values.Put("DateM", DateM.ToString());
            values.Put("ServerID", ServerId);
            var id = Database.InsertOrReplace("Script", values);
            if (id > 0)
            {
                Id = (int)id;
            }
            return id > 0;
        }

        public static List<ClsScript> GetAllNonSent2Server()
        {
            var list = new List<ClsScript>();
            ICursor cr = Database.GetRecordCursor("SELECT ID,Script,Description,DepID,DateM,ServerID FROM Script WHERE ServerID IS NULL OR ServerID <= 0 ORDER BY ID");
            if (cr == null)
            {
                return list;
            }
            for (var ok = cr.MoveToFirst(); ok; ok = cr.MoveToNext())
            {
                list.Add(new ClsScript(cr));
            }
            cr.Close();
            return list;
        }

        /// <summary>
        /// ارسال به سرور با Script_Add و ثبت شناسه سرور
        /// </summary>
        public bool Send2Server()
        {
            try
            {
                var service = new IxriVan();
                service.CookieContainer = new System.Net.CookieContainer();
                if (!service.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionIxriVan))
                {
                    return false;
                }
                var id = service.Script_Add(new WebScript { Script = Script, Description = Description, DepID = DepID, DateM = DateM });
                if (id <= 0)
                {
                    return false;
                }
                ServerId = id;
                return Save();
            }
            catch (System.Net.WebException)
            {
                return false;
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
                return false;
            }
        }
    }
}
