/*
 * Stores order line rows in webPishfactorDetails and exposes them as objects that Json.NET
 * serialises. Save always inserts a new row and leaves the ID to the autoincrement column.
 * LoadData reads one row back by column position, GetByOrderID collects all lines of one order,
 * and DeleteByOrderID removes them. Numbers are written as text with ToString and read back with
 * Parse, so writing and reading depend on the same number formatting. RowSum and PRD are computed
 * when read and are kept out of the JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Android.Database;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// OptOut serialises every public property except those marked JsonIgnore, which here are
    /// RowSum and PRD.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class CLSPishfactorDetails
    {

        /// <summary>
        /// ID is AUTOINCREMENT and Save never sends it, so every Save adds a new row.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS webPishfactorDetails (ID INTEGER PRIMARY KEY AUTOINCREMENT,"
                                                            + "OrderID INTEGER, ProductID INTEGER,Quantity VARCHAR,Price VARCHAR,DepotID INTEGER ,"
                                                            + "Description VARCHAR,Discount VARCHAR,Code VARCHAR"
                                                            + ", UserID INTEGER,VID INTEGER,V2QT VARCHAR,V2Price VARCHAR,RowSum VARCHAR,TypeID INTEGER,"
                                                            + "Bazaryab VARCHAR,BHID INTEGER,BHType INTEGER,Serial VARCHAR);";


        #region members
        int _ID;

        int _OrderID;
        int _ProductID;
        double _Quantity;
        decimal _Price;
        short _DepotID;
        string _Description = "";
        decimal _Discount;
        int _UserID;

        short _VID;
        double _V2QT;
        decimal _V2Price;
        int _TypeID;
        string _Serial = "";

        #endregion

        #region constructors
        public CLSPishfactorDetails(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        /// <summary>
        /// Gives Json.NET a parameterless constructor to create instances during deserialisation.
        /// </summary>
        public CLSPishfactorDetails() { }
        public CLSPishfactorDetails(int ID)
        {
            LoadData(ID);
        }

        /// <summary>
        /// Quantity arrives as float and is widened to double by the property. ID 0 marks a line
        /// not yet saved. UserID is set to 0 and V2Price is not set, so it stays 0.
        /// </summary>
        public CLSPishfactorDetails(int OrderID, int ProductID, float Quantity, decimal Price, short DepotID, string Description,
            decimal Discount, short VID, double V2QT,int TypeID,string Serial)
        {
            _ID = 0;
            this.OrderID = OrderID;
            this.ProductID = ProductID;
            this.Quantity = Quantity;

            this.Price = Price;

            this.DepotID = DepotID;
            this.Description = Description;
            this.Discount = Discount;
            this.UserID = 0;

            this.VID = VID;
            this.V2QT = V2QT;
            this.TypeID = TypeID;
            this.Serial = Serial;
        }
        #endregion

        #region private methods
        /// <summary>
        /// If no row has this ID, the object keeps its defaults, with ID 0.
        /// </summary>
        void LoadData(int ID)
        {
            string query = "Select ID,OrderID,ProductID,Quantity,Price,DepotID,Description,Discount,Code,UserID,"
                                                    + "VID,V2QT,V2Price,RowSum,TypeID,Bazaryab,BHID,BHType,Serial from webPishfactorDetails where ID=" + ID.ToString();
            Database db = new Database();
            ICursor cr = db.GetRecordCursor(query);
            LoadData(cr, 0);
            cr.Close();
        }
        /// <summary>
        /// The index works as in the other DAL classes: 0 or less moves to the first row and
        /// anything else moves one row forward. Any parse error is logged and swallowed, so the
        /// object is left filled only up to the failing column.
        /// </summary>
        void LoadData(ICursor cr, int index)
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
                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();

                // Columns are read by position, so this order must match the SELECT lists in
                // LoadData(int) and GetByOrderID. Code, RowSum, Bazaryab, BHID and BHType
                // are not loaded back.
                _ID = cr.GetInt(0);

                OrderID = cr.GetInt(1);
                ProductID = cr.GetInt(2);
                // Quantity passes through float.Parse, and the setter then rounds the value to 4
                // decimals.
                Quantity = float.Parse(cr.GetString(3));

                Price = decimal.Parse(cr.GetString(4));

                DepotID = short.Parse(cr.GetString(5));
                Description = cr.GetString(6);
                Discount = decimal.Parse(cr.GetString(7));
                // Column 8 (Code) is skipped; UserID is at position 9.
                UserID = int.Parse(cr.GetString(9));

                VID = short.Parse(cr.GetString(10));
                V2QT = double.Parse(cr.GetString(11));
                // TypeID is parsed as short and widened to int, so a stored value outside the
                // short range throws and lands in the catch.
                TypeID = short.Parse(cr.GetString(14));

                Serial = cr.GetString(18);
                V2Price = decimal.Parse(cr.GetString(12));
            }
            catch (System.Exception ee) { Loger.StartLog(ee); }
        }

        #endregion

        #region public methods
        /// <summary>
        /// Removes every line of the given order and returns true whatever the outcome.
        /// </summary>
        public static bool DeleteByOrderID(int OrderID)
        {
            string query = "delete from webPishfactorDetails where OrderID=" + OrderID.ToString();
            Database db = new Database();
            db.ExecuteQuery(query);
            return true;
        }

        public bool Save()
        {
            // Each value is written as quoted text. Code is always written empty and Bazaryab,
            // BHID and BHType always "0". RowSum is computed at this moment from Quantity, Price
            // and Discount. Description and Serial have their single quotes doubled.
            string query = "INSERT into webPishfactorDetails (OrderID,ProductID,Quantity,Price,DepotID,Description,Discount,Code,UserID," +
                "VID,V2QT,V2Price,RowSum,TypeID,Bazaryab,BHID,BHType,Serial) values('"
                                         + OrderID.ToString() + "','" + ProductID.ToString() + "','" + Quantity.ToString() + "','" +
                                         Price.ToString() + "','" + DepotID.ToString() + "','" + (Description ?? "").Replace("'", "''") + "','" +
                                         Discount.ToString() + "','" + "" + "','" + UserID.ToString() + "','" +
                                         VID.ToString() + "','" + V2QT.ToString() + "','" + V2Price.ToString() + "','" + RowSum.ToString() +
                                         "','" + TypeID.ToString() + "','" + 0.ToString() + "','" + 0.ToString() + "','" + 0.ToString() + "','" + (Serial ?? "").Replace("'", "''") +
                                         "')";
            Database db = new Database();
            db.ExecuteQuery(query);
            return true;
        }
        #endregion

        #region properties
        public int ID
        {
            get { return _ID; }

        }

        public int OrderID
        {
            get
            {
                return _OrderID;
            }

            set
            {
                _OrderID = value;
            }
        }

        public int ProductID
        {
            get
            {
                return _ProductID;
            }

            set
            {
                _ProductID = value;
            }
        }

        public double Quantity
        {
            get
            {
                // Rounded on both get and set to 4 decimals, so 1.234567 is stored and returned as
                // 1.2346.
                return Math.Round(_Quantity, 4);
            }

            set
            {
                _Quantity = Math.Round(value, 4);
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

        public short DepotID
        {

            get
            {
                return _DepotID;
            }

            set
            {
                _DepotID = value;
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
                _Description = Text.FixString(value);
            }
        }

        public decimal Discount
        {
            get
            {
                return _Discount;
            }

            set
            {
                _Discount = value;
            }
        }

        public int UserID
        {
            get
            {
                return _UserID;
            }

            set
            {
                _UserID = value;
            }
        }

        [JsonIgnore]
        public decimal RowSum
        {
            get
            {
                // Quantity × Price is rounded to a whole number, and then Discount is subtracted.
                // Math.Round on a decimal rounds halves to even. For example, Quantity 2.5 × Price
                // 1000 = 2500, minus Discount 100 gives 2400. Quantity 1.5 × Price 3 = 4.5, which
                // rounds to 4, not 5.
                return (Math.Round((decimal)Quantity * Price)) - Discount;
            }
        }

        CLSProducts _PRD;
        [JsonIgnore]
        public CLSProducts PRD
        {
            get
            {
                // A ProductID of zero or less returns a new empty CLSProducts on every call, and
                // nothing is cached.
                if (ProductID <= 0)
                    return new CLSProducts();
                // Loads the product once and keeps it. It reloads only when ProductID no longer
                // matches the cached product's ID.
                if (_PRD == null || _PRD.ID != ProductID)
                    _PRD = new CLSProducts(ProductID);
                return _PRD;
            }

        }
        public short VID
        {
            get
            {
                return _VID;
            }
            set
            {
                _VID = value;
            }
        }
        public double V2QT
        {
            get
            {
                // NaN is turned into 0 on both set and get, so V2QT never returns NaN. Other
                // values are rounded to 4 decimals.
                if (Double.IsNaN(_V2QT))
                    return 0;
                return Math.Round(_V2QT, 4);
            }
            set
            {
                if (Double.IsNaN(value))
                    _V2QT = 0;
                else
                    _V2QT = Math.Round(value, 4);
            }
        }
        public decimal V2Price
        {
            get
            {
                return _V2Price;
            }
            set
            {
                _V2Price = value;
            }
        }

        public int TypeID
        {
            get
            {
                return _TypeID;
            }
            set
            {
                _TypeID = value;
            }
        }


        public string Serial
        {
            get
            {
                return _Serial;
            }
            set
            {
                _Serial = value;
            }
        }


        #endregion

        #region static methods
        /// <summary>
        /// Returns all lines of an order, or an empty list if there are none. On any exception it
        /// logs the error and returns whatever lines were already collected.
        /// </summary>
        public static List<CLSPishfactorDetails> GetByOrderID(int OrderID)
        {
            List<CLSPishfactorDetails> list = new List<CLSPishfactorDetails>();
            try
            {
                string query = "Select ID,OrderID,ProductID,Quantity,Price,DepotID,Description,Discount,Code,UserID,"
                                + "VID,V2QT,V2Price,RowSum,TypeID,Bazaryab,BHID,BHType,Serial from webPishfactorDetails where OrderID='"
                                + OrderID.ToString() + "'";
                Database db = new Database();
                ICursor cr = db.GetRecordCursor(query);

                if (cr == null)
                    return list;
                // An empty result still has its cursor closed before the empty list is returned.
                if (cr.Count == 0 || cr.ColumnCount == 0) { cr.Close(); return list; }

                // Each constructor call moves the shared cursor one row forward, so the loop must
                // start at 0 and go in order.
                for (int i = 0; i < cr.Count; i++)
                    list.Add(new CLSPishfactorDetails(cr, i));
                cr.Close();
                return list;
            }
            catch (System.Exception ee) { Loger.StartLog(ee); return list; }


        }
        #endregion
    }
}
