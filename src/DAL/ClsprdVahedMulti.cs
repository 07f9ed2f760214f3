/*
 * Maps one WebPRDVahedMulti row, keyed by PRDID with four slots that each hold an id, a quantity
 * and a name, to an object and back. Objects are filled by setting fields directly, by loading a
 * single row by id, or by reading the current row of a cursor, which is how GetAll walks the
 * table. Save writes the whole row back with INSERT OR REPLACE. Ids and quantities are stored as
 * text and parsed on load. Loading and saving log exceptions through Loger instead of throwing, so
 * a failed load keeps only the fields set before the failure.
 */
using System;
using System.Collections.Generic;
using Android.Database;

namespace IXRIVAN.DAL
{
    class ClsprdVahedMulti
    {
        public const string CreateTableQuery =
             "CREATE TABLE IF NOT EXISTS WebPRDVahedMulti " +
             "(PRDID INTEGER PRIMARY KEY," +
             "V1ID VARCHAR," +
             "V1QT VARCHAR ," +
             "V1Name NVARCHAR," +
             "V2ID VARCHAR," +
             "V2QT VARCHAR ," +
             "V2Name NVARCHAR," +
             "V3ID VARCHAR," +
             "V3QT VARCHAR ," +
             "V3Name NVARCHAR," +
             "V4ID VARCHAR," +
             "V4QT VARCHAR ," +
             "V4Name NVARCHAR);";

        /// <summary>
        /// Names default to an empty string, so an object that is never loaded, or given a null
        /// name, still returns "".
        /// </summary>
        public string V1Name { get; set; } = "";
        public string V2Name { get; set; } = "";
        public string V3Name { get; set; } = "";
        public string V4Name { get; set; } = "";

        public ClsprdVahedMulti()
        {
        }

        /// <summary>
        /// Used only by GetAll, which calls it with consecutive indices on a single cursor.
        /// </summary>
        private ClsprdVahedMulti(ICursor cr, int index)
        {
            try
            {
                LoadData(cr, index);
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }
        public ClsprdVahedMulti(int id)
        {
            try
            {
                LoadData(id);
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }
        public ClsprdVahedMulti(int prdid, short v1Id, double v1Qt, string v1Name, short v2Id, double v2Qt, string v2Name, short v3Id, double v3Qt, string v3Name, short v4Id, double v4Qt, string v4Name)
        {
            try
            {
                PrdId = prdid;
                V1Id = v1Id;
                V1Qt = v1Qt;
                // A null name leaves the "" default in place.
                if (v1Name != null)
                    V1Name = v1Name;
                V2Id = v2Id;
                V2Qt = v2Qt;
                if (v2Name != null)
                    V2Name = v2Name;
                V3Id = v3Id;
                V3Qt = v3Qt;
                if (v3Name != null)
                    V3Name = v3Name;
                V4Id = v4Id;
                V4Qt = v4Qt;
                if (v4Name != null)
                    V4Name = v4Name;
             }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        private void LoadData(int prdid)
        {
            try
            {
                // prdid is an int, so only digits go into the query. If no row matches, the cursor
                // is empty and the object keeps its defaults.
                ICursor cursor = Database.GetRecordCursor($"Select PRDID,V1ID,V1QT,V1Name,V2ID,V2QT,V2Name,V3ID,V3QT,V3Name,V4ID,V4QT,V4Name from WebPRDVahedMulti where PRDID={prdid}");
                LoadData(cursor, 0);
                cursor.Close();
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        private void LoadData(ICursor cr, int index)
        {
            try
            {
                if (cr == null)
                    return;
                if (cr.Count == 0)
                    return;
                if (cr.ColumnCount == 0)
                    return;
                // An index past the last row leaves every field at its default.
                if (index >= cr.Count)
                    return;
                // Index 0 or below moves to the first row, and any other index moves forward one
                // row, so the row read depends on where the cursor already is. Calls must come in
                // order 0, 1, 2 on one cursor. On a fresh cursor, index 5 would read the first
                // row.
                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();
                PrdId = cr.GetInt(0);
                // Columns are parsed as text using the current culture. Text that is null or
                // cannot be parsed throws; the catch logs it and the remaining fields keep their
                // defaults.
                V1Id = Int16.Parse(cr.GetString(1));
                V1Qt = Double.Parse(cr.GetString(2));
                V1Name = cr.GetString(3);
                V2Id = Int16.Parse(cr.GetString(4));
                V2Qt = Double.Parse(cr.GetString(5));
                V2Name = cr.GetString(6);
                V3Id = Int16.Parse(cr.GetString(7));
                V3Qt = Double.Parse(cr.GetString(8));
                V3Name = cr.GetString(9);
                V4Id = Int16.Parse(cr.GetString(10));
                V4Qt = Double.Parse(cr.GetString(11));
                V4Name = cr.GetString(12);
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }
        public static List<ClsprdVahedMulti> GetAll()
        {
            try
            {
                List<ClsprdVahedMulti> items = new List<ClsprdVahedMulti>();
                ICursor cr = Database.GetRecordCursor($"Select PRDID,V1ID,V1QT,V1Name,V2ID,V2QT,V2Name,V3ID,V3QT,V3Name,V4ID,V4QT,V4Name from WebPRDVahedMulti");

                // A null cursor gives an empty list, while an exception gives null, so callers
                // must handle both.
                if (cr == null)
                    return items;
                for (int i = 0; i < cr.Count; i++)
                {
                    items.Add(new ClsprdVahedMulti(cr, i));
                }
                cr.Close();
                return items;
            }
            catch (Exception ex) { Loger.StartLog(ex); return null; }
        }
        public bool Save()
        {
            try
            {
                // INSERT OR REPLACE overwrites any existing row with the same PRDID. Single quotes
                // in names are doubled, so a'b is stored from 'a''b'. A null name is written as an
                // empty string. Quantities are formatted with the current culture.
                Database.ExecuteQuery($"INSERT OR REPLACE INTO WebPRDVahedMulti" +
                    $"(PRDID,V1ID,V1QT,V1Name,V2ID,V2QT,V2Name,V3ID,V3QT,V3Name,V4ID,V4QT,V4Name) " +
                    $"values('{PrdId}','{V1Id}','{V1Qt}','{V1Name?.Replace("'", "''")}','{V2Id}','{V2Qt}','{V2Name?.Replace("'", "''")}','{V3Id}','{V3Qt}','{V3Name?.Replace("'", "''")}','{V4Id}','{V4Qt}','{V4Name?.Replace("'", "''")}')");
                // True means only that ExecuteQuery did not throw.
                return true;
            }
            catch (Exception ex) { Loger.StartLog(ex); return false; }
        }

        /// <summary>
        /// The key can be set only by the constructors and LoadData.
        /// </summary>
        public int PrdId { get; private set; }
        public short V1Id { get; set; }
        public double V1Qt { get; set; }
        public short V2Id { get; set; }
        public double V2Qt { get; set; }
        public short V3Id { get; set; }
        public double V3Qt { get; set; }
        public short V4Id { get; set; }
        public double V4Qt { get; set; }
    }
}
