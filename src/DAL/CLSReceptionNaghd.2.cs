/*
 * Maps rows of the SQLite table WebReceptionNaghd, each holding an IDSandogh, a price, a
 * description and dates, to objects and back with concatenated SQL. GetByIDSanad and the ID
 * constructor pass a cursor to LoadData, Save inserts the current values, and DeleteByIDSanad
 * clears every row of one IDSanad. Unlike DateM, the DateSH column is only written, as a text copy
 * computed from DateM when Save runs, and it is never read back. AutoDesc and AutoRowDesc return
 * fixed text.
 */
using Android.Database;
using Newtonsoft.Json;
using IXRIVAN.Classes;
using System;
using System.Collections.Generic;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// OptOut serializes every public property, so the fixed AutoDesc and AutoRowDesc strings and
    /// the computed DateSH also appear in the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class CLSReceptionNaghd
    {
        #region Field
        public Guid Guid { get; set; }
        private int _ID = 0;
        private int _IDSanad = 0;
        private int _IDSandogh = 0;
        private decimal _Price = 0;
        private DateTime _DateM = DateTime.Now;
        private string _Description = "";
        /// <summary>
        /// Modified defaults to the moment of construction here, not to DateTime.MaxValue.
        /// </summary>
        private DateTime _Modified = DateTime.Now;
        #endregion
        #region Constructir
        /// <summary>
        /// Reads the row at index from a cursor the caller opened and must close; Guid is left as
        /// Guid.Empty.
        /// </summary>
        public CLSReceptionNaghd(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public CLSReceptionNaghd()
        {
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }
        }
        /// <summary>
        /// Loads the row with this primary key; if none matches, every property keeps its default
        /// and ID stays 0.
        /// </summary>
        public CLSReceptionNaghd(int ID)
        {
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }
            LoadData(ID);
        }
        /// <summary>
        /// Creates an unsaved row with ID 0; Description passes through FixString.
        /// </summary>
        public CLSReceptionNaghd(int IDSanad,
            int IDSandogh,
            decimal Price,
            DateTime Datem,
            string Description,
            DateTime Modified)
        {
            this._ID = 0;
            this.IDSanad = IDSanad;
            this.IDSandogh = IDSandogh;
            this.Price = Price;
            this.DateM = Datem;
            this.Description = Description;
            this.Modified = Modified;
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }
        }

        #endregion
        #region Database
        /// <summary>
        /// Doubles single quotes so text fits inside a '...' SQL literal and turns null into an
        /// empty string.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// The SELECT lists Description before DateM, and LoadData's indexes depend on that order.
        /// </summary>
        private void LoadData(int ID)
        {
            string sql = "Select ID,IDSanad, IDSandogh,Price,Description,DateM ,DateSH,Modified from WebReceptionNaghd where ID=" + ID.ToString();
            Classes.Database d = new Classes.Database();
            ICursor cr = d.GetRecordCursor(sql);
            LoadData(cr, 0);
            cr.Close();
        }
        /// <summary>
        /// Returns with no change for a null, empty or column-less cursor, or an index past the
        /// last row.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            if (cr == null) return;
            if (cr.Count <= 0) return;
            if (cr.ColumnCount <= 0) return;
            if (index >= cr.Count) return;
            // Index 0 rewinds; a larger index only steps forward one row, so indexes must be
            // passed in order on the same cursor.
            if (index <= 0)
            {
                cr.MoveToFirst();
            }
            else
            {
                cr.MoveToNext();
            }

            // Column 6, DateSH, is skipped because the DateSH property is recomputed from DateM;
            // Modified is taken from column 7. Price and dates are parsed from text and throw if
            // they do not parse.
            _ID = cr.GetInt(0);

            IDSanad = cr.GetInt(1);
            IDSandogh = cr.GetInt(2);
            Price = decimal.Parse(cr.GetString(3));
            Description = cr.GetString(4);
            DateM= DateTime.Parse(cr.GetString(5));
            Modified = DateTime.Parse(cr.GetString(7));
        }
        /// <summary>
        /// Deletes every row of one IDSanad and returns true once ExecuteQuery returns.
        /// </summary>
        public static bool DeleteByIDSanad(int IDSanad)
        {
            string sql = "delete from WebReceptionNaghd where IDSanad=" + IDSanad.ToString();
            Classes.Database d = new Classes.Database();

            d.ExecuteQuery(sql);
            return true;
        }
        /// <summary>
        /// Inserts a new row; the table assigns ID. DateSH is evaluated at this moment from DateM
        /// and stored as text, so later changes to DateM do not update the stored copy unless the
        /// row is saved again.
        /// </summary>
        public bool Save()
        {
            string sql = "INSERT into WebReceptionNaghd (IDSanad, IDSandogh,Price,Description,DateM ,DateSH,Modified)" +
                " values('" + this.IDSanad.ToString() +
                "','" + this.IDSandogh.ToString() + "'," +
                "'" + this.Price.ToString() + "'," +
                "'" + Escape(this.Description) + "'," +
                "'" + this.DateM.ToString() + "'," +
                "'" + this.DateSH + "'," +
                "'" + this.Modified.ToString() +
                "')";
            Classes.Database d = new Classes.Database();

            d.ExecuteQuery(sql);
            return true;
        }
        #endregion
        #region Public
        public int ID
        {
            get
            {
                return _ID;
            }
        }
        public int IDSanad
        {
            get
            {
                return _IDSanad;
            }
            set
            {
                _IDSanad = value;
            }
        }
        public int IDSandogh
        {
            get
            {
                return _IDSandogh;
            }
            set
            {
                _IDSandogh = value;
            }
        }

        /// <summary>
        /// Fixed text, independent of the row's data.
        /// </summary>
        public string AutoDesc
        {
            get
            {
                return "نقدی";
            }
        }
        public decimal Price
        {
            get
            {
                return _Price;
            }
            set
            {
                _Price = value;
            }
        }
        public DateTime DateM
        {
            get
            {
                return _DateM;
            }
            set
            {
                _DateM = value;
            }
        }
        /// <summary>
        /// Derived from DateM on each read, not from the stored DateSH column.
        /// </summary>
        public string DateSH
        {
            get
            {
                return new PersianCalendar(DateM).DateSH;
            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = Classes.Text.FixString(value);
            }
        }
        /// <summary>
        /// Fixed text like AutoDesc, independent of the row.
        /// </summary>
        public string AutoRowDesc
        {
            get
            {
                return "نقد";
            }
        }
        public DateTime Modified
        {
            get
            {
                return _Modified;
            }
            set
            {
                _Modified = value;
            }
        }

        #endregion
        #region Static Method
        /// <summary>
        /// Returns every row of one IDSanad, or an empty list when the cursor is null or has no
        /// rows.
        /// </summary>
        public static List<CLSReceptionNaghd> GetByIDSanad(int IDSanad)
        {
            List<CLSReceptionNaghd> list = new List<CLSReceptionNaghd>();
            string sql = "Select ID,IDSanad,IDSandogh,Price,Description,DateM ,DateSH,Modified from WebReceptionNaghd where IDSanad='" + IDSanad.ToString() + "'";
            Classes.Database d = new Classes.Database();
            ICursor cr = d.GetRecordCursor(sql);
            if (cr == null) return list;
            if (cr.Count <= 0 || cr.ColumnCount <= 0)
            {
                cr.Close();
                return list;
            }
            // Each constructor call advances the shared cursor one row, so i must start at 0 and
            // step by one.
            for (int i = 0; i < cr.Count; i++)
            {
                list.Add(new CLSReceptionNaghd(cr, i));
            }
            cr.Close();
            return list;
        }
        #endregion
        #region Const
        /// <summary>
        /// Price, DateM and Modified are text columns, which is why LoadData parses them.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebReceptionNaghd (ID INTEGER PRIMARY KEY AUTOINCREMENT,IDSanad INTEGER, IDSandogh INTEGER,Price VARCHAR,Description NVARCHAR,DateM VARCHAR ,DateSH VARCHAR,Modified VARCHAR);";
        #endregion
    }
}
