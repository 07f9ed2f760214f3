/*
 * Keeps per-warehouse stock rows in WebProducts_anbar_relation2, keyed by the pair ID_anbar and
 * ID_Products. A row can be loaded by key or by cursor position. GetAll lists active rows, Save
 * writes with INSERT OR REPLACE on the pair, and BulkSave hands a batch to Database.
 * Update_Products_Amount copies the summed stock into webProducts. Almost every path catches
 * exceptions, logs them through Loger and carries on, so a failed load leaves a partly filled
 * object instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Database;

namespace IXRIVAN.DAL
{
    public class ClsPRDAnbarRelation
    {
        /// <summary>
        /// The primary key is the pair, so saving the same warehouse and product again replaces
        /// that row.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebProducts_anbar_relation2 (ID_anbar smallint,ID_Products INTEGER,amount_first VARCHAR,"
                                                                + "amount VARCHAR , statuse VARCHAR,Price VARCHAR,Min VARCHAR,Modified DateTime,PRIMARY KEY (ID_anbar,ID_Products));";

        #region members
        short _ID_Anbar;
        int _ID_Products;
        double _Amount_First;
        double _Amount;
        bool _statuse;
        decimal _Price;
        double _Min;
        /// <summary>
        /// Defaults to the time the object is created; loading a row overwrites it.
        /// </summary>
        DateTime _Modified = DateTime.Now;
        #endregion

        #region constructors
        public ClsPRDAnbarRelation(ICursor cr, int index)
        {
            try
            {
                LoadData(cr, index);
            }
            catch (System.Exception ee)
            {
                Loger.StartLog(ee);
            }
        }
        public ClsPRDAnbarRelation(int IDanbar, int IDPrd)
        {
            try
            {
                LoadData(IDanbar, IDPrd);
            }
            catch (System.Exception ee)
            {
                Loger.StartLog(ee);
            }
        }

        /// <summary>
        /// Key fields are set directly because ID_anbar and ID_Products have no setters.
        /// </summary>
        public ClsPRDAnbarRelation(short ID_anbar, int ID_Products, double amount_first, double amount, bool statuse, decimal Price, double Min,
            DateTime Modified)
        {
            try
            {
                this._ID_Anbar = ID_anbar;
                this._ID_Products = ID_Products;
                amount_First = amount_first;
                this.amount = amount;
                this.statuse = statuse;
                this.Price = Price;
                this.Min = Min;
                this.Modified = Modified;
            }
            catch (System.Exception ee)
            {
                Loger.StartLog(ee);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// If no row matches the pair, the fields keep their defaults.
        /// </summary>
        void LoadData(int IDanbar, int IDPrd)
        {
            try
            {
                string query = "Select ID_anbar,ID_Products,amount_first,amount,statuse,Price,Min,Modified from WebProducts_anbar_relation2 where ID_anbar=" +
                                                                        IDanbar.ToString() + " and ID_Products=" + IDPrd.ToString();
                Database db = new Database();
                ICursor cr = db.GetRecordCursor(query);
                LoadData(cr, 0);
                cr.Close();
            }
            catch (System.Exception ee)
            {
                Loger.StartLog(ee);
            }
        }

        void LoadData(ICursor cr, int index)
        {
            // Records the last step reached, so the log shows which column failed. A bad Price,
            // for example, logs "Line: 6".
            int Errorline = 0;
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
                // As in the other DAL classes, index 0 or less moves to the first row and anything
                // else moves one row forward.
                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();

                Errorline = 1;
                _ID_Anbar = short.Parse(cr.GetString(0));
                Errorline = 2;
                _ID_Products=cr.GetInt(1);
                Errorline = 3;
                // The amounts and Min are parsed as float and then widened to double.
                amount_First = float.Parse(cr.GetString(2));
                Errorline = 4;
                amount = float.Parse(cr.GetString(3));
                Errorline = 5;
                statuse = bool.Parse(cr.GetString(4));
                Errorline = 6;
                Price = decimal.Parse(cr.GetString(5));
                Errorline = 7;
                Min = float.Parse(cr.GetString(6));
                Errorline = 8;

                Errorline = 9;
                DateTime result = new DateTime();
                // If the text does not parse, TryParse leaves result at DateTime.MinValue, and
                // that value is stored.
                DateTime.TryParse(cr.GetString(7), out result);
                Errorline = 10;
                Modified = result;
            }
            catch (System.Exception ee)
            {
                Loger.StartLog(ee, "Line: " + Errorline);
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Returns an empty list when the cursor is null, but returns null on an exception, so
        /// callers must handle both.
        /// </summary>
        public static List<ClsPRDAnbarRelation> GetAll()
        {
            try
            {
                List<ClsPRDAnbarRelation> list = new List<ClsPRDAnbarRelation>();
                string query = "Select ID_anbar,ID_Products,amount_first,amount,statuse,Price,Min,Modified from WebProducts_anbar_relation2 where statuse='" + true.ToString() + "'";
                Database db = new Database();
                ICursor cr = db.GetRecordCursor(query);
                if (cr == null)
                    return list;

                for (int i = 0; i < cr.Count; i++)
                    list.Add(new ClsPRDAnbarRelation(cr, i));
                cr.Close();
                return list;
            }
            catch (System.Exception ee)
            {
                Loger.StartLog(ee);
                return null;
            }
        }

        public bool Save()
        {
            try
            {
                // Amounts are written through their getters, so they are already rounded to 4
                // decimals. Modified and the numbers are written with ToString and read back with
                // Parse and TryParse, so both sides depend on the same formatting.
                string query = "INSERT OR REPLACE INTO WebProducts_anbar_relation2 (ID_anbar,ID_Products,amount_first,amount,statuse,Price,Min,Modified) values('" +
                    ID_anbar.ToString() + "','" + ID_Products.ToString() + "','" +
                    amount_First.ToString() + "','" + amount.ToString() + "','" + statuse.ToString() + "','" + Price.ToString() + "','" +
                    Min.ToString() + "','" + Modified.ToString() + "')";
                Database db = new Database();
                db.ExecuteQuery(query);
                return true;
            }
            catch (System.Exception ee)
            {
                Loger.StartLog(ee);
                return false;
            }

        }

        public static bool BulkSave(IEnumerable<ClsPRDAnbarRelation> rels)
        {
            Database db = new Database();
            return db.SavePrdAnbarRelation(rels);
        }

        public static bool Update_Products_Amount()
        {
            try
            {
                // Sets every product's amount to the sum of its rows in all warehouses, whatever
                // their statuse. In SQLite, SUM over no rows gives NULL, so a product with no rows
                // gets NULL.
                string query = " UPDATE [webProducts] SET amount=(SELECT sum([amount]) FROM [WebProducts_anbar_relation2]  where [id_products]=[webProducts].ID)";
                Database db = new Database();
                db.ExecuteQuery(query);
                return true;
            }
            catch (System.Exception ee)
            {
                Loger.StartLog(ee);
                return false;
            }

        }
        #endregion

        #region properties
        /// <summary>
        /// Read-only; set only by the constructors and LoadData.
        /// </summary>
        public short ID_anbar
        {
            get { return _ID_Anbar; }

        }

        public int ID_Products
        {
            get { return _ID_Products; }

        }

        public double amount_First
        {
            // The setter stores the raw value and the getter rounds it to 4 decimals. So 2.123456
            // reads, and is saved, as 2.1235.
            get { return Math.Round(_Amount_First,4); }
            set { _Amount_First = value; }

        }
        public double amount
        {
            get { return Math.Round(_Amount, 4); }
            set { _Amount = value; }

        }

        public double Min
        {
            get
            {
                return _Min;
            }
            set
            {
                _Min = value;
            }
        }
        public bool statuse
        {
            get
            {
                return _statuse;
            }
            set
            {
                _statuse = value;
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

        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        #endregion
    }
}
