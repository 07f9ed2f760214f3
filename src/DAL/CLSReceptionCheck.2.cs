/*
 * Maps rows of the SQLite table WebReceptionCheck to objects and back, using SQL built by string
 * concatenation. GetByIDSanad and the ID constructor run a SELECT and pass the Android cursor to
 * LoadData, which parses the text columns into typed properties. Save inserts the current property
 * values as quoted literals, and DeleteByIDSanad removes every row of one IDSanad. There is no
 * UPDATE here, so a stored row is replaced by deleting its IDSanad group and saving again. The
 * SELECT column lists, the indexes read in LoadData and CreateTableQuery must keep the same column
 * order.
 */
using Android.Database;
using Android.Util;
using Newtonsoft.Json;
using IXRIVAN.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// OptOut makes Newtonsoft.Json serialize every public property unless it is marked to be
    /// ignored, so the read-only ID and the computed DateSH and AutoDesc are included too.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class CLSReceptionCheck
    {
        #region Field
        /// <summary>
        /// Guid is not a table column: Save never writes it and LoadData never reads it, so it
        /// identifies the instance only in memory or in JSON.
        /// </summary>
        public Guid Guid { get; set; }
        private int _ID = 0;
        private int _IDSanad = 0;
        private string _Number = "";
        private string _BankName = "";
        private decimal _Price = 0;
        private bool _Aval2re = false;
        private short _Statuse = 0;
        private bool _Personal = false;
        /// <summary>
        /// Date defaults to the moment of construction, while Modified defaults to
        /// DateTime.MaxValue until it is set or loaded.
        /// </summary>
        private DateTime _Date = DateTime.Now;
        private string _HesabNum = "";
        private string _PoshtNomreh = "";
        private string _DESCRIPTION = "";
        private DateTime _Modified = DateTime.MaxValue;
        #endregion
        #region Constructir
        /// <summary>
        /// Reads the row at index from a cursor the caller already opened; the caller keeps
        /// ownership and must close it. Guid is left as Guid.Empty by this constructor.
        /// </summary>
        public CLSReceptionCheck(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        /// <summary>
        /// Loads the row with this primary key; if no row matches, LoadData returns early and every
        /// property keeps its default, with ID staying 0.
        /// </summary>
        public CLSReceptionCheck(int ID)
        {
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }
            LoadData(ID);
        }
        public CLSReceptionCheck()
        {
            if (this.Guid == Guid.Empty)
            {
                this.Guid = Guid.NewGuid();
            }
        }
        /// <summary>
        /// Creates an unsaved cheque: ID is 0 because the table assigns it on insert, and the
        /// string arguments go through the property setters and therefore through FixString.
        /// </summary>
        public CLSReceptionCheck(int IDSanad,
            bool Aval2re,
            string Number,
            string BankName,
            decimal Price,
            short Status,
            bool Personal,
            DateTime Date,
            string HesabNum,
            string PoshtNomreh,
            string Description,
            DateTime Modified)
        {
            this._ID = 0;
            this.IDSanad = IDSanad;
            this.Aval2re = Aval2re;
            this.Number = Number;
            this.BankName = BankName;
            this.Price = Price;
            this.Status = Status;
            this.Personal = Personal;
            this.Date = Date;
            this.HesabNum = HesabNum;
            this.PoshtNomreh = PoshtNomreh;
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
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, and turns
        /// null into an empty string; for example O'Reilly becomes O''Reilly.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// Opens a new Database, selects at most one row by primary key, parses it through the
        /// cursor overload with index 0, then closes the cursor.
        /// </summary>
        private void LoadData(int ID)
        {
            string sql = "Select ID,IDSanad,Aval2re, Number,BankName,Price,Statuse,Personal,Date,HesabNum, PoshtNomreh,Description,Modified from WebReceptionCheck where ID=" + ID.ToString();
            Classes.Database d = new Classes.Database();
            ICursor cr = d.GetRecordCursor(sql);
            LoadData(cr, 0);
            cr.Close();
        }
        /// <summary>
        /// Returns without changing anything when the cursor is null, has no rows or no columns, or
        /// when index is past the last row.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            if (cr == null) return;
            if (cr.Count <= 0) return;
            if (cr.ColumnCount <= 0) return;
            if (index >= cr.Count) return;
            // Index 0 or less rewinds to the first row, but any larger index only steps one row
            // forward from the current position. Callers must therefore pass 0, 1, 2... in order
            // on the same cursor, as GetByIDSanad does; passing 3 to a fresh cursor reads the
            // first row, not the fourth.
            if (index <= 0)
            {
                cr.MoveToFirst();
            }
            else
            {
                cr.MoveToNext();
            }

            // Indexes follow the SELECT order. Every column except ID and IDSanad holds text, so
            // booleans, price, status and both dates are parsed from the strings Save wrote, e.g.
            // "True" back to true. A value that does not parse throws and ends the load, and dates
            // and price are formatted and parsed with the current culture, so both sides need the
            // same culture settings.
            _ID = cr.GetInt(0);
            IDSanad = cr.GetInt(1);
            Aval2re = bool.Parse(cr.GetString(2));
            Number = cr.GetString(3);
            BankName = cr.GetString(4);
            Price = decimal.Parse(cr.GetString(5));
            Status = short.Parse(cr.GetString(6));
            Personal = bool.Parse(cr.GetString(7));
            Date = DateTime.Parse(cr.GetString(8));
            HesabNum = cr.GetString(9);
            PoshtNomreh = cr.GetString(10);
            Description = cr.GetString(11);
            Modified = DateTime.Parse(cr.GetString(12));
        }
        /// <summary>
        /// Deletes every cheque row of one IDSanad and returns true once ExecuteQuery returns; it
        /// does not report how many rows were removed.
        /// </summary>
        public static bool DeleteByIDSanad(int IDSanad)
        {
            string sql = "delete from WebReceptionCheck where IDSanad=" + IDSanad.ToString();
            Classes.Database d = new Classes.Database();

            d.ExecuteQuery(sql);
            return true;
        }
        /// <summary>
        /// Inserts a new row from the current properties. ID is left out, so the AUTOINCREMENT
        /// column assigns it and this object's ID stays 0. Free-text fields go through Escape,
        /// while numbers, booleans and dates use ToString, e.g. Aval2re becomes 'True' or 'False'.
        /// Calling Save twice inserts two rows.
        /// </summary>
        public bool Save()
        {
            string sql = "INSERT into WebReceptionCheck (IDSanad,Aval2re, Number,BankName,Price,Statuse,Personal,Date,HesabNum, PoshtNomreh,Description,Modified)" +
                " values('" + this.IDSanad.ToString() +
                "','" + this.Aval2re.ToString() +
                "','" + Escape(this.Number) + "'," +
                "'" + Escape(this.BankName) + "'," +
                "'" + this.Price.ToString() + "'," +
                "'" + this.Status.ToString() + "'," +
                "'" + this.Personal.ToString() + "'," +
                 "'" + this.Date.ToString() + "'," +
                "'" + Escape(this.HesabNum) + "'," +
                "'" + Escape(this.PoshtNomreh) + "'," +
                "'" + Escape(this.Description) + "'," +
                "'" + this.Modified.ToString() +
                "')";
            Classes.Database d = new Classes.Database();

            d.ExecuteQuery(sql);
            return true;
        }
        #endregion
        #region Public
        /// <summary>
        /// Read-only: only LoadData sets it, from column 0, and the value constructor sets it to 0.
        /// </summary>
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
        public bool Aval2re
        {
            get
            {
                return _Aval2re;
            }
            set
            {
                _Aval2re = value;
            }
        }
        /// <summary>
        /// Each string setter stores the result of Classes.Text.FixString, so values read back from
        /// the table pass through it again on load.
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
        public string BankName
        {
            get
            {
                return _BankName;
            }
            set
            {
                _BankName = Classes.Text.FixString(value);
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
        /// <summary>
        /// Computed from Date through the PersianCalendar helper each time it is read; this table
        /// does not store it.
        /// </summary>
        public string DateSH
        {
            get
            {
                return new PersianCalendar(Date).DateSH;
            }
        }
        /// <summary>
        /// Joins the label text, Number and DateSH with no space between the letter before Number
        /// and the number, or between the last word and DateSH; with Number "123" the text contains
        /// ش123.
        /// </summary>
        public string AutoDesc
        {
            get
            {
                return "چک " + "ش" + this.Number +" سررسید" + this.DateSH;
            }
        }
        /// <summary>
        /// Backed by _Statuse and stored in the column named Statuse; LoadData reads it from index
        /// 6 with short.Parse.
        /// </summary>
        public short Status
        {
            get
            {
                return _Statuse;
            }
            set
            {
                _Statuse = value;
            }
        }

        public bool Personal
        {
            get
            {
                return _Personal;
            }
            set
            {
                _Personal = value;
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
        public string HesabNum
        {
            get
            {
                return _HesabNum;
            }
            set
            {
                _HesabNum = Classes.Text.FixString(value);
            }
        }
        public string PoshtNomreh
        {
            get
            {
                return _PoshtNomreh;
            }
            set
            {
                _PoshtNomreh = Classes.Text.FixString(value);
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
        #endregion
        #region Static Method
        /// <summary>
        /// Returns every cheque of one IDSanad, or an empty list when the cursor is null or has no
        /// rows; it never returns null.
        /// </summary>
        public static List<CLSReceptionCheck> GetByIDSanad(int IDSanad)
        {
            List<CLSReceptionCheck> list = new List<CLSReceptionCheck>();
            string sql = "Select ID,IDSanad,Aval2re, Number,BankName,Price,Statuse,Personal,Date,HesabNum, PoshtNomreh,Description,Modified from WebReceptionCheck where IDSanad='" + IDSanad.ToString() + "'";
            Classes.Database d = new Classes.Database();
            ICursor cr = d.GetRecordCursor(sql);
            if (cr == null) return list;
            if (cr.Count <= 0 || cr.ColumnCount <= 0)
            {
                cr.Close();
                return list;
            }
            // Each constructor call moves the shared cursor forward by one row, so i must start at
            // 0 and step by one.
            for (int i = 0; i < cr.Count; i++)
            {
                list.Add(new CLSReceptionCheck(cr, i));
            }

            cr.Close();
            return list;
        }

        #endregion
        #region Const
        /// <summary>
        /// All columns except ID and IDSanad are VARCHAR, which is why LoadData reads strings and
        /// parses them. IF NOT EXISTS lets this run on every start without error, but it leaves an
        /// existing table's columns unchanged.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebReceptionCheck (ID INTEGER PRIMARY KEY AUTOINCREMENT,IDSanad INTEGER,Aval2re VARCHAR, Number VARCHAR,BankName VARCHAR,Price VARCHAR,Statuse VARCHAR ,Personal VARCHAR,Date VARCHAR,HesabNum VARCHAR, PoshtNomreh VARCHAR,Description VARCHAR,Modified VARCHAR);";
        #endregion
    }
}
