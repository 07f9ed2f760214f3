/*
 * Maps rows of the webPishfactorDetails table to objects and back. Rows are read through a cursor,
 * either one row by ID or every row of an order through GetByOrderId, and LoadData reads each one
 * by column position, parsing the text columns into numbers. Save always inserts a new row, and
 * DeleteByOrderId removes every row of an order. RowSum is derived from Quantity, Price and
 * Discount rather than read back, and Prd loads the product for ProductId on demand. The SELECT
 * column lists decide the indexes LoadData uses, so the two must change together.
 */
using System;
using System.Collections.Generic;
using Android.Database;
using Firebase.Crash;
using Newtonsoft.Json;

namespace IXRIVAN.DAL
{
    [JsonObjectAttribute(MemberSerialization.OptOut)]
    public class ClsPishfactorDetails
    {
        /// <summary>
        /// Quantity, Price, Discount and the other VARCHAR columns hold numbers as text; LoadData
        /// parses them back, so whatever Save writes must stay parseable by float, decimal and
        /// short Parse.
        /// </summary>
        public const string CreateTableQuery =
                  "CREATE TABLE IF NOT EXISTS " +
                  "webPishfactorDetails " +
                  "(" +
                  "ID INTEGER PRIMARY KEY AUTOINCREMENT" +
                  "," +
                  "OrderID INTEGER" +
                  "," +
                  " ProductID INTEGER" +
                  "," +
                  "Quantity VARCHAR" +
                  "," +
                  "Price VARCHAR" +
                  "," +
                  "DepotID INTEGER " +
                  "," +
                  "Description VARCHAR" +
                  "," +
                  "Discount VARCHAR" +
                  "," +
                  "Code VARCHAR" +
                  ", " +
                  "UserID INTEGER"
                  +
                  ",VID INTEGER" +
                  ",V2QT VARCHAR" +
                  ",V2Price VARCHAR" +
                  ",RowSum VARCHAR" +
                  ",TypeID INTEGER" +
                  ",Bazaryab VARCHAR" +
                  ",BHID INTEGER" +
                  ",BHType INTEGER" +
                  ",Serial VARCHAR);";

        /// <summary>
        /// Holds the quantity already rounded to four decimal places by the Quantity setter.
        /// </summary>
        private double _quantity;
        public string Serial { get; set; } = "";
        /// <summary>
        /// Used by GetByOrderId; index tells LoadData whether to move the cursor to the first row
        /// or step to the next one.
        /// </summary>
        private ClsPishfactorDetails(ICursor cr, int index)
        {
            LoadData(cr, index);
        }

        public ClsPishfactorDetails()
        {
        }

        /// <summary>
        /// If no row has this ID, LoadData returns early and every property keeps its default.
        /// </summary>
        public ClsPishfactorDetails(int id)
        {
            LoadData(id);
        }


        /// <summary>
        /// Id and UserId start at 0 and V2Price is not set, so it stays 0; the float quantity is
        /// widened to double and rounded to four places by the Quantity setter.
        /// </summary>
        public ClsPishfactorDetails(int orderId, int productId, float quantity, decimal price, short depotId,
            string description, decimal discount, short vid, double v2Qt, int typeId, string serial)
        {
            Id = 0;
            OrderId = orderId;
            ProductId = productId;
            Quantity = quantity;
            Price = price;
            DepotId = depotId;
            Description = description;
            Discount = discount;
            UserId = 0;
            Vid = vid;
            V2Qt = v2Qt;
            TypeId = typeId;
            Serial = serial;
        }

        private void LoadData(int id)
        {
            // The order of this column list defines the indexes LoadData reads, for example Serial
            // at 18 and V2Price at 12.
            using (var cr = Database.GetRecordCursor($"Select ID,OrderID,ProductID,Quantity,Price,DepotID,Description,Discount,Code,UserID,VID,V2QT,V2Price,RowSum,TypeID,Bazaryab,BHID,BHType,Serial from webPishfactorDetails where ID={id}"))
            {
                LoadData(cr, 0);
                cr.Close();
            }
        }

        /// <summary>
        /// Index 0 moves to the first row and any larger index advances by one row, so callers must
        /// pass 0, 1, 2 and so on, in order, on the same cursor, as GetByOrderId does. Any parse
        /// error is logged and reported, not thrown: fields assigned before the failure keep their
        /// new values and the rest keep their defaults.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            try
            {
                if (cr == null) return;
                if (cr.Count == 0) return;
                if (cr.ColumnCount == 0) return;
                // An index past the last row leaves the object unchanged.
                if (index >= cr.Count) return;
                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();                    
                Id = cr.GetInt(0);
                OrderId = cr.GetInt(1);
                ProductId = cr.GetInt(2);
                // Columns 8, 13, 15, 16 and 17 are skipped; RowSum is recomputed from
                // Quantity, Price and Discount instead of read back.
                Quantity = float.Parse(cr.GetString(3));
                Price = decimal.Parse(cr.GetString(4));
                DepotId = short.Parse(cr.GetString(5));
                Description = cr.GetString(6);
                     Discount = decimal.Parse(cr.GetString(7));
                // UserID comes from column 9, skipping Code at column 8.
                UserId = int.Parse(cr.GetString(9));
                Vid = short.Parse(cr.GetString(10));
                V2Qt = double.Parse(cr.GetString(11));
                TypeId = short.Parse(cr.GetString(14));
                Serial = cr.GetString(18);
                // V2Price is read last, so a parse failure in any earlier column leaves it at 0.
                V2Price = decimal.Parse(cr.GetString(12));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Removes every detail row of the order and returns true regardless of how many rows
        /// matched.
        /// </summary>
        public static bool DeleteByOrderId(int orderId)
        {

            Database.ExecuteQuery($"delete from webPishfactorDetails where OrderID={orderId}");
            return true;
        }

        /// <summary>
        /// Each call inserts a new row; ID is left out, so AUTOINCREMENT assigns it and this
        /// object's Id is not updated. Calling it twice therefore stores two rows. Code is written
        /// as empty text, while Bazaryab, BHID and BHType are written as 0. Single quotes in
        /// Description and Serial are doubled so the text can sit inside the quoted SQL literal.
        /// </summary>
        public bool Save()
        {
            Database.ExecuteQuery(
                "INSERT into webPishfactorDetails " +
                "(OrderID,ProductID,Quantity,Price,DepotID,Description,Discount,Code,UserID,VID,V2QT,V2Price,RowSum,TypeID,Bazaryab,BHID,BHType,Serial) " +
                "values('" + OrderId + "','" + ProductId + "','" + Quantity + "','" + Price + "','" + DepotId + "','" +
                Description?.Replace("'", "''") + "','" + Discount + "','" + "" + "','" + UserId + "','" + Vid + "','" + V2Qt + "','" +
                V2Price + "','" + RowSum + "','" + TypeId + "','" + 0 + "','" + 0 + "','" + 0 + "','" + Serial?.Replace("'", "''") + "')"
                );
            return true;
        }

        public int Id { get; set; }
        public int OrderId { get; set; }
        public int ProductId { get; set; }

        /// <summary>
        /// Rounded to four places on both set and get, so 1.23456 is stored and returned as 1.2346.
        /// </summary>
        public double Quantity
        {
            get { return System.Math.Round(_quantity, 4); }
            set { _quantity = System.Math.Round(value, 4); }
        }

        public decimal Price { get; set; }
        public short DepotId { get; set; }
        private string _description = "";

        /// <summary>
        /// Every assignment, including those from LoadData and the constructors, passes through
        /// Text.FixString.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = Text.FixString(value); }
        }

        public decimal Discount { get; set; }
        public int UserId { get; set; }
        [JsonIgnore]
        public decimal RowSum
        {
            // decimal Math.Round rounds to a whole number with ties to even before the discount is
            // subtracted: Quantity 2.5 and Price 1 give 2.5, which rounds to 2; Quantity 2.5 and
            // Price 3 give 7.5, which rounds to 8, and a Discount of 1 leaves 7.
            get { return System.Math.Round((decimal)Quantity * Price) - Discount; }
        }

        private ClsProducts _prd;
        [JsonIgnore]
        public ClsProducts Prd
        {
            get
            {
                // No product id gives a fresh empty ClsProducts on every call; otherwise the
                // loaded product is kept and reloaded only when ProductId no longer matches its
                // Id.
                if (ProductId <= 0)
                    return new ClsProducts();
                if (_prd == null || _prd.Id != ProductId)
                    _prd = new ClsProducts(ProductId);
                return _prd;
            }
        }
        public short Vid { get; set; }
        private double _v2Qt;

        /// <summary>
        /// A NaN value is stored as 0, and other values are rounded to four places on both set and
        /// get.
        /// </summary>
        public double V2Qt
        {
            get
            {
                if (double.IsNaN(_v2Qt))
                    return 0;
                return System.Math.Round(_v2Qt, 4);
            }
            set
            {
                if (double.IsNaN(value))
                    _v2Qt = 0;
                else
                    _v2Qt = System.Math.Round(value, 4);
            }
        }
        public decimal V2Price { get; set; }
        public int TypeId { get; set; }

        /// <summary>
        /// Returns an empty list for a null cursor, no rows or any exception. Each row is built
        /// with a consecutive index so that LoadData steps through the cursor in order.
        /// </summary>
        public static List<ClsPishfactorDetails> GetByOrderId(int orderId)
        {
            var res = new List<ClsPishfactorDetails>();
            try
            {
                using (var cr = Database.GetRecordCursor(
                    $"Select ID,OrderID,ProductID,Quantity,Price,DepotID,Description,Discount,Code,UserID,VID,V2QT,V2Price,RowSum,TypeID,Bazaryab,BHID,BHType,Serial from webPishfactorDetails where OrderID='{orderId}'"
                    ))
                {
                    if (cr == null) return res;
                    if (cr.Count == 0 || cr.ColumnCount == 0)
                    {
                        cr.Close();
                        return res;
                    }
                    for (var i = 0; i < cr.Count; i++)
                    {
                        res.Add(new ClsPishfactorDetails(cr, i));
                    }
                    cr.Close();
                    return res;
                }

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return res;
            }
        }

    }
}
