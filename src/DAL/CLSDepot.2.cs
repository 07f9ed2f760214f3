/*
 * Maps rows of the WebDepot SQLite table to objects and back. An object is built from a cursor
 * row, looked up by ID, or filled from values. GetAll reads every row whose statuse text is "True"
 * and builds one object per row by calling the cursor constructor with increasing indexes, which
 * depends on LoadData stepping the cursor one row per call. Save writes the object back with
 * INSERT OR REPLACE keyed on ID. Both boolean columns hold the text of bool.ToString and are read
 * back with bool.Parse, so the two sides must keep that form.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using Android.Content;
using System.ComponentModel;
using System;

namespace IXRIVAN.DAL
{
    class CLSDepot
    {
        /// <summary>
        /// ID is the primary key, so Save's INSERT OR REPLACE overwrites the row with the same ID;
        /// statuse and Manfi are VARCHAR because they hold "True" or "False" text.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebDepot (ID INTEGER PRIMARY KEY,name VARCHAR,Description VARCHAR,statuse VARCHAR,Manfi VARCHAR );";

        #region Private Fields 
        private Int16 _ID;
        private String _name = "";
        private String _description = "";
        /// <summary>
        /// Both flags default to true, so an object whose load finds no row reports statuse and
        /// Manfi as true.
        /// </summary>
        private bool _statuse = true;
        private bool _Manfi = true;
        #endregion


        #region Constructors
        /// <summary>
        /// Reads the row at index from an open cursor that the caller owns and closes; on any
        /// exception the object keeps its defaults.
        /// </summary>
        public CLSDepot(Android.Database.ICursor cr, int index)
        {
            try
            {
                LoadData(cr, index);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Looks the depot up by ID; when no row matches, ID stays 0 and the other fields keep
        /// their defaults.
        /// </summary>
        public CLSDepot(Int16 ID)
        {
            try
            {
                LoadData(ID);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }

        }

        /// <summary>
        /// Fills the fields from values without touching the database; name and Description go
        /// through their setters, so Text.FixString is applied to them.
        /// </summary>
        public CLSDepot(Int16 ID, String name, String Description, Boolean statuse, Boolean Manfi)
        {
            try
            {
                this._ID = ID;
                this.name = name;
                this.Description = Description;
                this.statuse = statuse;

                this.Manfi = Manfi;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
            return;
        }
        #endregion


        #region Private Methods
        private void LoadData(Int16 ID)
        {
            // J records the last step reached and goes into the log message, so a logged failure
            // shows how far the load got.
            int J = 0;
            String SQLString = "Select ID,name,Description,statuse,Manfi from WebDepot where ID=" + ID.ToString() + "";
            try
            {
                J = 1;
                J = 2;
                Database db = new Database();

                J = 3;
                Android.Database.ICursor cr = db.GetRecordCursor(SQLString);
                J = 4;
                this.LoadData(cr, 0);
                J = 5;
                cr.Close();
                J = 6;
            }
            catch (Exception Ex)
            {
                Loger.StartLog(Ex, "ID:" + ID.ToString() + " Line:" + J.ToString() + "/short ID/" + SQLString);
                return;
            }

        }

        /// <summary>
        /// Index 0 or less moves to the first row and any other index moves one row forward, so
        /// callers must ask for rows 0, 1, 2 in order on the same cursor, as GetAll does. A null,
        /// empty or column-less cursor, or an index at or past Count, returns without changing
        /// anything.
        /// </summary>
        private void LoadData(Android.Database.ICursor cr, int index)
        {
            int J = 0;
            try
            {
                J = 1;

                if (cr == null)
                {
                    return;
                }
                J = 2;
                if (cr.Count == 0)
                {
                    return;
                }
                J = 3;
                if (cr.ColumnCount == 0)
                {
                    return;
                }
                J = 4;
                if (index >= cr.Count)
                {
                    return;
                }
                J = 5;
                if (index <= 0)
                {
                    cr.MoveToFirst();
                }
                else
                {
                    cr.MoveToNext();
                }
                J = 6;
                // Columns are read by position, so the SELECT order ID, name, Description,
                // statuse, Manfi must not change.
                this._ID = cr.GetShort(0);
                J = 7;
                this.name = cr.GetString(1);
                J = 8;
                this.Description = cr.GetString(2);
                J = 9;
                // Only "True" or "False" parses; other text throws, the catch logs J as 9 or 10,
                // and the remaining fields are not read.
                this.statuse = bool.Parse(cr.GetString(3));
                J = 10;
                this.Manfi = bool.Parse(cr.GetString(4));
                J = 11;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, J.ToString() + "/ID:" + this.ID.ToString() + "/Index:" + index.ToString() + "/Android.Database.ICursor cr, int index");
            }

        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: it's becomes
        /// it''s. Null stays null, which concatenation writes as empty text.
        /// </summary>
        private static String EscapeSql(String value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }
        #endregion

        #region Public Methods

        public static System.Collections.Generic.List<IXRIVAN.DAL.CLSDepot> GetAll()
        {
            try
            {
                System.Collections.Generic.List<CLSDepot> l = new System.Collections.Generic.List<CLSDepot>();

                // true.ToString() gives "True", the same text Save writes for statuse true.
                String SQLString = "Select ID,name,Description,statuse,Manfi from WebDepot where statuse='" + true.ToString() + "'";

                Database MyDB = new Database();
                Android.Database.ICursor Cr = MyDB.GetRecordCursor(SQLString);
                if (Cr == null)
                {
                    return l;
                }
                if (Cr.Count > 0 && Cr.ColumnCount > 0)
                {


                    // Each constructor call advances the shared cursor by one row.
                    for (int I = 0; I < Cr.Count; I++)
                    {
                        l.Add(new CLSDepot(Cr, I));
                    }
                }
                Cr.Close();
                return l;

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                // Callers get null on failure, but an empty list when the cursor is null or has no
                // rows.
                return null;
            }

        }

        public Boolean Save()
        {
            try
            {
                // Returns false only when an exception reaches the catch.
                String SQLString = "INSERT OR REPLACE INTO WebDepot (ID,name,Description,statuse,Manfi) values('" + this.ID + "','" + EscapeSql(this.name) + "','" + EscapeSql(this.Description) + "','" + this.statuse + "','" + this.Manfi + "')";
                IXRIVAN.DAL.Database MyDB = new IXRIVAN.DAL.Database();
                MyDB.ExecuteQuery(SQLString);

                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }

        }

        #endregion


        #region Properties
        public Int16 ID
        {
            get
            {
                return this._ID;
            }
        }

        public String name
        {
            set
            {
                try
                {
                    // If Text.FixString throws, the previous name is kept.
                    this._name = Text.FixString(value);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
            get
            {
                return this._name;
            }
        }

        public Boolean statuse
        {
            get
            {
                return this._statuse;
            }
            set
            {
                this._statuse = value;
            }
        }

        public Boolean Manfi
        {
            get
            {
                return this._Manfi;
            }
            set
            {
                this._Manfi = value;
            }
        }

        public String Description
        {
            get
            {
                return this._description;
            }
            set
            {
                try
                {
                    this._description = Text.FixString(value);
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                }
            }
        }

        #endregion

    }




}
