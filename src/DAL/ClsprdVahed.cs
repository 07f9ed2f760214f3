/*
 * Reads and writes the rows of the WebPrdVahed table (id, name, description and a status flag
 * stored as "True" or "False" text) through the shared Database helper, using the same cursor
 * stepping by row index as the other row classes. GetAll returns only active rows, and Save writes
 * one row with insert-or-replace.
 */
using System;
using System.Collections.Generic;
using Android.Database;

namespace IXRIVAN.DAL
{
    class ClsprdVahed
    {
        public const string CreateTableQuery =
           "CREATE TABLE IF NOT EXISTS " +
           "WebPrdVahed " +
           "(" +
           "ID INTEGER PRIMARY KEY" +
           ",name VARCHAR" +
           ",description VARCHAR" +
           " , statuse VARCHAR" + ");";
        private int _id = 0;
        private string _name = "";
        private string _description = "";
        /// <summary>
        /// New objects count as active unless a status is given or loaded.
        /// </summary>
        private bool _statuse = true;

        /// <summary>
        /// Used by GetAll; index 0 moves the cursor to the first row and any larger index advances
        /// by one, so indexes must be passed in order.
        /// </summary>
        private ClsprdVahed(ICursor cr, int index)
        {
            LoadData(cr, index);
        }

        /// <summary>
        /// If no row matches, the fields keep their defaults: id 0, empty strings and an active
        /// status.
        /// </summary>
        public ClsprdVahed(int id)
        {
            LoadData(id);
        }


        public ClsprdVahed(int id, string name, string description, bool statuse)
        {
            _id = id;
            Name = name;
            Description = description;
            Statuse = statuse;
        }

        private void LoadData(int id)
        {
            using (var cr = Database.GetRecordCursor("Select ID,name,description,statuse from WebPrdVahed where ID=" + id))
            {
                LoadData(cr, 0);
                cr.Close();
            }
        }

        /// <summary>
        /// There is no exception handling here, so a status text that bool.Parse rejects propagates
        /// to the caller.
        /// </summary>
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
            if (index <= 0)
                cr.MoveToFirst();
            else
                cr.MoveToNext();
            _id = cr.GetInt(0);
            Name = cr.GetString(1);
            Description = cr.GetString(2);
            Statuse = bool.Parse(cr.GetString(3));
        }

        /// <summary>
        /// Only rows whose statuse text is 'True' are returned; a null cursor yields an empty list,
        /// and parse errors are not caught.
        /// </summary>
        public static List<ClsprdVahed> GetAll()
        {
            var res = new List<ClsprdVahed>();
            var sql = "Select ID,name,description,statuse from WebPrdVahed where statuse='" + true + "'";
            using (var cr = Database.GetRecordCursor(sql))
            {
                if (cr == null)
                    return res;
                for (var i = 0; i < cr.Count; i++)
                {
                    res.Add(new ClsprdVahed(cr, i));
                }
                cr.Close();
            }

            return res;
        }

        /// <summary>
        /// INSERT OR REPLACE keyed on ID, so saving with an existing id overwrites that row; it
        /// always returns true.
        /// </summary>
        public bool Save()
        {
            Database.ExecuteQuery(
                "INSERT OR REPLACE INTO WebPrdVahed" +
                " (ID,name,description,statuse)" +
                " values('" + Id + "','" + Name?.Replace("'", "''") + "','" + Description?.Replace("'", "''") + "','" + Statuse + "'" + ")"
                );
            return true;
        }
        /// <summary>
        /// Read-only; only the constructors and LoadData set it.
        /// </summary>
        public int Id
        {
            get { return _id; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public bool Statuse
        {
            get { return _statuse; }
            set { _statuse = value; }
        }
    }
}
