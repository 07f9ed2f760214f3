/*
 * Maps rows of the SQLite table WebReceptionHavale, each holding a bank ID, a price, a date and a
 * short Type, to objects and back with concatenated SQL. GetByIDSanad and the ID constructor
 * select rows and pass the cursor to LoadData, which parses the text columns. Save inserts the
 * current values and DeleteByIDSanad clears every row of one IDSanad. With no UPDATE, a stored row
 * is replaced by deleting and saving again. The SELECT column lists, LoadData's indexes and
 * CreateTableQuery must agree on column order.
 */
using Android.Database;
using Newtonsoft.Json;
using IXRIVAN.Classes;
using System;
using System.Collections.Generic;

namespace IXRIVAN.DAL
{
    [JsonObject(MemberSerialization.OptOut)]
    public class CLSReceptionHavale
    {
        #region Field
        public Guid Guid { get; set; }
        /// <summary>
        /// ID is assigned by the AUTOINCREMENT column, so it is 0 on any object that was not loaded
        /// from a row.
        /// </summary>
        private int _ID = 0;
        private int _IDSanad = 0;
        private string _Number = "";
        /// <summary>
        /// Stored in the IDBank column and exposed through the BankID property.
        /// </summary>
        private int _IDBank = 0;
        private decimal _Price = 0;
        private DateTime _Date = DateTime.Now;
        private string _DESCRIPTION = "";
        /// <summary>
        /// Modified stays DateTime.MaxValue until it is set or loaded.
        /// </summary>
        private DateTime _Modified = DateTime.MaxValue;
        /// <summary>
        /// Saved as text and parsed back with short.Parse from column 8.
        /// </summary>
        private short _Type=0;
        #endregion
        #region Constructir
        /// <summary>
        /// Reads the row at index from a cursor the caller opened and must close; LoadData also
        /// gives the object a Guid if a row is read.
        /// </summary>
        public CLSReceptionHavale(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        /// <summary>
        /// Loads the row with this primary key; if none matches, every property keeps its default
        /// and ID stays 0.
        /// </summary>
        public CLSReceptionHavale(int ID)
        {
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }

            LoadData(ID);
        }
        public CLSReceptionHavale()
        {
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }
        }
        /// <summary>
        /// Creates an unsaved row with ID 0. type comes last here, matching its place as the last
        /// column, and Number and Description pass through FixString.
        /// </summary>
        public CLSReceptionHavale(int IDSanad,
             string Number,
             int Bankid,
            decimal Price,
            DateTime Date,
            string Description,
            DateTime Modified,short type)
        {
            this._ID = 0;
            this.IDSanad = IDSanad;
            this.Number = Number;
            this.BankID = Bankid;
            this.Price = Price;
            this.Date = Date;
            this.Description = Description;
            this.Modified = Modified;
            this.Type = type;
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }
        }

        #endregion
        #region Database
        /// <summary>
        /// Doubles single quotes so text fits inside a '...' SQL literal and turns null into an
        /// empty string; for example O'Reilly becomes O''Reilly.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// Selects at most one row by primary key, parses it with index 0 and closes the cursor.
        /// </summary>
        private void LoadData(int ID)
        {
            string sql = "Select ID,IDSanad, Number,IDBank,Price,Date,Description,Modified,Type from WebReceptionHavale where ID=" + ID.ToString();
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
            // Index 0 rewinds; a larger index only steps one row forward, so calls must come in
            // order 0, 1, 2... on the same cursor.
            if (index <= 0)
            {
                cr.MoveToFirst();
            }
            else
            {
                cr.MoveToNext();
            }

            // Column 3, IDBank, is an INTEGER column and is read with GetInt; Price, both dates
            // and Type are text and are parsed, and a value that does not parse throws.
            _ID = cr.GetInt(0);

            IDSanad = cr.GetInt(1);
            Number = cr.GetString(2);
            BankID = cr.GetInt(3);
            Price = decimal.Parse(cr.GetString(4));
            Date = DateTime.Parse(cr.GetString(5));
            Description = cr.GetString(6);
            Modified = DateTime.Parse(cr.GetString(7));
            Type= short.Parse(cr.GetString(8));
            // Cursor-built objects get a Guid here, since the cursor constructor does not assign
            // one.
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }
        }
        /// <summary>
        /// Deletes every row of one IDSanad and returns true once ExecuteQuery returns.
        /// </summary>
        public static bool DeleteByIDSanad(int IDSanad)
        {
            string sql = "delete from WebReceptionHavale where IDSanad=" + IDSanad.ToString();
            Classes.Database d = new Classes.Database();

            d.ExecuteQuery(sql);
            return true;
        }
        /// <summary>
        /// Inserts a new row; the table assigns ID, and this object's ID stays 0. Number and
        /// Description are escaped, and the other values are written with ToString under the
        /// current culture, which LoadData must parse back. Each call adds another row.
        /// </summary>
        public bool Save()
        {
            string sql = "INSERT into WebReceptionHavale (IDSanad, Number,IDBank,Price,Date,Description,Modified,Type)" +
                " values('" + this.IDSanad.ToString() +
                "','" + Escape(this.Number) + "'," +
                "'" + this.BankID.ToString() + "'," +
                "'" + this.Price.ToString() + "'," +
                "'" + this.Date.ToString() + "'," +
                "'" + Escape(this.Description) + "'," +
                "'" + this.Modified.ToString() +
                "','" + this.Type.ToString()+"')";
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
        /// <summary>
        /// The setter stores the result of Classes.Text.FixString, including when LoadData fills
        /// it.
        /// </summary>
        public string Number
        {
            get
            {
                return _Number;
            }
            set
            {
                _Number = Classes.Text.FixString(value);
            }
        }
        public int BankID
        {
            get
            {
                return _IDBank;
            }
            set
            {
                _IDBank = value;
            }
        }
        /// <summary>
        /// Derived from Date through the PersianCalendar helper on every read; the table does not
        /// store it.
        /// </summary>
        public string DateSH
        {
            get
            {
                return new PersianCalendar(Date).DateSH;
            }
        }
        /// <summary>
        /// A non-empty Number is included after the label; when Number is empty the text skips it
        /// and starts with a space.
        /// </summary>
        public string AutoDesc
        {
            get
            {
                if (!String.IsNullOrEmpty(this.Number))
                    return "حواله " + "ش " + this.Number + " سررسید" + this.DateSH;
                return " حواله سررسید" + this.DateSH;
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
        public DateTime Date
        {
            get
            {
                return _Date;
            }
            set
            {
                _Date = value;
            }
        }
        public string Description
        {
            get
            {
                return _DESCRIPTION;
            }
            set
            {
                _DESCRIPTION = Classes.Text.FixString(value);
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
        /// <summary>
        /// Any short is accepted; no range check is made here.
        /// </summary>
        public short Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }
        #endregion
        #region Static Method
        /// <summary>
        /// Returns every row of one IDSanad, or an empty list when the cursor is null or has no
        /// rows.
        /// </summary>
        public static List<CLSReceptionHavale> GetByIDSanad(int IDSanad)
        {
            List<CLSReceptionHavale> list = new List<CLSReceptionHavale>();
            string sql = "Select ID,IDSanad, Number,IDBank,Price,Date,Description,Modified,Type from WebReceptionHavale where IDSanad='" + IDSanad.ToString() + "'";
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
                list.Add(new CLSReceptionHavale(cr, i));
            }
            cr.Close();
            return list;
        }
        #endregion
        #region Const
        /// <summary>
        /// IDBank is INTEGER, so it is read with GetInt, while Price, the dates and Type are text
        /// columns and are parsed on load.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebReceptionHavale (ID INTEGER PRIMARY KEY AUTOINCREMENT,IDSanad INTEGER, Number VARCHAR,IDBank INTEGER,Price NVARCHAR,Date VARCHAR ,Description VARCHAR,Modified VARCHAR,Type VARCHAR);";
        #endregion
    }
}
