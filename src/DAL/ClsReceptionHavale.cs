/*
 * Stores and loads transfer rows of the WebReceptionHavale table for one IDSanad value through the
 * Database helper. It follows the same pattern as the cheque class: LoadData fills an object from
 * one cursor row by column position, and GetByIdSanad walks a cursor to build a list. Save appends
 * a row, and DeleteByIdSanad clears every row of one IDSanad. Price, dates and Type are stored as
 * text and parsed back.
 */
using System;
using System.Collections.Generic;
using Android.Database;
using IXRIVAN.Classes;
using Newtonsoft.Json;

namespace IXRIVAN.DAL
{
    [JsonObject(MemberSerialization.OptOut)]
    public class ClsReceptionHavale
    {
        /// <summary>
        /// Price, Date, Modified and Type are text columns, so they are parsed on load.
        /// </summary>
        public const string CreateTableQuery = @"CREATE TABLE IF NOT EXISTS WebReceptionHavale (ID INTEGER PRIMARY KEY AUTOINCREMENT,IDSanad INTEGER, Number VARCHAR,IDBank INTEGER,Price NVARCHAR,Date VARCHAR ,Description VARCHAR,Modified VARCHAR,Type VARCHAR);";
        /// <summary>
        /// Guid has no column. LoadData assigns one when it is empty, so instances built from a
        /// cursor also get one.
        /// </summary>
        public Guid Guid { get; set; }
        private string _number = "";
        private string _description = "";
        public DateTime Date { get; set; } = DateTime.Now;
        /// <summary>
        /// DateTime.MaxValue until set.
        /// </summary>
        public DateTime Modified { get; set; } = DateTime.MaxValue;
        private ClsReceptionHavale(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public ClsReceptionHavale(int id)
        {
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
            LoadData(id);
        }
        public ClsReceptionHavale()
        {
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
        }
        /// <summary>
        /// Id stays 0; the table assigns ID on insert.
        /// </summary>
        public ClsReceptionHavale(int idSanad, string number, int bankid, decimal price, DateTime date, string description, DateTime modified, short type)
        {
            this.Id = 0;
            this.IdSanad = idSanad;
            this.Number = number;
            this.BankId = bankid;
            this.Price = price;
            this.Date = date;
            this.Description = description;
            this.Modified = modified;
            this.Type = type;
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
        }
        private void LoadData(int id)
        {
            // The column order must match the indexes LoadData reads.
            var cr = Database.GetRecordCursor(@"Select ID,IDSanad, Number,IDBank,Price,Date,Description,Modified,Type from WebReceptionHavale where ID=" + id);
            LoadData(cr, 0);
            cr.Close(); cr?.Dispose();
        }
        /// <summary>
        /// Reads nothing when the cursor is null, empty or shorter than index. Index 0 moves to the
        /// first row and any other index moves one row forward from the current position.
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
            Number = cr.GetString(2);
            BankId = cr.GetInt(3);
            // Save writes Price and the dates via default ToString, so parsing here uses the same
            // current culture.
            Price = decimal.Parse(cr.GetString(4));
            Date = DateTime.Parse(cr.GetString(5));
            Description = cr.GetString(6);
            Modified = DateTime.Parse(cr.GetString(7));
            Type = short.Parse(cr.GetString(8));
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public static bool DeleteByIdSanad(int idSanad)
        {
            Database.ExecuteQuery(@"delete from WebReceptionHavale where IDSanad=" + idSanad);
            return true;
        }

        /// <summary>
        /// Escapes single quotes for SQL literals; null stays null.
        /// </summary>
        private static string Quote(string value)
        {
            return value?.Replace("'", "''");
        }

        public bool Save()
        {
            // Only Number and Description go through Quote. The other values are inserted as their
            // default string forms, and Id is not updated afterwards.
            Database.ExecuteQuery(@"INSERT into WebReceptionHavale (IDSanad, Number,IDBank,Price,Date,Description,Modified,Type) values('"
              + IdSanad + "','" + Quote(Number) + "','" + BankId + "','" + Price + "','" + Date + "','" + Quote(Description) + "','" + Modified + "','" + Type + "')");
            return true;
        }
        public int Id { get; set; }
        public int IdSanad { get; set; }
        public string Number
        {
            get { return this._number; }
            // Stores the result of Text.FixString.
            set { this._number = Text.FixString(value); }
        }
        public int BankId { get; set; }
        public string DateSh => new PersianCalendar(Date).DateSH;

        /// <summary>
        /// Uses a shorter text without a number when Number is null or empty; otherwise it puts
        /// Number between the fixed texts, and both forms end with DateSh.
        /// </summary>
        public string AutoDesc => string.IsNullOrEmpty(Number) ? " حواله سررسید" + DateSh : "حواله ش " + Number + " سررسید" + DateSh;

        public decimal Price { get; set; }
        public string Description
        {
            get { return this._description; }
            set { this._description = Text.FixString(value); }
        }
        public short Type { get; set; }

        /// <summary>
        /// Returns an empty list for a null or empty cursor, otherwise one object per row.
        /// </summary>
        public static List<ClsReceptionHavale> GetByIdSanad(int idSanad)
        {
            var list = new List<ClsReceptionHavale>();
            var c = Database.GetRecordCursor(@"Select ID,IDSanad, Number,IDBank,Price,Date,Description,Modified,Type from WebReceptionHavale where IDSanad='" + idSanad + "'");
            if (c == null) return list;
            if (c.Count == 0 || c.ColumnCount == 0)
            {
                c.Close();
                c?.Dispose();
                return list;
            }
            // Relies on LoadData's MoveToFirst/MoveToNext, so the loop must visit indexes in order
            // on one cursor.
            for (var i = 0; i < c.Count; i++)
            {
                list.Add(new ClsReceptionHavale(c, i));
            }
            c.Close();
            c?.Dispose();
            return list;
        }
    }
}
