using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Locations;
using Firebase.Crash;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// موقعیت های ثبت شده کاربر در جدول GPS تا ارسال به سرور
    /// </summary>
    class ClsGps
    {
        public int Id { get; private set; }
        /// <summary>
        /// عرض و طول جغرافیایی به صورت "عرض;طول"
        /// </summary>
        public string Location { get; set; } = "";
        public int UserAccId { get; set; }
        public DateTime DateM { get; set; } = DateTime.Now;
        public int ServerId { get; set; }

        public ClsGps()
        {
        }

        private ClsGps(ICursor cr)
        {
            Id = cr.GetInt(0);
            Location = cr.GetString(1);
            UserAccId = cr.GetInt(2);
            DateTime.TryParse(cr.GetString(3), out DateTime dateM);
            DateM = dateM;
            ServerId = cr.GetInt(4);
        }

        public bool Save()
        {
            var values = new ContentValues();
            if (Id > 0)
            {
                values.Put("ID", Id);
            }
            values.Put("Location", Location);
            values.Put("UserACCID", UserAccId);
            values.Put("DateM", DateM.ToString());
            values.Put("ServerID", ServerId);
            var id = Database.InsertOrReplace("GPS", values);
            if (id > 0)
            {
                Id = (int)id;
            }
            return id > 0;
        }

        /// <summary>
        /// ذخیره موقعیت جدید و شروع ارسال موقعیت ها به سرور
        /// </summary>
        public static void SaveLocation(Location location, Context context)
        {
            try
            {
                var gps = new ClsGps
                {
                    Location = location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" + location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    UserAccId = LoginInfo.GetUserAccId(),
                    DateM = DateTime.Now
                };
                if (gps.Save())
                {
                    Cache.SendGps2Server();
                }
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        public static List<ClsGps> GetAll_NotSent2Server()
        {
            var list = new List<ClsGps>();
            ICursor cr = Database.GetRecordCursor("SELECT ID,Location,UserACCID,DateM,ServerID FROM GPS WHERE ServerID IS NULL OR ServerID <= 0 ORDER BY ID");
            if (cr == null)
            {
                return list;
            }
            for (var ok = cr.MoveToFirst(); ok; ok = cr.MoveToNext())
            {
                list.Add(new ClsGps(cr));
            }
            cr.Close();
            return list;
        }
    }
}
