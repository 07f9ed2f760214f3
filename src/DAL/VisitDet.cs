using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Android.Content;
using Android.Database;
using Firebase.Crash;
using IXRIVAN.Enum;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// One customer of a tour visit; rows live in the VisitDetail table, and the XmlElement names
    /// are how a list is read back from the "TableData_VisitDetail" setting.
    /// </summary>
    [Serializable]
    public class VisitDet
    {
        [XmlElement("ID")]
        public int Id { get; set; }

        [XmlElement("VisitID")]
        public int VisitId { get; set; }

        [XmlElement("HID")]
        public int HId { get; set; }

        [XmlElement("OrderID")]
        public int OrderId { get; set; }

        [XmlElement("Priority")]
        public int Priority { get; set; }

        [XmlElement("GUID")]
        public string Guid { get; set; } = "";

        [XmlElement("EndDate")]
        public DateTime EndDate { get; set; }

        [XmlElement("VisitST")]
        public VisitDetailStatus VisitStatus { get; set; }

        [XmlElement("AdminDesc")]
        public string AdminDescription { get; set; } = "";

        [XmlElement("VisitorDesc")]
        public string VisitorDescription { get; set; } = "";

        public VisitDet()
        {
        }

        public VisitDet(int visitId, int hId)
        {
            var item = GetAll().FirstOrDefault(x => x.VisitId == visitId && x.HId == hId);
            VisitId = visitId;
            HId = hId;
            if (item != null)
            {
                Id = item.Id;
                OrderId = item.OrderId;
                Priority = item.Priority;
                Guid = item.Guid;
                EndDate = item.EndDate;
                VisitStatus = item.VisitStatus;
                AdminDescription = item.AdminDescription;
                VisitorDescription = item.VisitorDescription;
            }
        }

        /// <summary>
        /// Database rows win over the setting's rows with the same visit and customer.
        /// </summary>
        public static IEnumerable<VisitDet> GetAll()
        {
            var list = GetAllFromDatabase();
            foreach (var item in GetAllFromAppSettings())
            {
                if (list.All(x => x.VisitId != item.VisitId || x.HId != item.HId))
                    list.Add(item);
            }
            IXRIVAN.Info.Settings.VisitDetLastSync = DateTime.Now;
            return list;
        }

        private static List<VisitDet> GetAllFromAppSettings()
        {
            var setting = new ClsSetting("TableData_VisitDetail");
            var list = new List<VisitDet>();
            if (string.IsNullOrEmpty(setting.Value))
                return list;
            try
            {
                using (var reader = new StringReader(setting.Value))
                    list = (List<VisitDet>)new XmlSerializer(typeof(List<VisitDet>)).Deserialize(reader);
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
            return list;
        }

        private static List<VisitDet> GetAllFromDatabase()
        {
            var list = new List<VisitDet>();
            ICursor cr = Database.GetRecordCursor("SELECT Id,VisitId,HId,OrderId,Priority,GUID,EndDate,VisitStatus,AdminDescription,VisitorDescription FROM VisitDetail");
            if (cr == null)
                return list;
            for (var ok = cr.MoveToFirst(); ok; ok = cr.MoveToNext())
            {
                DateTime.TryParse(cr.GetString(6), out DateTime endDate);
                list.Add(new VisitDet
                {
                    Id = cr.GetInt(0),
                    VisitId = cr.GetInt(1),
                    HId = cr.GetInt(2),
                    OrderId = cr.GetInt(3),
                    Priority = cr.GetInt(4),
                    Guid = cr.GetString(5),
                    EndDate = endDate,
                    VisitStatus = (VisitDetailStatus)cr.GetInt(7),
                    AdminDescription = cr.GetString(8),
                    VisitorDescription = cr.GetString(9)
                });
            }
            cr.Close();
            return list;
        }

        /// <summary>
        /// Keyed on visit and customer, so saving again replaces the row.
        /// </summary>
        public void Save()
        {
            var cv = new ContentValues();
            cv.Put("Id", Id);
            cv.Put("VisitId", VisitId);
            cv.Put("HId", HId);
            cv.Put("OrderId", OrderId);
            cv.Put("Priority", Priority);
            cv.Put("GUID", Guid);
            cv.Put("EndDate", EndDate.ToString());
            cv.Put("VisitStatus", (int)VisitStatus);
            cv.Put("AdminDescription", AdminDescription);
            cv.Put("VisitorDescription", VisitorDescription);
            Database.InsertOrReplace("VisitDetail", cv);
        }
    }
}
