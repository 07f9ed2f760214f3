/*
 * Stores and loads cheque rows of the WebReceptionCheck SQLite table that belong to one IDSanad
 * value, through the Database helper. A row is built from a cursor by LoadData, which reads the
 * thirteen selected columns by position. Save inserts a new row and DeleteByIdSanad removes every
 * row of one IDSanad. Most values are kept as text and parsed back, so what Save writes and what
 * LoadData parses must stay in the same format.
 */
using System;
using System.Collections.Generic;
using Android.Database;
using IXRIVAN.Classes;
using Newtonsoft.Json;

namespace IXRIVAN.DAL
{
    [JsonObject(MemberSerialization.OptOut)]
    public class ClsReceptionCheck
    {
        /// <summary>
        /// ID is filled by AUTOINCREMENT; apart from ID and IDSanad, every column is VARCHAR, so
        /// bools, price, status and dates go in as text.
        /// </summary>
        public const string CreateTableQuery = @"CREATE TABLE IF NOT EXISTS WebReceptionCheck (ID INTEGER PRIMARY KEY AUTOINCREMENT,IDSanad INTEGER,Aval2re VARCHAR, Number VARCHAR,BankName VARCHAR,Price VARCHAR,Statuse VARCHAR ,Personal VARCHAR,Date VARCHAR,HesabNum VARCHAR, PoshtNomreh VARCHAR,Description VARCHAR,Modified VARCHAR);";
        /// <summary>
        /// Guid has no column, so it is neither saved nor loaded.
        /// </summary>
        public Guid Guid { get; set; }
        private string _number = "";
        private string _bankName = "";
        private string _hesabNum = "";
        private string _poshtNomreh = "";
        private string _description = "";
        public DateTime Date { get; set; } = DateTime.Now;
        /// <summary>
        /// Stays DateTime.MaxValue until a caller or LoadData sets it.
        /// </summary>
        public DateTime Modified { get; set; } = DateTime.MaxValue;
        /// <summary>
        /// Assigns no Guid, so objects made from a cursor keep Guid.Empty.
        /// </summary>
        private ClsReceptionCheck(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public ClsReceptionCheck(int id)
        {
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
            LoadData(id);
        }
        public ClsReceptionCheck()
        {
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
        }
        public ClsReceptionCheck(int idSanad, bool aval2Re, string number, string bankName, decimal price, short status, bool personal, DateTime date, string hesabNum,string poshtNomreh, string description, DateTime modified)
        {
            // Id stays 0 because Save leaves ID to the table.
            this.Id = 0;
            this.IdSanad = idSanad;
            this.Aval2Re = aval2Re;
            this.Number = number;
            this.BankName = bankName;
            this.Price = price;
            this.Status = status;
            this.Personal = personal;
            this.Date = date;
            this.HesabNum = hesabNum;
            this.PoshtNomreh = poshtNomreh;
            this.Description = description;
            this.Modified = modified;
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
        }
        private void LoadData(int id)
        {
            // The column order here must match the indexes LoadData reads.
            var cr = Database.GetRecordCursor(@"Select ID,IDSanad,Aval2re, Number,BankName,Price,Statuse,Personal,Date,HesabNum, PoshtNomreh,Description,Modified from WebReceptionCheck where ID=" + id);
            LoadData(cr, 0);
            cr.Close(); cr?.Dispose();
        }
        /// <summary>
        /// Leaves every field at its default when the cursor is null or empty, or when index is not
        /// below Count. Index 0 calls MoveToFirst; any other index calls MoveToNext, so it reads
        /// the row after the cursor's current one, not the row at that index.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            if (cr == null) return;
            if (cr.Count == 0) return;
            if (cr.ColumnCount == 0) return;
            if (index >= cr.Count) return;

            if (index <= 0) cr.MoveToFirst();
            else cr.MoveToNext();

            Id = cr.GetInt(0);
            IdSanad = cr.GetInt(1);
            // Save writes bools through string concatenation as "True" or "False", which
            // bool.Parse reads back.
            Aval2Re = bool.Parse(cr.GetString(2));
            Number = cr.GetString(3);
            BankName = cr.GetString(4);
            Price = decimal.Parse(cr.GetString(5));
            Status = short.Parse(cr.GetString(6));
            Personal = bool.Parse(cr.GetString(7));
            // Save writes dates with DateTime's default ToString, so both directions depend on the
            // current culture.
            Date = DateTime.Parse(cr.GetString(8));
            HesabNum = cr.GetString(9);
            PoshtNomreh = cr.GetString(10);
            Description = cr.GetString(11);
            Modified = DateTime.Parse(cr.GetString(12));
        }

        /// <summary>
        /// Returns true whatever the query does.
        /// </summary>
        public static bool DeleteByIdSanad(int idSanad)
        {
            Database.ExecuteQuery(@"delete from WebReceptionCheck where IDSanad=" + idSanad);
            return true;
        }

        /// <summary>
        /// Doubles single quotes so text can sit inside '...' literals, e.g. ab'c becomes ab''c;
        /// null stays null and concatenates as empty.
        /// </summary>
        private static string Quote(string value)
        {
            return value?.Replace("'", "''");
        }

        public bool Save()
        {
            // Every value is written inside quotes, but only the string fields pass through Quote.
            // The Id of this instance is not updated with the new ID.
            Database.ExecuteQuery(@"INSERT into WebReceptionCheck (IDSanad,Aval2re, Number,BankName,Price,Statuse,Personal,Date,HesabNum, PoshtNomreh,Description,Modified) values('"
              + IdSanad + "','" + Aval2Re + "','" + Quote(Number) + "','" + Quote(BankName) + "','" + Price + "','" + Status + "','" + Personal + "','" + Date + "','" + Quote(HesabNum)
              + "','" + Quote(PoshtNomreh) + "','" + Quote(Description) + "','" + Modified + "')");
            return true;
        }
        public int Id { get; set; }
        public int IdSanad { get; set; }
        public bool Aval2Re { get; set; }
        public string Number
        {
            get { return this._number; }
            // The text setters store the result of Text.FixString, not the raw value.
            set { this._number = Text.FixString(value); }
        }
        public string BankName
        {
            get { return this._bankName; }
            set { this._bankName = Text.FixString(value); }
        }
        public decimal Price { get; set; }
        /// <summary>
        /// Computed from Date on each read.
        /// </summary>
        public string DateSh => new PersianCalendar(Date).DateSH;
        /// <summary>
        /// Joins fixed text, Number, more fixed text and DateSh.
        /// </summary>
        public string AutoDesc => "چک ش" + Number + " سررسید" + DateSh;
        public short Status { get; set; }
        public bool Personal { get; set; }
        public string HesabNum
        {
            get { return this._hesabNum; }
            set { this._hesabNum = Text.FixString(value); }
        }
        public string PoshtNomreh
        {
            get { return this._poshtNomreh; }
            set { this._poshtNomreh = Text.FixString(value); }
        }
        public string Description
        {
            get { return this._description; }
            set { this._description = Text.FixString(value); }
        }

        /// <summary>
        /// Returns an empty list when there is no cursor or no rows. The cursor is closed on both
        /// return paths.
        /// </summary>
        public static List<ClsReceptionCheck> GetByIdSanad(int idSanad)
        {
            var list = new List<ClsReceptionCheck>();
            var c = Database.GetRecordCursor(@"Select ID,IDSanad,Aval2re, Number,BankName,Price,Statuse,Personal,Date,HesabNum, PoshtNomreh,Description,Modified from WebReceptionCheck where IDSanad='" + idSanad + "'");
            if (c == null) return list;
            if (c.Count == 0 || c.ColumnCount == 0)
            {
                c.Close();
                c?.Dispose();
                return list;
            }
            // Objects must be built in ascending order on the same cursor. With three rows, i=0
            // moves to the first row, and i=1 and i=2 each move one row forward.
            for (var i = 0; i < c.Count; i++)
            {
                list.Add(new ClsReceptionCheck(c, i));
            }
            c.Close();
            c?.Dispose();
            return list;
        }

    }
}
