/*
 * Maps rows of the local webProducts table to product objects and back. A product is loaded by ID,
 * by its ID_PRODUCTS code, or from a position in an open cursor, and all three paths end in the
 * cursor overload of LoadData, which reads the columns by position in the fixed order of the
 * SELECT lists. Save writes the whole object back with INSERT OR REPLACE, GetAll loads every
 * active row, and GetAll_Web copies those into webProducts objects. Display properties combine the
 * stored fields with settings read lazily through CLSSetting, technical field labels from
 * PRDTechnecialInfo, and stock figures summed from Cache.PRDAnbarRelation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Database;
using Android.Content;
using IXRIVAN.galtemex.IxriVan;
using IXRIVAN.galtemex.Products;
using System.Threading.Tasks;
using Square.Picasso;

namespace IXRIVAN.DAL
{
    public class CLSProducts
    {
        /// <summary>
        /// Only ID, ID_PRODUCTS, Vahed and V2ID are INTEGER; prices, flags, sizes, percentages and
        /// the date are VARCHAR, so they are stored as text and LoadData parses them back. The
        /// column order here matches the SELECT lists, and LoadData reads those by position from 0
        /// (ID) to 39 (V2QT).
        /// </summary>
        public const String CreateTableQuery = "CREATE TABLE IF NOT EXISTS " +
        "webProducts " +
        "(ID INTEGER PRIMARY KEY," +
        "ID_PRODUCTS INTEGER," +
        "Vahed INTEGER," +
        "name VARCHAR," +
        "description VARCHAR," +
        "ID_GROUP VARCHAR," +
        "statuse VARCHAR," +
        "buy1 VARCHAR," +
        "buy2 VARCHAR," +
        "buy3 VARCHAR," +
        "sell1 VARCHAR," +
        "sell2 VARCHAR," +
        "sell3 VARCHAR," +
        "sell4 VARCHAR," +
        "sell5 VARCHAR," +
        "sell6 VARCHAR, " +
        "sell7 VARCHAR," +
        "sell8 VARCHAR," +
        "pic VARCHAR," +
        "modified VARCHAR," +
        "H VARCHAR," +
        "W VARCHAR, " +
        "Weight VARCHAR, " +
        "T1 VARCHAR," +
        "T2 VARCHAR," +
        "T3 VARCHAR," +
        "T4 VARCHAR, " +
        "T5 VARCHAR, " +
        "T6 VARCHAR, " +
        "T7 VARCHAR, " +
        "T8 VARCHAR," +
        "Mojodi VARCHAR," +
        "BAZARYABPERCENT VARCHAR, " +
        "Discount_Percent VARCHAR, " +
        "VahedName VARCHAR," +
        "GroupName VARCHAR," +
        "Amount VARCHAR," +
        "V2ID INTEGER," +
        "V2Name VARCHAR," +
        "V2QT VARCHAR);";

        /// <summary>
        /// Backing fields for the properties below. String fields start as empty strings, so the
        /// Trim calls in DescriptionForList work on a product that was never loaded. A new object
        /// counts as active and has the current time as modified.
        /// </summary>
        private int _ID;
        private string _ID_PRODUCTS = "";
        private short _Vahed;
        private string _name = "";
        private string _description = "";
        private short _ID_GROUP;
        private bool _statuse = true;
        private decimal _buy1;
        private decimal _buy2;
        private decimal _buy3;
        private decimal _sell1;
        private decimal _sell2;
        private decimal _sell3;
        private decimal _sell4;
        private decimal _sell5;
        private decimal _sell6;
        private decimal _sell7;
        private decimal _sell8;
        private string _pic = "";
        private DateTime _Modified = System.DateTime.Now;
        private float _H;
        private float _W;
        private float _Weight;
        private string _T1 = "";
        private string _T2 = "";
        private string _T3 = "";
        private string _T4 = "";
        private string _T5 = "";
        private string _T6 = "";
        private string _T7 = "";
        private string _T8 = "";
        private short _Mojodi;
        private float _BAZARYABPERCENT;
        private float _Discount_Percent;
        private string _VahedName = "";
        private string _GroupName = "";
        private float _Amount;
        /// <summary>
        /// Set once Amount has summed the stock relations; while it is false, every read of Amount
        /// recomputes the sum.
        /// </summary>
        private bool _AmountGetValue;

        /// <summary>
        /// Read and written with the other columns at positions 37 to 39. These have no backing
        /// fields, and the full constructor sets only V2Name, to an empty string.
        /// </summary>
        public Int16 V2ID { get; set; }
        public String V2Name { get; set; }
        public Single V2QT { get; set; }

        private static string _Sell1Title;
        /// <summary>
        /// CLSSetting is queried only while the cache is null. After the first read, the trimmed
        /// value stays cached for the process even when it is empty, and an empty value makes this
        /// getter return its built-in fallback label without querying again. The Sell2Title to
        /// Sell8Title getters below follow the same pattern with their own setting keys.
        /// </summary>
        public static string Sell1Title
        {
            get
            {
                if (_Sell1Title == null)
                {
                    _Sell1Title = new CLSSetting("sell1name").Value.Trim();
                }
                if (_Sell1Title != "")
                {
                    return _Sell1Title;
                }
                return "جزئی";
            }
        }
        private static string _Sell2Title;
        public static string Sell2Title
        {
            get
            {
                if (_Sell2Title == null)
                {
                    _Sell2Title = new CLSSetting("sell2name").Value.Trim();
                }
                if (_Sell2Title != "")
                {
                    return _Sell2Title;
                }
                return "کلی";
            }
        }
        private static string _Sell3Title;
        public static string Sell3Title
        {
            get
            {
                if (_Sell3Title == null)
                {
                    _Sell3Title = new CLSSetting("sell3name").Value.Trim();
                }
                if (_Sell3Title != "")
                {
                    return _Sell3Title;
                }
                return "سطح3";
            }
        }
        private static string _Sell4Title;
        public static string Sell4Title
        {
            get
            {
                if (_Sell4Title == null)
                {
                    _Sell4Title = new CLSSetting("sell4name").Value.Trim();
                }
                if (_Sell4Title != "")
                {
                    return _Sell4Title;
                }
                return "سطح4";
            }
        }
        private static string _Sell5Title;
        public static string Sell5Title
        {
            get
            {
                if (_Sell5Title == null)
                {
                    _Sell5Title = new CLSSetting("sell5name").Value.Trim();
                }
                if (_Sell5Title != "")
                {
                    return _Sell5Title;
                }
                return "سطح5";
            }
        }
        private static string _Sell6Title;
        public static string Sell6Title
        {
            get
            {
                if (_Sell6Title == null)
                {
                    _Sell6Title = new CLSSetting("sell6name").Value.Trim();
                }
                if (_Sell6Title != "")
                {
                    return _Sell6Title;
                }
                return "سطح6";
            }
        }
        private static string _Sell7Title;
        public static string Sell7Title
        {
            get
            {
                if (_Sell7Title == null)
                {
                    _Sell7Title = new CLSSetting("sell7name").Value.Trim();
                }
                if (_Sell7Title != "")
                {
                    return _Sell7Title;
                }
                return "سطح7";
            }
        }
        private static string _Sell8Title;
        public static string Sell8Title
        {
            get
            {
                if (_Sell8Title == null)
                {
                    _Sell8Title = new CLSSetting("sell8name").Value.Trim();
                }
                if (_Sell8Title != "")
                {
                    return _Sell8Title;
                }
                return "سطح8";
            }
        }

        /// <summary>
        /// Creates a product with the field defaults; nothing is read from the database.
        /// </summary>
        public CLSProducts()
        {

        }
        /// <summary>
        /// Fills the object from row index of an open cursor. The caller keeps the cursor and
        /// closes it, as GetAll does.
        /// </summary>
        public CLSProducts(Android.Database.ICursor cr, int index)
        {
            this.LoadData(cr, index);
        }
        /// <summary>
        /// Looks the row up by the primary key ID; if no row matches, the object keeps its default
        /// field values.
        /// </summary>
        public CLSProducts(int ID)
        {
            this.LoadData(ID);
        }
        /// <summary>
        /// Looks the row up by ID_PRODUCTS; when several rows share the code, only the first row
        /// the cursor returns is loaded.
        /// </summary>
        public CLSProducts(string Code)
        {
            this.LoadData(Code);
        }
        /// <summary>
        /// Assigns every stored column except the V2 group through the properties. A null modified
        /// keeps the construction time from the field initializer. Amount only writes _Amount and
        /// does not set _AmountGetValue, so the first read of Amount still sums the stock
        /// relations.
        /// </summary>
        public CLSProducts(int ID, string ID_PRODUCTS, short Vahed, string name, string description,
            short ID_GROUP, bool statuse, decimal buy1, decimal buy2, decimal buy3,
            decimal sell1, decimal sell2, decimal sell3, decimal sell4, decimal sell5, decimal sell6,decimal sell7 ,decimal sell8,
            string pic, DateTime? modified, float H, float W, float Weight, string T1, string T2, string T3,
            string T4, string T5, string T6,string T7,string T8, short Mojodi, float BAZARYABPERCENT,float Discount_Percent, string VahedName, string GroupName, float Amount)
        {
            this._ID = ID;
            this.ID_PRODUCTS = ID_PRODUCTS;
            this.Vahed = Vahed;
            this.name = name;
            this.description = description;
            this.ID_GROUP = ID_GROUP;
            this.statuse = statuse;
            this.buy1 = buy1;
            this.buy2 = buy2;
            this.buy3 = buy3;
            this.sell1 = sell1;
            this.sell2 = sell2;
            this.sell3 = sell3;
            this.sell4 = sell4;
            this.sell5 = sell5;
            this.sell6 = sell6;
            this.sell7 = sell7;
            this.sell8 = sell8;
            this.pic = pic;
            if (modified != null)
                this.modified = (DateTime)modified;
            this.H = H;
            this.W = W;
            this.Weight = Weight;

            this.T1 = T1;
            this.T2 = T2;
            this.T3 = T3;
            this.T4 = T4;
            this.T5 = T5;
            this.T6 = T6;
            this.T7 = T7;
            this.T8 = T8;
            this.Mojodi = Mojodi;
            this.BAZARYABPERCENT = BAZARYABPERCENT;
            this.Discount_Percent = Discount_Percent;
            this.VahedName = VahedName;
            this.GroupName = GroupName;
            this.Amount = Amount;
            V2Name = "";
        }

        /// <summary>
        /// The integer ID is put straight into the query text; row 0 is read and the cursor is
        /// closed here.
        /// </summary>
        void LoadData(int ID)
        {
            string sqlstr = "Select ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,Amount,V2ID,V2Name,V2QT from webProducts where ID=" + ID.ToString();
            Database db = new Database();
            var cr = db.GetRecordCursor(sqlstr);
            this.LoadData(cr, 0);
            cr.Close();
        }
        /// <summary>
        /// The code is quoted with SqlText, so an apostrophe stays inside the literal; for example
        /// A'1 becomes 'A''1'.
        /// </summary>
        void LoadData(string code)
        {
            string sqlstr = "Select ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,Amount,V2ID,V2Name,V2QT from webProducts where ID_PRODUCTS='" + SqlText(code) +"'";
            Database db = new Database();
            var cr = db.GetRecordCursor(sqlstr);
            this.LoadData(cr, 0);
            cr.Close();
        }

        /// <summary>
        /// Reads one row into the fields. It does nothing for a null cursor, an empty cursor, or an
        /// index past the last row.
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
                // Index 0 or below moves to the first row, while any higher index only advances
                // one row from the current position. Callers must therefore pass 0, 1, 2 and so
                // on, in order, on the same cursor, as GetAll does; jumping from 0 to 5 would read
                // row 1.
                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();

                // Any parse failure jumps to the catch. Fields before the failing column then hold
                // this row's values, and later fields keep their earlier values.
                this._ID = cr.GetInt(0);
                this.ID_PRODUCTS = cr.GetString(1);
                this.Vahed = cr.GetShort(2);
                this.name = cr.GetString(3);
                this.description = cr.GetString(4);
                this.ID_GROUP = cr.GetShort(5);
                // Save writes statuse with bool.ToString, i.e. True or False, which is the text
                // bool.Parse reads back here.
                this.statuse = bool.Parse(cr.GetString(6));
                // Save writes decimals and floats with their default ToString, which uses the
                // current culture, and these Parse calls use the current culture too. A price
                // therefore reads back only under the culture it was written with.
                this.buy1 = decimal.Parse(cr.GetString(7));
                this.buy2 = decimal.Parse(cr.GetString(8));
                this.buy3 = decimal.Parse(cr.GetString(9));
                this.sell1 = decimal.Parse(cr.GetString(10));
                this.sell2 = decimal.Parse(cr.GetString(11));
                this.sell3 = decimal.Parse(cr.GetString(12));
                this.sell4 = decimal.Parse(cr.GetString(13));
                this.sell5 = decimal.Parse(cr.GetString(14));
                this.sell6 = decimal.Parse(cr.GetString(15));
                this.sell7 = decimal.Parse(cr.GetString(16));
                this.sell8 = decimal.Parse(cr.GetString(17));
                this.pic = cr.GetString(18);
                DateTime dt;
                // TryParse is used here, so an unreadable date leaves dt at DateTime.MinValue
                // instead of abandoning the rest of the row.
                DateTime.TryParse(cr.GetString(19), out dt);
                this.modified = dt;
                this.H = float.Parse(cr.GetString(20));
                this.W = float.Parse(cr.GetString(21));
                this.Weight = float.Parse(cr.GetString(22));
                this.T1 = cr.GetString(23);
                this.T2 = cr.GetString(24);
                this.T3 = cr.GetString(25);
                this.T4 = cr.GetString(26);
                this.T5 = cr.GetString(27);
                this.T6 = cr.GetString(28);
                this.T7 = cr.GetString(29);
                this.T8 = cr.GetString(30);
                this.Mojodi = short.Parse(cr.GetString(31));
                this.BAZARYABPERCENT = float.Parse(cr.GetString(32));
                this.Discount_Percent = float.Parse(cr.GetString(33));
                this.VahedName = cr.GetString(34);
                this.GroupName = cr.GetString(35);
                // Parsed into the backing field without throwing; the Amount getter still replaces
                // this with the summed stock until _AmountGetValue is set.
                float.TryParse(cr.GetString(36), out _Amount);
                V2ID = cr.GetShort(37);
                V2Name = cr.GetString(38);
                V2QT = float.Parse(cr.GetString(39));
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the constructors return normally with
                // whatever fields were set before the failure.
                Loger.StartLog(ex);
            }
        }
        /// <summary>
        /// Copies each active product from GetAll into a webProducts object, field by field.
        /// Reading d.Amount runs the stock sum from Cache.PRDAnbarRelation for every product, and
        /// exceptions from GetAll pass through to the caller.
        /// </summary>
        public static List<webProducts> GetAll_Web()
        {
            List<webProducts> prds = new List<webProducts>();
            foreach (var d in CLSProducts.GetAll())
            {
                var prd = new webProducts();
                prd.ID = d.ID;
                // Reads the private field directly, which gives the same value as the ID_PRODUCTS
                // property.
                prd.ID_PRODUCTS = d._ID_PRODUCTS;
                prd.Vahed = d.Vahed;
                prd.name = d.name;
                prd.description = d.description;
                prd.ID_GROUP = d.ID_GROUP;
                prd.statuse = d.statuse;
                prd.buy1 = d.buy1;
                prd.buy2 = d.buy2;
                prd.buy3 = d.buy3;
                prd.sell1 = d.sell1;
                prd.sell2 = d.sell2;
                prd.sell3 = d.sell3;
                prd.sell4 = d.sell4;
                prd.sell5 = d.sell5;
                prd.sell6 = d.sell6;
                prd.sell7 = d.sell7;
                prd.sell8 = d.sell8;
                prd.pic = d.pic;
                prd.modified = d.modified;
                prd.H = d.H;
                prd.W = d.W;
                prd.Weight = d.Weight;
                prd.T1 = d.T1;
                prd.T2 = d.T2;
                prd.T3 = d.T3;
                prd.T4 = d.T4;
                prd.T5 = d.T5;
                prd.T6 = d.T6;
                prd.T7 = d.T7;
                prd.T8 = d.T8;
                prd.Mojodi = d.Mojodi;
                prd.BAZARYABPERCENT = d.BAZARYABPERCENT;
                prd.Discount_Percent = d.Discount_Percent;
                prd.VahedName = d.VahedName;
                prd.GroupName = d.GroupName;
                prd.Amount = d.Amount;
                prd.V2ID = d.V2ID;
                prd.V2Name=d.V2Name;
                prd.V2QT = d.V2QT;
                prds.Add(prd);
            }
            return prds;
        }
        public static List<CLSProducts> GetAll()
        {
            try
            {
                // true.ToString() yields True, the text Save writes for an active product, so only
                // rows saved with statuse true are returned.
                string sqlstr = "Select ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,Amount,V2ID,V2Name,V2QT from webProducts WHERE statuse='" + true.ToString() +"'";
                Database db = new Database();
                var cr = db.GetRecordCursor(sqlstr);

                // A null cursor gives an empty list. Otherwise one product is built per row, with
                // indexes 0 to Count-1 in order, which is the sequence LoadData's cursor movement
                // relies on.
                if (cr == null)
                    return new List<CLSProducts>();
                var list = new List<CLSProducts>(cr.Count);
                for (int i = 0; i < cr.Count; i++)
                {
                    list.Add(new CLSProducts(cr, i));
                }
                // Closed here because the cursor constructor leaves closing to its caller.
                cr.Close();
                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        /// <summary>
        /// Writes every column as a quoted text literal. INSERT OR REPLACE keyed on the primary key
        /// ID replaces an existing row with the same ID and inserts otherwise. Returns false only
        /// after logging an exception thrown while building or running the statement.
        /// </summary>
        public bool Save() // حذف و اضافه کردن در صورت وجد داشتن
        {
            try
            {
                // Free-text values go through SqlText, so apostrophes are doubled. Numbers, the
                // bool and the date use their default ToString, and the date is later read back
                // with DateTime.TryParse. Touching this.Amount here runs the stock sum if it has
                // not run yet, so the sum is what gets stored.
                string sqlstr = "INSERT OR REPLACE INTO webProducts (" +
                    "ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,Amount,V2ID,V2Name,V2QT" +
                    ") values('" +
                    this.ID + "','"	+
                    SqlText(this.ID_PRODUCTS) +"','"+
                    this.Vahed +"','"+
                    SqlText(this.name) +"','"+
                    SqlText(this.description) +"','"+
                    this.ID_GROUP +"','"+
                    this.statuse +"','"+
                    this.buy1 +"','"+
                    this.buy2 +"','"+
                    this.buy3 +"','"+
                    this.sell1 +"','"+
                    this.sell2 +"','"+
                    this.sell3 +"','"+
                    this.sell4 +"','"+
                    this.sell5 +"','"+
                    this.sell6 +"','" +
                    this.sell7 + "','" +
                    this.sell8 + "','" +
                    SqlText(this.pic) + "','" +
                    this.modified + "','" +
                    this.H + "','" +
                    this.W + "','" +
                    this.Weight + "','" +
                    SqlText(this.T1) + "','" +
                    SqlText(this.T2) + "','" +
                    SqlText(this.T3) + "','" +
                    SqlText(this.T4) + "','" +
                    SqlText(this.T5) + "','" +
                    SqlText(this.T6) + "','" +
                    SqlText(this.T7) + "','" +
                    SqlText(this.T8) + "','" +
                    this.Mojodi + "','"+
                    this.BAZARYABPERCENT + "','" +
                    this.Discount_Percent + "','" +
                    SqlText(this.VahedName) + "','" +
                    SqlText(this.GroupName) + "','" +
                    this.Amount + "','" +
                    this.V2ID + "','" +
                    SqlText(this.V2Name) + "','" +
                    this.V2QT +
                    "')";
                Database db = new Database();
                db.ExecuteQuery(sqlstr);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a SQL string literal; for example
        /// it's becomes it''s. A null value returns null, which string concatenation treats as
        /// empty, so the column gets ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Passes the whole collection to Database.SaveProducts and returns its result; this class
        /// does nothing per item here.
        /// </summary>
        public static bool BulkSave(IEnumerable<CLSProducts> products)
        {
            var db = new Database();
            return db.SaveProducts(products);
        }

        /// <summary>
        /// Returns true at the first group whose ID equals this product's ID_GROUP; an empty
        /// sequence gives false.
        /// </summary>
        public bool IsInGroup(IEnumerable<CLSPrdGroup> @group)
        {
            foreach (var g in @group)
            {
                if (g.ID == this._ID_GROUP)
                    return true;
            }
            return false;
        }

        #region "PROPERTIES"
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string ID_PRODUCTS
        {
            get { return _ID_PRODUCTS; }
            set { _ID_PRODUCTS = value; }
        }
        public short Vahed
        {
            get { return _Vahed; }
            set { _Vahed = value; }
        }
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        public short ID_GROUP
        {
            get { return _ID_GROUP; }
            set { _ID_GROUP = value; }
        }
        public bool statuse
        {
            get { return _statuse; }
            set { _statuse = value; }
        }
        public decimal buy1
        {
            get { return _buy1; }
            set { _buy1 = value; }
        }
        /// <summary>
        /// Built from Amount, so reading it may run the stock sum. The decimal point is shown as a
        /// slash; for example 12.5 appears as 12/5.
        /// </summary>
        public string AmountInList
        {
            get
            {
                return " موجودی:" + Amount.ToString().Replace(".", "/");
            }
        }
        /// <summary>
        /// N0 rounds to whole units and adds group separators, so a sell1 of 1250.6 shows as 1,251
        /// in a culture that uses commas. The labels come from the cached setting titles.
        /// </summary>
        public string PriceInList
        {
            get
            {
                return Sell1Title + ": " +
                    sell1.ToString("N0")
                    + "   " + Sell2Title + ": " +
                    sell2.ToString("N0");
            }
        }
        public string PriceInListShort
        {
            get
            {
                return Sell1Title + ": " +
                    sell1.ToString("N0");
            }
        }
        public decimal buy2
        {
            get { return _buy2; }
            set { _buy2 = value; }
        }
        public decimal buy3
        {
            get { return _buy3; }
            set { _buy3 = value; }
        }
        public decimal sell1
        {
            get { return _sell1; }
            set { _sell1 = value; }
        }
        public decimal sell2
        {
            get { return _sell2; }
            set { _sell2 = value; }
        }
        public decimal sell3
        {
            get { return _sell3; }
            set { _sell3 = value; }
        }
        public decimal sell4
        {
            get { return _sell4; }
            set { _sell4 = value; }
        }
        public decimal sell5
        {
            get { return _sell5; }
            set { _sell5 = value; }
        }
        public decimal sell6
        {
            get { return _sell6; }
            set { _sell6 = value; }
        }
        public decimal sell7
        {
            get { return _sell7; }
            set { _sell7 = value; }
        }
        public decimal sell8
        {
            get { return _sell8; }
            set { _sell8 = value; }
        }
        public string pic
        {
            get { return _pic; }
            set { _pic = value; }
        }
        public DateTime modified
        {
            get { return _Modified; }
            set { _Modified = value; }
        }
        public float H
        {
            get { return _H; }
            set { _H = value; }
        }
        public float W
        {
            get { return _W; }
            set { _W = value; }
        }
        public float Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }
        public string T1
        {
            get { return _T1; }
            set { _T1 = value; }
        }
        public string T2
        {
            get { return _T2; }
            set { _T2 = value; }
        }
        public string T3
        {
            get { return _T3; }
            set { _T3 = value; }
        }
        public string T4
        {
            get { return _T4; }
            set { _T4 = value; }
        }
        public string T5
        {
            get { return _T5; }
            set { _T5 = value; }
        }
        public string T6
        {
            get { return _T6; }
            set { _T6 = value; }
        }
        public string T7
        {
            get { return _T7; }
            set { _T7 = value; }
        }
        public string T8
        {
            get { return _T8; }
            set { _T8 = value; }
        }
        public short Mojodi
        {
            get { return _Mojodi; }
            set { _Mojodi = value; }
        }
        public float BAZARYABPERCENT
        {
            get { return _BAZARYABPERCENT; }
            set { _BAZARYABPERCENT = value; }
        }
        public float Discount_Percent
        {
            get { return _Discount_Percent; }
            set { _Discount_Percent = value; }
        }
        public string VahedName
        {
            get { return _VahedName; }
            set { _VahedName = value; }
        }
        public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }
        /// <summary>
        /// Sums this product's quantities across its rows in Cache.PRDAnbarRelation. With
        /// Information.Dastrasi_AllDepots, every depot counts (depotId stays 0); otherwise only the
        /// current user's DepotID counts. For example, 2.5 in depot 1 and 4 in depot 3 give 6.5
        /// across all depots and 4 for a user in depot 3.
        /// </summary>
        public float Amount
        {
            get {
                if (_AmountGetValue)
                    return _Amount;
                // With no relations, 0 is returned before _AmountGetValue is set, so the lookup
                // runs again on the next read.
                _Amount = 0f;
                var lst = Cache.PRDAnbarRelation.Where(e => e.ID_Products == this.ID).ToList();
                if (lst == null)
                    return 0f;
                if (lst.Count <= 0)
                    return 0f;
                Int16 depotId = 0;
                // The user record is loaded through CLSUser each time the sum runs. A DepotID of 0
                // again means that all depots count.
                if(!Information.Dastrasi_AllDepots)
                    depotId = (Int16)new CLSUser(LoginInfo.GetUserAccID()).DepotID;

                foreach (var rel in lst)
                {
                    if (depotId == 0 || depotId == rel.ID_anbar)
                        _Amount += (float)rel.amount;
                }
                // The first sum is returned rounded to 3 decimals; after this flag is set, later
                // reads return _Amount directly.
                _AmountGetValue = true;
                return (float)Math.Round(_Amount,3);
            }
            set {
              _Amount = value;
            }
        }

        /// <summary>
        /// The text 1 marks the description as not yet built. The first read builds and caches it,
        /// and a built result that is exactly 1 would be rebuilt on every read.
        /// </summary>
        private string _DescriptionForList = "1";

        public string DescriptionForList
        {
            get
            {
                if (_DescriptionForList != "1")
                    return _DescriptionForList;
                // Built in this order: the trimmed description, then a size and weight line, then
                // one line per non-blank technical field from T1 to T8, each with its label from
                // PRDTechnecialInfo. For example, description Box with W 20, H 30 and Weight 1.5
                // gives Box, a line break, the size label with 20*30, a tab, and the weight label
                // with 1/5.
                _DescriptionForList = description.Trim();
                if (W > 0 || H > 0 || Weight > 0)
                {
                    string _sizeWeight = "";
                    // The size is printed when either W or H is positive, width first, so W 0 and
                    // H 30 shows as 0*30.
                    if (W > 0 || H > 0)
                        _sizeWeight = "ابعاد:" + W.ToString() + "*" + H.ToString();
                    if (Weight > 0)
                    {
                        if (_sizeWeight.Trim() != "")
                            _sizeWeight += "\t";
                        _sizeWeight += "وزن:" + Weight.ToString().Replace(".", "/");
                    }
                    if (_sizeWeight.Trim() != "")
                    {
                        // The line break is added only after a non-blank description, so the size
                        // line never starts with an empty line.
                        if (_DescriptionForList.Trim() != "")
                            _DescriptionForList += "\r\n";
                        _DescriptionForList += _sizeWeight;
                    }
                }

                // Each technical line starts with a line break, so with no description and no size
                // the text begins with an empty line.
                if (T1.Trim() != "")
                    _DescriptionForList += "\r\n" + PRDTechnecialInfo.T1Name + ": " + T1;
                if (T2.Trim() != "")
                    _DescriptionForList += "\r\n" + PRDTechnecialInfo.T2Name + ": " + T2;
                if (T3.Trim() != "")
                    _DescriptionForList += "\r\n" + PRDTechnecialInfo.T3Name + ": " + T3;
                if (T4.Trim() != "")
                    _DescriptionForList += "\r\n" + PRDTechnecialInfo.T4Name + ": " + T4;
                if (T5.Trim() != "")
                    _DescriptionForList += "\r\n" + PRDTechnecialInfo.T5Name + ": " + T5;
                if (T6.Trim() != "")
                    _DescriptionForList += "\r\n" + PRDTechnecialInfo.T6Name + ": " + T6;
                if (T7.Trim() != "")
                    _DescriptionForList += "\r\n" + PRDTechnecialInfo.T7Name + ": " + T7;
                if (T8.Trim() != "")
                    _DescriptionForList += "\r\n" + PRDTechnecialInfo.T8Name + ": " + T8;
                return _DescriptionForList;
            }
        }

        /// <summary>
        /// Joins RelativePath, /products/ and the picture file name. Returns an empty string when
        /// there is no picture or when LoginInfo.Info or its RelativePath is null.
        /// </summary>
        public string WebImage
        {
            get
            {
                if (!string.IsNullOrEmpty(pic) && (LoginInfo.Info != null && LoginInfo.Info.RelativePath != null))
                    return LoginInfo.Info.RelativePath + "/products/" + pic;
                return "";
            }
        }

        /// <summary>
        /// Same result as WebImage, but it awaits LoginInfo.GetInfo instead of reading
        /// LoginInfo.Info.
        /// </summary>
        public async Task<string> GetWebImageAsync()
        {
            if (!string.IsNullOrEmpty(pic))
            {
                var info = await LoginInfo.GetInfo();
                if (info != null && info.RelativePath != null)
                {
                    return info.RelativePath + "/products/" + pic;
                }
                else
                {
                    return "";
                }
            }               
            else
                return "";
        }

        /// <summary>
        /// Levels 0 to 7 select sell1 to sell8, and any other level throws. A zero price above
        /// level 0 falls back one level at a time: level 3 with sell4 and sell3 at zero and sell2
        /// at 1200 returns 1200. Level 0 returns sell1 even when it is zero.
        /// </summary>
        public decimal GetPriceForLevel(int level)
        {
            if (level < 0 || level > 7)
                throw new ArgumentNullException("level");
            decimal price;
            if (level == 7)
                price = sell8;
            else if (level == 6)
                price = sell7;
            else if (level == 5)
                price = sell6;
            else if (level == 4)
                price = sell5;
            else if (level == 3)
                price = sell4;
            else if (level == 2)
                price = sell3;
            else if (level == 1)
                price = sell2;
            else
                price = sell1;
            if (price == decimal.Zero && level > 0)
                return GetPriceForLevel(level - 1);
            return price;
        }

        #endregion

        /// <summary>
        /// Same membership test as IsInGroup, but it collects all group IDs first and compares them
        /// with ID_GROUP cast to int.
        /// </summary>
        public bool IsWithinGroupList(IEnumerable<CLSPrdGroup> groups)
        {
            var ids = groups.Select(x => x.ID).ToList();
            return ids.Contains((int)this.ID_GROUP);
        }
    }
}
