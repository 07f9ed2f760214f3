/*
 * Maps rows of the SQLite table WebCusGroup to customer-group objects and back. A row is read
 * either by ID, through a fresh Database query, or from a cursor position supplied by GetAll,
 * which walks its result set and builds one object per row. Save writes one object with INSERT OR
 * REPLACE keyed on ID, and BulkSave hands a whole collection to Database.SaveCustomerGroups. The
 * status flag is stored as the text of bool.ToString, so reads parse it back and GetAll filters on
 * that text.
 */
using System;
using Android.Database;
using System.Collections.Generic;
namespace IXRIVAN.DAL
{
    internal class CLSCusGroup
    {
        #region Constructors
        public CLSCusGroup(ICursor cr, int index)
        {

            LoadData(cr, index);
        }
        public CLSCusGroup(int ID)
        {

            LoadData(ID);
        }

        /// <summary>
        /// Builds an object in memory only; nothing is read from or written to the table until Save
        /// is called.
        /// </summary>
        public CLSCusGroup(int ID, string name, string description,
            bool statuse)
        {

            this._ID = ID;
            this.name = name;
            this.description = description;
            this.statuse = statuse;

        }

        #endregion

        #region private variable
        /// <summary>
        /// The status column is VARCHAR because the flag is stored as the text True or False rather
        /// than as a number.
        /// </summary>
        public const string CreateTableQuery =
             "CREATE TABLE IF NOT EXISTS WebCusGroup " +
              "(ID INTEGER PRIMARY KEY," +
               "name VARCHAR," +
               "description VARCHAR , " +
               "statuse VARCHAR);";

        private int _ID;
        private string _name = "";
        private string _description = "";
        private bool _statuse = true;

        #endregion

        #region private function
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Hara
        /// becomes O''Hara; null stays null and then adds nothing to the concatenated query.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void LoadData(int ID)
        {
            string myQuery = @"Select ID,name,description,statuse from WebCusGroup where ID=" + ID.ToString();

            Database myDb = new Database();
            ICursor records = myDb.GetRecordCursor(myQuery);

            // Reads at position 0, so only the first row for the ID is used; if none matches, the
            // fields keep their defaults of 0, empty strings and true.
            LoadData(records, 0);
            records.Close();
        }
        private void LoadData(ICursor cr, int index)
        {
            if (cr == null)
                return;

            if (cr.Count == 0)
                return;
            if (cr.ColumnCount == 0)
                return;
            if (index >= cr.Count)
                return;

            // Index 0 rewinds the cursor, while any later index only steps one row forward, so
            // callers must visit rows in order from 0, one object per row, as GetAll does.
            if (index <= 0)
            {
                cr.MoveToFirst();
            }
            else
            {
                cr.MoveToNext();
            }


            this._ID = cr.GetInt(0);
            this.name = cr.GetString(1);
            this.description = cr.GetString(2);
            // bool.Parse accepts the True/False text that Save writes, ignoring case.
            this.statuse = bool.Parse(cr.GetString(3));

        }

        #endregion

        #region public function
        public static List<CLSCusGroup> GetAll()
        {
            List<CLSCusGroup> lstReturn = new List<CLSCusGroup>();
            // true.ToString() yields True, the same text Save stores, so only groups whose flag is
            // set are returned.
            string myQuery = @"Select ID,name,description,statuse from WebCusGroup where statuse='" + true.ToString() + "'";

            Database myDb = new Database();
            ICursor records = myDb.GetRecordCursor(myQuery);
            if (records == null)
            {
                return lstReturn;
            }
            for (int i = 0; i < records.Count; i++)
            {
                lstReturn.Add(new CLSCusGroup(records, i));
            }
            records.Close();

            return lstReturn;
        }

        /// <summary>
        /// INSERT OR REPLACE overwrites any row with the same ID; since ID is only set at
        /// construction, saving a loaded object rewrites its own row.
        /// </summary>
        public bool Save()
        {
            string myQuery = "INSERT OR REPLACE INTO WebCusGroup (ID,name,description,statuse) " +
                  "values" +
                  "('" + this.ID.ToString() + "'," +
                  "'" + EscapeSql(this.name) + "'," +
                  "'" + EscapeSql(this.description) + "'," +
                  "'" + this.statuse.ToString() + "')";
            Database myDB = new Database();
            myDB.ExecuteQuery(myQuery);
            return true;
        }
        public static bool BulkSave(IEnumerable<CLSCusGroup> groups)
        {
            Database database = new Database();
            return database.SaveCustomerGroups(groups);
        }
        #endregion

        #region public property
        public int ID
        {
            get
            {
                return _ID;
            }
        }
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        public bool statuse
        {
            get { return _statuse; }
            set { _statuse = value; }
        }

        public override string ToString()
        {
            return this.name.ToString();
        }
        #endregion

    }
}
