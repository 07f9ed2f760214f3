/*
 * Maps rows of the WebPRDVahedMulti SQLite table to objects, each keyed by PRDID and holding four
 * groups of ID, quantity and name. Rows are read through an Android cursor: GetAll walks one
 * cursor and builds an object per row index, while the int constructor runs its own query and
 * reads the first row. Save writes all thirteen columns back with INSERT OR REPLACE, so a stored
 * row with the same PRDID is overwritten. IDs and quantities are stored as text and parsed on
 * load, and the constructors and data methods catch exceptions and log them through Loger.StartLog
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXRIVAN.DAL
{
    class CLSPRDVahedMulti
    {
        /// <summary>
        /// IDs and quantities are VARCHAR columns, so LoadData reads them as strings and parses
        /// them; PRDID is the integer primary key that lets INSERT OR REPLACE in Save overwrite an
        /// existing row.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebPRDVahedMulti (PRDID INTEGER PRIMARY KEY,V1ID VARCHAR,V1QT VARCHAR ,V1Name NVARCHAR,V2ID VARCHAR,V2QT VARCHAR ,V2Name NVARCHAR,V3ID VARCHAR,V3QT VARCHAR ,V3Name NVARCHAR,V4ID VARCHAR,V4QT VARCHAR ,V4Name NVARCHAR);";
        private int _PRDID;
        private short _V1ID;
        private double _V1QT;
        /// <summary>
        /// Names default to an empty string, which the full constructor keeps when it is given a
        /// null name.
        /// </summary>
        private string _V1Name = "";
        private short _V2ID;
        private double _V2QT;
        private string _V2Name = "";
        private short _V3ID;
        private double _V3QT;
        private string _V3Name = "";
        private short _V4ID;
        private double _V4QT;
        private string _V4Name = "";
        public CLSPRDVahedMulti()
        {
        }
        /// <summary>
        /// The cursor is stepped once per call rather than moved to index, so callers must pass 0,
        /// 1, 2 and so on in order on the same cursor, as GetAll does.
        /// </summary>
        public CLSPRDVahedMulti(Android.Database.ICursor cr, int index)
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
        /// If the query fails or finds no row, the object keeps its defaults: PRDID 0, numbers 0
        /// and empty names.
        /// </summary>
        public CLSPRDVahedMulti(int ID)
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
        /// PRDID has no setter, so it is assigned through the field; null names are skipped and the
        /// empty defaults remain.
        /// </summary>
        public CLSPRDVahedMulti(int PRDID, short V1ID, double V1QT, string V1Name, short V2ID, double V2QT, string V2Name, short V3ID, double V3QT, string V3Name, short V4ID, double V4QT, string V4Name)
        {
            try
            {
                this._PRDID = PRDID;
                this.V1ID = V1ID;
                this.V1QT = V1QT;
                if (V1Name != null)
                    this.V1Name = V1Name;
                this.V2ID = V2ID;
                this.V2QT = V2QT;
                if (V2Name != null)
                    this.V2Name = V2Name;
                this.V3ID = V3ID;
                this.V3QT = V3QT;
                if (V3Name != null)
                    this.V3Name = V3Name;
                this.V4ID = V4ID;
                this.V4QT = V4QT;
                if (V4Name != null)
                    this.V4Name = V4Name;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

            }
        }
        private void LoadData(int PRDID)
        {
            try
            {
                // PRDID is an int, so appending it puts only digits and a possible minus sign into
                // the query.
                string qr = "Select PRDID,V1ID,V1QT,V1Name,V2ID,V2QT,V2Name,V3ID,V3QT,V3Name,V4ID,V4QT,V4Name from WebPRDVahedMulti where PRDID=" + PRDID;
                Database dtb = new Database();
                Android.Database.ICursor cr = dtb.GetRecordCursor(qr);
                LoadData(cr, 0);
                cr.Close();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

            }
        }
        /// <summary>
        /// Each guard below returns without touching any field: a null cursor, no rows, no columns,
        /// or an index at or past the row count.
        /// </summary>
        private void LoadData(Android.Database.ICursor cr, int index)
        {
            try
            {
                if (cr == null)
                    return;

                if (cr.Count == 0)
                    return;

                if (cr.ColumnCount == 0)
                    return;

                if (index >= cr.Count)
                    return;

                // Only the sign of index picks the move: 0 or less goes to the first row, anything
                // positive steps one row forward. With three rows in GetAll, i=0 reads row 0, i=1
                // steps to row 1, and i=2 steps to row 2.
                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();

                // Column positions 0 to 12 follow the SELECT order. A parse failure, such as
                // non-numeric text or an ID above 32767 for Int16, throws; the exception is logged
                // and every field after the failing one keeps its earlier value.
                this._PRDID = cr.GetInt(0);
                this.V1ID = Int16.Parse(cr.GetString(1));
                this.V1QT = Double.Parse(cr.GetString(2));
                this.V1Name = cr.GetString(3);
                this.V2ID = Int16.Parse(cr.GetString(4));
                this.V2QT = Double.Parse(cr.GetString(5));
                this.V2Name = cr.GetString(6);
                this.V3ID = Int16.Parse(cr.GetString(7));
                this.V3QT = Double.Parse(cr.GetString(8));
                this.V3Name = cr.GetString(9);
                this.V4ID = Int16.Parse(cr.GetString(10));
                this.V4QT = Double.Parse(cr.GetString(11));
                this.V4Name = cr.GetString(12);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);

            }
        }
        /// <summary>
        /// Returns an empty list for a null cursor and null when an exception reaches the catch.
        /// </summary>
        public static List<CLSPRDVahedMulti> GetAll()
        {
            try
            {
                List<CLSPRDVahedMulti> Lst = new List<CLSPRDVahedMulti>();
                string qr = "Select PRDID,V1ID,V1QT,V1Name,V2ID,V2QT,V2Name,V3ID,V3QT,V3Name,V4ID,V4QT,V4Name from WebPRDVahedMulti";
                Database dtb = new Database();
                Android.Database.ICursor cr = dtb.GetRecordCursor(qr);
                if (cr == null)
                    return Lst;
                for (int i = 0; i < cr.Count; i++)
                {
                    // Each object is added even if its row failed to load, so it may hold defaults
                    // or be only partly filled.
                    Lst.Add(new CLSPRDVahedMulti(cr, i));
                }
                cr.Close();
                return Lst;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Doubles every single quote so a name cannot end the SQL string literal early; for
        /// example a'b becomes a''b. A null input gives null, which concatenation turns into empty
        /// text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public bool Save()
        {
            try
            {
                // Every value, numbers included, is quoted as text. Doubles are written with their
                // default string form, so a V1QT of 2.5 is stored as '2.5' and parsed back by
                // Double.Parse on load.
                string qr = "INSERT OR REPLACE INTO WebPRDVahedMulti" +
                    "(PRDID,V1ID,V1QT,V1Name,V2ID,V2QT,V2Name,V3ID,V3QT,V3Name,V4ID,V4QT,V4Name) values(" +
                    "'" + PRDID + "','" + V1ID + "','" + V1QT + "','" + EscapeSql(V1Name) + "'" +
                    ",'" + V2ID + "','" + V2QT + "','" + EscapeSql(V2Name) + "'" +
                    ",'" + V3ID + "','" + V3QT + "','" + EscapeSql(V3Name) + "'" +
                    ",'" + V4ID + "','" + V4QT + "','" + EscapeSql(V4Name) + "'" +
                    ")";
                Database dtb = new Database();
                dtb.ExecuteQuery(qr);
                // True only means ExecuteQuery returned without throwing.
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Read-only, so Save always writes the key that a constructor or LoadData set.
        /// </summary>
        public int PRDID
        {
            get
            {
                return _PRDID;
            }
        }
        /// <summary>
        /// The ID, quantity and name properties store values as given, with no range or null
        /// checks.
        /// </summary>
        public short V1ID
        {
            get
            {
                return _V1ID;
            }

            set
            {
                _V1ID = value;
            }
        }
        public double V1QT
        {
            get
            {
                return _V1QT;
            }

            set
            {
                _V1QT = value;
            }
        }
        public string V1Name
        {
            get
            {
                return _V1Name;
            }

            set
            {
                _V1Name = value;
            }
        }
        public short V2ID
        {
            get
            {
                return _V2ID;
            }

            set
            {
                _V2ID = value;
            }
        }
        public double V2QT
        {
            get
            {
                return _V2QT;
            }

            set
            {
                _V2QT = value;
            }
        }
        public string V2Name
        {
            get
            {
                return _V2Name;
            }

            set
            {
                _V2Name = value;
            }
        }
        public short V3ID
        {
            get
            {
                return _V3ID;
            }

            set
            {
                _V3ID = value;
            }
        }
        public double V3QT
        {
            get
            {
                return _V3QT;
            }

            set
            {
                _V3QT = value;
            }
        }
        public string V3Name
        {
            get
            {
                return _V3Name;
            }

            set
            {
                _V3Name = value;
            }
        }
        public short V4ID
        {
            get
            {
                return _V4ID;
            }

            set
            {
                _V4ID = value;
            }
        }
        public double V4QT
        {
            get
            {
                return _V4QT;
            }

            set
            {
                _V4QT = value;
            }
        }
        public string V4Name
        {
            get
            {
                return _V4Name;
            }

            set
            {
                _V4Name = value;
            }
        }
    }
}
