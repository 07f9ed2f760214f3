/*
 * Stores visit tours in the SQLite table VisitTour and also reads them from XML kept under the
 * setting TableData_Visit. GetAll merges both sources, keeping the database copy when both have
 * the same Id, and stamps the sync time. St and Status are two views of one value, and each setter
 * updates the other. Save writes a tour by Id, while CompileScript queues an UPDATE for the
 * [Visit] table as a ClsScript labelled by DescriptionMaker. Dates go to the table as text from
 * DateTime.ToString and come back through DateTime.TryParse, both using the current culture.
 */
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.Widget;
using Firebase.Crash;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using IXRIVAN.Info;

namespace IXRIVAN.DAL
{
    [Serializable]
    public class Visit
    {
        /// <summary>
        /// Id is the primary key, so InsertOrReplace in Save overwrites the row with the same Id;
        /// all dates are stored as text.
        /// </summary>
        public const string CreateTableQuery =
            "CREATE TABLE IF NOT EXISTS VisitTour (Id INTEGER PRIMARY KEY, VisitorId INTEGER, DateM VARCHAR, DateSh varchar, UId INTEGER, Status INTEGER, Description VARCHAR, StartDate VARCHAR, EndDate VARCHAR, CreationDate VARCHAR, VisitNo INTEGER);";

        private int _st;
        private IXRIVAN.Enum.VisitTourStatus _status;

        [XmlElement("ID")]
        public int Id { get; set; }

        [XmlElement("DateM")]
        public DateTime Date { set; get; }

        [XmlElement("DateSH")]
        public string DateSh { get; set; }

        [XmlElement("UID")]
        public short UId { set; get; }

        [XmlElement("VisitorID")]
        public int VisitorId { set; get; }

        /// <summary>
        /// XmlSerializer fills this from the ST element, and setting it also updates Status, so a
        /// deserialized tour has both in step; the comparison only avoids a redundant write.
        /// </summary>
        [XmlElement("ST")]
        public int St
        {
            set
            {
                _st = value;
                if ((int)_status != value) _status = (IXRIVAN.Enum.VisitTourStatus)value;
            }
            get { return _st; }
        }

        public IXRIVAN.Enum.VisitTourStatus Status
        {
            set
            {
                _status = value;
                if (_st != (int)value) _st = (int)value;
            }
            get { return _status; }
        }

        [XmlElement("Desc")]
        public string Description { get; set; }

        [XmlElement("StartDate")]
        public DateTime StartDate { set; get; }

        [XmlElement("EndDate")]
        public DateTime EndDate { set; get; }

        [XmlElement("CreateDate")]
        public DateTime CreationDate { set; get; }

        [XmlElement("VisitNO")]
        public int VisitNo { get; set; }

        /// <summary>
        /// new DateTime() is DateTime.MinValue, which CompileScript treats as an unset date.
        /// </summary>
        public Visit()
        {
            CreationDate = EndDate = StartDate = Date = new DateTime();
            Description = DateSh = "";
        }

        /// <summary>
        /// When no row matches, the fields keep their defaults, and Description and DateSh stay
        /// null rather than empty.
        /// </summary>
        public Visit(int id)
        {
            LoadData(id);
        }

        public Visit(ICursor cr)
        {
            LoadData(cr);
        }

        /// <summary>
        /// Database rows come first, and a settings item is added only when no listed tour has its
        /// Id, checking the whole list for each item. VisitLastSync is set on every call, even when
        /// both sources are empty.
        /// </summary>
        public static IEnumerable<Visit> GetAll()
        {
            var list = GetAllFromDatabase();
            foreach (var item in GetAllFromAppSettings())
            {
                if (list.All(x => x.Id != item.Id))
                    list.Add(item);
            }
            IXRIVAN.Info.Settings.VisitLastSync = DateTime.Now;
            return list;
        }

        private static List<Visit> GetAllFromAppSettings()
        {
            var setting = new ClsSetting("TableData_Visit");
            var list = new List<Visit>();
            // A null or empty setting gives an empty list; XML that fails to deserialize is logged
            // and the empty list is returned.
            if (!string.IsNullOrEmpty(setting.Value))
            {
                var serializer = new XmlSerializer(typeof(List<Visit>));
                using (var reader = new StringReader(setting.Value))
                {
                    try
                    {
                        list = (List<Visit>)serializer.Deserialize(reader);
                    }
                    catch (Exception e)
                    {
                        Loger.StartLog(e);
                        FirebaseCrash.Report(e);
                    }
                    return list;
                }
            }
            return list;
        }

        private static List<Visit> GetAllFromDatabase()
        {
            var query = "SELECT Id,VisitorId,DateM,DateSh,UId,Status,Description,StartDate,EndDate,CreationDate,VisitNo FROM VisitTour";
            var list = new List<Visit>();
            ICursor cr = Database.GetRecordCursor(query);

            if (cr != null && cr.Count > 0)
            {
                cr.MoveToFirst();
                try
                {
                    do
                    {
                        list.Add(new Visit(cr));
                    } while (cr.MoveToNext());
                }
                catch (Exception e)
                {
                    Loger.StartLog(e);
                }
            }
            cr?.Close();
            cr?.Dispose();

            return list;
        }

        private void LoadData(int id)
        {
            // The id is quoted; SQLite converts such text to a number when comparing it with the
            // INTEGER column Id.
            var query = $"SELECT Id,VisitorId,DateM,DateSh,UId,Status,Description,StartDate,EndDate,CreationDate,VisitNo FROM VisitTour WHERE Id='{id}';";
            ICursor cr = Database.GetRecordCursor(query);

            try
            {
                if (cr != null && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    LoadData(cr);
                }
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }

            cr?.Close();
            cr?.Dispose();
        }

        /// <summary>
        /// Reads columns 0 to 10 in the query's order. A date that fails to parse becomes
        /// DateTime.MinValue, because TryParse sets its out value to default on failure. Column 5
        /// sets Status and then St, leaving both equal.
        /// </summary>
        private void LoadData(ICursor cr)
        {
            try
            {
                DateTime outD;
                Id = cr.GetInt(0);
                VisitorId = cr.GetInt(1);
                DateTime.TryParse(cr.GetString(2), out outD);
                Date = outD;
                DateSh = cr.GetString(3);
                UId = cr.GetShort(4);
                Status = (IXRIVAN.Enum.VisitTourStatus)cr.GetShort(5);
                St = cr.GetShort(5);
                Description = cr.GetString(6);
                DateTime.TryParse(cr.GetString(7), out outD);
                StartDate = outD;
                DateTime.TryParse(cr.GetString(8), out outD);
                EndDate = outD;
                DateTime.TryParse(cr.GetString(9), out outD);
                CreationDate = outD;
                VisitNo = cr.GetInt(10);
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        /// <summary>
        /// The stored status is St, which always equals Status through the paired setters; errors
        /// are logged and reported, not thrown.
        /// </summary>
        public void Save()
        {
            try
            {
                var cv = new ContentValues();
                cv.Put("Id", Id);
                cv.Put("VisitorId", VisitorId);
                cv.Put("DateM", Date.ToString());
                cv.Put("DateSh", DateSh);
                cv.Put("UId", UId);
                cv.Put("Status", St);
                cv.Put("Description", Description);
                cv.Put("StartDate", StartDate.ToString());
                cv.Put("EndDate", EndDate.ToString());
                cv.Put("CreationDate", CreationDate.ToString());
                cv.Put("VisitNo", VisitNo);

                Database.InsertOrReplace("VisitTour", cv);
            }
            catch (Exception e)
            {
                Loger.StartLog(e);
                FirebaseCrash.Report(e);
            }
        }

        /// <summary>
        /// Runs Save on the thread pool; since Save catches its own exceptions, the returned task
        /// does not fault from them.
        /// </summary>
        public async System.Threading.Tasks.Task SaveAsync()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                Save();
            });
        }

        /// <summary>
        /// Queues the status and dates as an UPDATE script, counting dates on or before 1977-01-01,
        /// including the MinValue default, as unset. With both dates set, status, start and end are
        /// written; with only a start, status and start; with no start, nothing is queued. For Id
        /// 14, Status value 2, start 2019-03-05 09:07 and no end the query is UPDATE [Visit] Set
        /// [ST]='2' ,[StartDate]='2019-03-05 9:07' where [ID]='14'.
        /// </summary>
        public void CompileScript()
        {
            var qry = "";
            var initial = new DateTime(1977, 01, 01);
            var script = new ClsScript();
            if (StartDate > initial && EndDate > initial)
                qry = "UPDATE [Visit] Set [ST]='" + (int)Status + "' ,[StartDate]='" + StartDate.ToString("yyyy-MM-dd H:mm", CultureInfo.InvariantCulture) + "' ,[EndDate]='" + EndDate.ToString("yyyy-MM-dd H:mm", CultureInfo.InvariantCulture) + "' where [ID]='" + Id + "'";
            else if (StartDate > initial)
                qry = "UPDATE [Visit] Set [ST]='" + (int)Status + "' ,[StartDate]='" + StartDate.ToString("yyyy-MM-dd H:mm", CultureInfo.InvariantCulture) + "' where [ID]='" + Id + "'";
            else
                return;
            script.Script = qry;
            // The script carries the time it was queued and a readable label of the change.
            script.DateM = DateTime.Now;
            script.Description = DescriptionMaker();
            script.Save();
        }

        /// <summary>
        /// Builds the Persian-text label for the queued script, with both dates given in the
        /// Persian calendar and unpadded, for example 1397-12-14; a tour not yet finished has an
        /// empty end date (the Persian calendar refuses DateTime.MinValue).
        /// </summary>
        private string DescriptionMaker()
        {
            var state = IXRIVAN.Enum.FriendlyEnum.ToFriendly(Status);
            var cal = new System.Globalization.PersianCalendar();
            // StartDate needs no range check, because CompileScript calls this only after
            // StartDate has passed the 1977 test; ToLongTimeString follows the current culture.
            var strtInSh = cal.GetYear(StartDate) + "-" + cal.GetMonth(StartDate) + "-" + cal.GetDayOfMonth(StartDate) + " " + StartDate.ToLongTimeString();
            var enInSh = EndDate < cal.MinSupportedDateTime ? "" : cal.GetYear(EndDate) + "-" + cal.GetMonth(EndDate) + "-" + cal.GetDayOfMonth(EndDate) + " " + EndDate.ToLongTimeString();
            return $"تغییر تور ویزیت [وضعیت: {state} تاریخ شروع: {strtInSh} تاریخ پایان: {enInSh}]";
        }

        public static void RemoveAll()
        {
            // WHERE 1=1 matches every row; tours held in the TableData_Visit setting are not
            // touched, so GetAll still returns them afterwards.
            Database.ExecuteQuery("DELETE FROM VisitTour WHERE 1=1");
        }
    }
}
