/*
 * Stores named text settings in the SQLite table Setting and counts how often each name is looked
 * up. The one-argument constructor normalizes the name, records the lookup in rptSettings, then
 * takes the value from Cache.Settings when a match exists or else queries the table. GetAll reads
 * every row through the cursor constructor, and Save, SaveAsync and BulkSave write back keyed on
 * Name. rptSettings keeps a static list of lookup counts shared by all callers and, once a name
 * passes 200 lookups, logs it and drops it so its count starts again.
 */
using System;
using System.Linq;
using Android.Database;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXRIVAN.DAL
{
    internal class CLSSetting
    {

        #region Constructors
        public CLSSetting(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public CLSSetting(string Name)
        {
            // The name is normalized here the same way the Name setter does it, so the cache
            // comparison below uses the lower-case, trimmed form the table holds.
            Name = Text.FixString(Name.Trim().ToLower());

            // Every lookup by name is counted, whether it is then served from the cache or from
            // the database.
            int c = rptSettings.add(Name);

            List<CLSSetting> lst = null;
            // The cache is searched before the database, and the first matching entry supplies
            // both name and value.
            lst = Cache.Settings.Where(e => e.Name == Name).ToList();
            if (lst != null)
            {
                if (lst.Count > 0)
                {
                    _Name = lst[0].Name;
                    _Value = lst[0].Value;
                }
                else
                {
                    LoadData(Name);
                }
            }
            else
            {
                LoadData(Name);
            }
        }
        public CLSSetting(string Name, string Value)
        {
            // Assigning through the property normalizes the name, so a Name of " Foo " is kept as
            // foo.
            this.Name = Name;
            this.Value = Value;
        }



        #endregion

        #region public variable

        public const string AndroidPrefix = "Android_";

        /// <summary>
        /// Tracks lookups per setting name in a static list; the list is re-sorted by count,
        /// highest first, each time an already known name is counted.
        /// </summary>
        public class rptSettings
        {
            public rptSettings(string name)
            {
                this.name = name;
                this.count = 1;
            }
            public int count { get; set; }

            public string name { get; set; }

            public static List<rptSettings> Lst = new List<rptSettings>();

            /// <summary>
            /// Returns 0 the first time a name is seen, when its entry is added with a count of 1;
            /// an exception is logged with the last step number reached and also yields 0.
            /// </summary>
            public static int add(string name)
            {
                int line = 0;

                if (string.IsNullOrEmpty(name))
                    line = 0;

                int result = 0;

                try
                {
                    line = 1;

                    for (int i = 0; i < Lst.Count; i++)
                    {
                        line = 2;

                        if (Lst[i].name == name)
                        {
                            line = 3;
                            Lst[i].count = Lst[i].count + 1;

                            line = 4;
                            // Sorting puts the most-used name at the head, which
                            // ReportToNPWebServices relies on when it picks the entry to report.
                            Lst = Lst.OrderByDescending(e => e.count).ToList();

                            line = 5;
                            ReportToNPWebServices();

                            line = 6;
                            result = Lst[i].count;

                            return result;
                        }
                    }

                    line = 7;
                    CLSSetting.rptSettings.Lst.Add(new rptSettings(name));

                    line = 8;
                    result = 0;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "ReportToNPWebServices line:" + line.ToString());
                    result = 0;
                }

                return result;
            }

            /// <summary>
            /// Acts only when some count exceeds 200: it takes the highest count, removes that name
            /// from the list and logs it with its count. For example, the 201st lookup of one name
            /// raises its count to 201, so the name is logged and removed, and its next lookup adds
            /// it again at 1.
            /// </summary>
            private static void ReportToNPWebServices()
            {
                int max = 200;
                try
                {
                    if (Lst.Count <= 0)
                        return;

                    if (Lst.Where(e => e.count > max).ToList() == null)
                        return;

                    if (Lst.Where(e => e.count > max).ToList().Count <= 0)
                        return;

                    rptSettings temp = Lst.OrderByDescending(e => e.count).ToList()[0];

                    Lst = Lst.Where(e => e.name != temp.name).ToList();
                    Loger.StartLog(new Exception("استفاده بیش از اندازه از تنظیمات" + temp.name + "/Count:" + temp.count.ToString()), (temp.name + " / Count:" + temp.count.ToString()));

                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "ReportToNPWebServices");
                }
            }
        }
        #endregion

        #region private variable

        private string _Name = "";
        public const string CreateTableQuery =
            "CREATE TABLE IF NOT EXISTS Setting " +
               "(Name VARCHAR PRIMARY KEY," +
                "Value VARCHAR);";

        private string _Value = "";

        #endregion

        #region private function

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void LoadData(string Name)
        {

            // Name is set first so that, if no row matches, the object still carries the
            // normalized name with an empty Value.
            this.Name = Name;
            string myQuery = @"Select Name,Value from Setting where Name='" + EscapeSql(this.Name) + "'";

            var myDb = new Database();
            var records = myDb.GetRecordCursor(myQuery);

            LoadData(records, 0);
            records.Close();

        }
        private void LoadData(ICursor cr, int index)
        {
            if (cr == null) return;
            if (cr.Count == 0) return;
            if (cr.ColumnCount == 0) return;
            if (index >= cr.Count) return;

            // As in the other cursor loaders, index 0 rewinds and any later index steps one row,
            // so rows must be read in order starting from 0.
            if (index <= 0)
            {
                cr.MoveToFirst();
            }
            else
            {
                cr.MoveToNext();
            }


            this._Name = cr.GetString(0);
            // Value is kept exactly as stored; only the name goes through normalization.
            this.Value = cr.GetString(1);

        }

        #endregion

        #region public function
        public static List<CLSSetting> GetAll()
        {
            try
            {
                List<CLSSetting> lstReturn;
                string myQuery;
                myQuery = @"Select Name,Value from Setting ";

                var myDb = new Database();
                var records = myDb.GetRecordCursor(myQuery);
                if (records == null)
                {
                    return new List<CLSSetting>();
                }

                lstReturn = new List<CLSSetting>(records.Count);

                for (int i = 0; i < records.Count; i++)
                {
                    lstReturn.Add(new CLSSetting(records, i));
                }
                records.Close();

                return lstReturn;
            }
            catch (Exception ex)
            {
                // Errors are logged and null is returned, whereas a missing cursor gives an empty
                // list, so callers can receive either.
                Loger.StartLog(ex);
                return null;
            }

        }


        /// <summary>
        /// Writes or overwrites the row for this name and returns true without examining the
        /// outcome of the query.
        /// </summary>
        public bool Save()
        {
            string myQuery = "INSERT OR REPLACE INTO Setting (Name,Value) " +
                  "values" +
                  "('" + EscapeSql(this.Name) + "'," +
                  "'" + EscapeSql(this.Value) + "')";

            Database myDB = new Database();
            myDB.ExecuteQuery(myQuery);
            return true;
        }
        /// <summary>
        /// Runs the same statement as Save through ExecuteQueryAsync so the caller can await it.
        /// </summary>
        public async Task<bool> SaveAsync()
        {
            string myQuery = "INSERT OR REPLACE INTO Setting (Name,Value) " +
                  "values" +
                  "('" + EscapeSql(this.Name) + "'," +
                  "'" + EscapeSql(this.Value) + "')";

            Database myDB = new Database();
            await myDB.ExecuteQueryAsync(myQuery);
            return true;
        }
        public static bool BulkSave(IEnumerable<CLSSetting> settings)
        {
            Database database = new Database();
            return database.SaveAppSettings(settings);
        }

        public static void DeleteUserAccID()
        {
            // Removes the useraccid row directly; the key is written in lower case to match how
            // Name is normalized.
            string myQuery = "DELETE FROM Setting WHERE Name='useraccid'";

            Database myDB = new Database();
            myDB.ExecuteQuery(myQuery);
        }
        #endregion

        #region public property
        public string Name
        {
            get { return _Name; }
            set
            {
                // Every assignment passes through FixString, Trim and ToLower, so names compare
                // the same way in the cache, the table and rptSettings.
                _Name = Text.FixString(value).Trim().ToLower();
            }
        }
        public string Value
        {
            get
            {
                return _Value;
            }
            set { _Value = value; }
        }

        #endregion

    }
}
