/*
 * Maps rows of the WebPrdVahed table to objects and back. A row can be loaded by ID or from a
 * position in an open cursor. GetAll lists the rows whose statuse text equals true.ToString(), and
 * Save writes the object back with INSERT OR REPLACE keyed on ID. The flag is stored as text and
 * read with bool.Parse, so the text Save writes and the text LoadData parses must stay in the same
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Database;

namespace IXRIVAN.DAL
{
    class CLSPRDVahed
    {
        /// <summary>
        /// statuse is VARCHAR. Save stores bool.ToString() ("True" or "False"), and LoadData parses
        /// that text back with bool.Parse.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebPrdVahed (ID INTEGER PRIMARY KEY,name VARCHAR,description VARCHAR , statuse VARCHAR);";

        #region members
        int _ID;
        string _name = "";
        string _description = "";
        /// <summary>
        /// New objects start as active, and a load that finds no row keeps this default.
        /// </summary>
        bool _statuse = true;
        #endregion

        #region constructors
        /// <summary>
        /// Reads the row at index from a cursor the caller opened; the caller also closes it.
        /// </summary>
        public CLSPRDVahed(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public CLSPRDVahed(int ID)
        {
            LoadData(ID);
        }
        public CLSPRDVahed(int ID, string name, string description, bool statuse)
        {
            _ID = ID;
            this.name = name;
            this.description = description;
            this.statuse = statuse;


        }
        #endregion

        #region private methods
        /// <summary>
        /// If no row has this ID, every field keeps its default: ID 0, empty strings and statuse
        /// true.
        /// </summary>
        void LoadData(int ID)
        {
            string query = "Select ID,name,description,statuse from WebPrdVahed where ID=" + ID.ToString();
            Database db = new Database();
            ICursor cr = db.GetRecordCursor(query);
            LoadData(cr, 0);
            cr.Close();
        }

        void LoadData(ICursor cr, int index)
        {
            if (cr == null)
                return;
            if (cr.Count == 0)
                return;
            if (cr.ColumnCount == 0)
                return;

            if (index >= cr.Count)
                return;
            // index does not seek. Zero or less moves to the first row and any other value moves
            // one row forward. Callers must therefore pass 0, 1, 2, … in order on the same cursor.
            if (index <= 0)
                cr.MoveToFirst();
            else
                cr.MoveToNext();
            _ID = cr.GetInt(0);
            name = cr.GetString(1);
            description = cr.GetString(2);
            statuse = bool.Parse(cr.GetString(3));

        }
        #endregion

        #region public static methods
        public static List<CLSPRDVahed> GetAll()
        {

            List<CLSPRDVahed> list = new List<CLSPRDVahed>();
            // true.ToString() yields "True", the same text Save writes, so only active rows match.
            string query = "Select ID,name,description,statuse from WebPrdVahed where statuse='" + true.ToString() + "'";
            Database db = new Database();
            ICursor cr = db.GetRecordCursor(query);
            if (cr == null)
                return list;

            // Each constructor call moves the shared cursor one row forward, which keeps i and the
            // cursor position in step.
            for (int i = 0; i < cr.Count; i++)
                list.Add(new CLSPRDVahed(cr, i));
            cr.Close();
            return list;
        }

        public bool Save()
        {
            // ID is the primary key, so saving an existing ID replaces every column of that row.
            // Single quotes in the text fields are doubled so that the SQL string stays valid.
            string query = "INSERT OR REPLACE INTO WebPrdVahed (ID,name,description,statuse) values('" + ID.ToString() + "','" + (name ?? "").Replace("'", "''") + "','"
                + (description ?? "").Replace("'", "''") + "','" + statuse.ToString() + "')";
            Database db = new Database();
            db.ExecuteQuery(query);
            return true;

        }
        #endregion

        #region properties
        public int ID
        {
            get { return _ID; }

        }

        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        public bool statuse
        {
            get
            {
                return _statuse;
            }
            set
            {
                _statuse = value;
            }
        }
        #endregion
    }
}
