/*
 * Stores and loads cash rows of the WebReceptionNaghd table for one IDSanad value. LoadData copies
 * one cursor row into the object by column position, and GetByIdSanad builds a list by walking the
 * cursor in order. Save appends a row, and DeleteByIdSanad removes every row of one IDSanad. Save
 * also writes a DateSH column computed from DateM, but loading never reads it back: DateSh is
 * recomputed from DateM each time.
 */
using System;
using System.Collections.Generic;
using Android.Database;
using IXRIVAN.Classes;
using Newtonsoft.Json;

namespace IXRIVAN.DAL
{
    [JsonObject(MemberSerialization.OptOut)]
    public class ClsReceptionNaghd
    {
        /// <summary>
        /// Price, DateM, DateSH and Modified are text columns.
        /// </summary>
        public const string CreateTableQuery = @"CREATE TABLE IF NOT EXISTS WebReceptionNaghd (ID INTEGER PRIMARY KEY AUTOINCREMENT,IDSanad INTEGER, IDSandogh INTEGER,Price VARCHAR,Description NVARCHAR,DateM VARCHAR ,DateSH VARCHAR,Modified VARCHAR);";
        public Guid Guid { get; set; }
        private string _description = "";
        public DateTime DateM { get; set; } = DateTime.Now;
        /// <summary>
        /// Here Modified defaults to DateTime.Now, not MaxValue.
        /// </summary>
        public DateTime Modified { get; set; } = DateTime.Now;
        /// <summary>
        /// Assigns no Guid, so cursor-built objects keep Guid.Empty.
        /// </summary>
        private ClsReceptionNaghd(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public ClsReceptionNaghd()
        {
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
        }
        public ClsReceptionNaghd(int id)
        {
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
            LoadData(id);
        }
        public ClsReceptionNaghd(int idSanad, int idSandogh, decimal price, DateTime datem, string description, DateTime modified)
        {
            // Id stays 0; the ID column autoincrements on insert.
            this.Id = 0;
            this.IdSanad = idSanad;
            this.IdSandogh = idSandogh;
            this.Price = price;
            this.DateM = datem;
            this.Description = description;
            this.Modified = modified;
            if (Guid == Guid.Empty) Guid = Guid.NewGuid();
        }
        private void LoadData(int id)
        {
            // Must keep the column order that LoadData indexes.
            var cr = Database.GetRecordCursor(@"Select ID,IDSanad, IDSandogh,Price,Description,DateM ,DateSH,Modified from WebReceptionNaghd where ID=" + id);
            LoadData(cr, 0);
            cr.Close(); cr?.Dispose();
        }
        /// <summary>
        /// Leaves fields unchanged for a null or empty cursor or an out-of-range index. Any index
        /// above 0 advances the cursor one row instead of seeking.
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
            IdSandogh = cr.GetInt(2);
            Price = decimal.Parse(cr.GetString(3));
            Description = cr.GetString(4);
            // Column 6, DateSH, is skipped; column 7 holds Modified.
            DateM = DateTime.Parse(cr.GetString(5));
            Modified = DateTime.Parse(cr.GetString(7));
        }

        /// <summary>
        /// Returns true regardless of the query result.
        /// </summary>
        public static bool DeleteByIdSanad(int idSanad)
        {
            Database.ExecuteQuery(@"delete from WebReceptionNaghd where IDSanad=" + idSanad);
            return true;
        }

        /// <summary>
        /// Turns each ' into '' for a quoted SQL literal.
        /// </summary>
        private static string Quote(string value)
        {
            return value?.Replace("'", "''");
        }

        public bool Save()
        {
            // Only Description is escaped. DateSh is evaluated at save time from DateM.
            Database.ExecuteQuery(@"INSERT into WebReceptionNaghd (IDSanad, IDSandogh,Price,Description,DateM ,DateSH,Modified) values('"
              + IdSanad + "','" + IdSandogh + "','" + Price + "','" + Quote(Description) + "','" + DateM + "','" + DateSh + "','" + Modified + "')");
            return true;
        }
        public int Id { get; set; }
        public int IdSanad { get; set; }
        public int IdSandogh { get; set; }
        public string AutoDesc => "نقدی";
        public decimal Price { get; set; }
        /// <summary>
        /// Derived from DateM on each read.
        /// </summary>
        public string DateSh => new PersianCalendar(DateM).DateSH;
        public string Description
        {
            get { return this._description; }
            set { this._description = Text.FixString(value); }
        }

        public static List<ClsReceptionNaghd> GetByIdSanad(int idSanad)
        {
            var list = new List<ClsReceptionNaghd>();
            // The column order matches the single-row query, so LoadData's indexes apply to both.
            var c = Database.GetRecordCursor(@"Select ID,IDSanad,IDSandogh,Price,Description,DateM ,DateSH,Modified from WebReceptionNaghd where IDSanad='" + idSanad + "'");
            if (c == null) return list;
            if (c.Count == 0 || c.ColumnCount == 0)
            {
                c.Close();
                c?.Dispose();
                return list;
            }
            // With two rows, i=0 reads the first row after MoveToFirst and i=1 reads the second
            // after MoveToNext.
            for (var i = 0; i < c.Count; i++)
            {
                list.Add(new ClsReceptionNaghd(c, i));
            }
            c.Close();
            c?.Dispose();
            return list;
        }
        /// <summary>
        /// A fixed text, just as AutoDesc is.
        /// </summary>
        public string AutoRowDesc => "نقد";
    }
}
