/*
 * Maps rows of the SQLite table tblWebPishfactor3 to CLSPishFactor objects, each carrying its
 * detail lines in Items, and writes them back. Every loading path runs a SELECT with the same 30
 * columns in the same order, then LoadData(cursor, index) reads them by position, and the owning
 * constructor then fills Items from CLSPishfactorDetails by the local ID. Save writes the header
 * row and then replaces all detail rows, so ID must be set before the details are written.
 * Send2Server turns a finalized invoice into a web-service object through Web_PF, posts it, and
 * stores the returned ServerID. ServerID doubles as the send state: positive means accepted, zero
 * or negative means still pending, and at or below -MaxTryCount means failed. The print helpers
 * fill a template taken from settings with header fields and one expanded block per item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Database;
using Android.Content;
using Android.Net;
using Android.Database.Sqlite;
using IXRIVAN;
using System.Net;
using System.Threading;
using System.Xml.Serialization;
using System.IO;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// Holds one invoice header, with one backing field per stored column. Several getters compute
    /// values or read other tables instead of returning plain fields.
    /// </summary>
    public class CLSPishFactor
    {


        /// <summary>
        /// ServerID values at or below minus this number count as a failed send. ServerST shows
        /// them as an error, and GetAll_NotSent2Server leaves them out through its ServerID &gt;
        /// -1000000 filter.
        /// </summary>
        public static  readonly int MaxTryCount = 1000000;

        /// <summary>
        /// Every column is stored as text or integer. Decimals, dates and booleans go in as their
        /// ToString() text and are parsed back in LoadData, so both sides rely on the same text
        /// format.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS tblWebPishfactor3 (ID INTEGER PRIMARY KEY AUTOINCREMENT,ID2 INTEGER, Date VARCHAR,HID INTEGER,Discount VARCHAR,Description VARCHAR ,Keraye VARCHAR,Maliat VARCHAR,Bazaryab VARCHAR, ISRead VARCHAR,UserACCID INTEGER,ServerID INTEGER,BazaryabHID INTEGER,SendTime VARCHAR,KerayeHID INTEGER,KerayeHType INTEGER,BazaryabHType INTEGER,MaliatHID INTEGER,MaliatHType INTEGER,FactorType INTEGER,PriceType INTEGER,ServerPC_ID INTEGER,ServerPC_ReadTime VARCHAR,ISTemp VARCHAR,ReceptionGUID VARCHAR,ReceptionID INTEGER,GUID VARCHAR,DeliveryID INTEGER,BeforeAccount VARCHAR,AfterAccount VARCHAR);";
       
        /// <summary>
        /// Local primary key. Zero means the row is not stored yet, and Save then inserts instead
        /// of replacing.
        /// </summary>
        private int _ID = 0;
        /// <summary>
        /// Zero or less means unnumbered. The ID2 getter then computes the next number on each read
        /// instead of returning this field.
        /// </summary>
        int _ID2 = 0;
        /// <summary>
        /// A new object is stamped with the current time. LoadData overwrites it, using
        /// DateTime.MinValue when the stored text does not parse.
        /// </summary>
        DateTime _Date = DateTime.Now;
        int _HID = 0;
        decimal _Discount = 0;
        string _Description = "";
        decimal _Keraye = 0;
        bool _ISRead = false;
        int _UserACCID=0;
        int _ServerID= 0;
        /// <summary>
        /// DateTime.MinValue means no successful send yet. Send2Server sets it just before saving
        /// the accepted ServerID.
        /// </summary>
        DateTime _SendTime = DateTime.MinValue;
        int _KerayeHID = 0;short _KerayeHType = 0;
        FactorTypes _FactorType = 0;short _PriceType = 0;
        int _ServerPC_ID = 0;DateTime _ServerPC_ReadTime = DateTime.MinValue;
        /// <summary>
        /// Left empty until first read. The GUID getter then replaces an empty value with a new
        /// Guid.
        /// </summary>
        Guid _GUID = Guid.Empty;
        /// <summary>
        /// Invoices start as temporary. The ISTemp getter can still report true after this is set
        /// to false.
        /// </summary>
        bool _ISTemp = true;
        Guid _ReceptionGUID = Guid.Empty;

        /// <summary>
        /// Links the invoice to a reception row. Save uses it to finalize that reception, and the
        /// Sum_Naghd, Sum_Check and Sum_Havale getters read it.
        /// </summary>
        int _ReceptionID = 0;
        /// <summary>
        /// A value above zero marks the invoice as delivered. ServerST and GetAll_NotDelivered test
        /// it.
        /// </summary>
        int _DeliveryID = 0;
        decimal _BeforeAccount = 0;
        decimal _AfterAccount = 0;


       

        /// <summary>
        /// Cache behind Cus. It is reloaded only when HID no longer matches the cached customer's
        /// ID.
        /// </summary>
        [NonSerialized]
        CLSCustomerDetail _cus;
        /// <summary>
        /// Detail lines. The loading constructors replace this list with the rows whose OrderID
        /// equals this.ID. Save rewrites them from this list.
        /// </summary>
        public List<CLSPishfactorDetails> Items = new List<CLSPishfactorDetails>();

        #region constructors
        /// <summary>
        /// Builds one invoice from the row the cursor reaches. LoadData moves to the first row for
        /// index 0 and otherwise advances by one, so callers must pass 0, 1, 2 and so on in order
        /// on the same cursor. If the row cannot be read, ID stays 0 and Items is loaded for order
        /// 0.
        /// </summary>
        public CLSPishFactor(ICursor cr,int index)
        {
            LoadData(cr, index);
            Items = CLSPishfactorDetails.GetByOrderID(this.ID);
        }

        /// <summary>
        /// Loads the row with this local ID. When no row matches, all fields keep their defaults
        /// and ID stays 0.
        /// </summary>
        public CLSPishFactor(int ID)
        {
            LoadData(ID);
            Items = CLSPishfactorDetails.GetByOrderID(this.ID);
        }

        /// <summary>
        /// An empty GUID skips the query, so ID stays 0 and Items is loaded for order 0.
        /// </summary>
        public CLSPishFactor(Guid ReceptionGUID)
        {
            LoadData(ReceptionGUID);
            Items = CLSPishfactorDetails.GetByOrderID(this.ID);
        }

        /// <summary>
        /// Starts a new unsaved invoice with a fresh GUID and an empty item list. FromXML also uses
        /// this constructor, for its fallback result and for its first instance.
        /// </summary>
        public CLSPishFactor()
        {
            Description = "";
            Date = DateTime.Now;
            this.GUID = Guid.NewGuid();
            Items = new List<CLSPishfactorDetails>();
            ISTemp = true;
        }

        /// <summary>
        /// Reads only the first row of the result and closes the cursor afterwards.
        /// </summary>
        void LoadData(int ID)
        {
            string qr="Select ID,ID2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3 where ID=" + ID.ToString();
            Database db = new Database();
            ICursor cr = db.GetRecordCursor(qr);
            this.LoadData(cr, 0);
            cr.Close();

        }
        /// <summary>
        /// Looks up by the GUID's default hyphenated text. That is the same form Save writes into
        /// ReceptionGUID.
        /// </summary>
        void LoadData(Guid ReceptionGUID)
        {
            if (ReceptionGUID == Guid.Empty)
                return;

            string qr = "Select ID,ID2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3 where ReceptionGUID='" + ReceptionGUID.ToString() + "'";
            Database db = new Database();
            ICursor cr = db.GetRecordCursor(qr);
            this.LoadData(cr, 0);
            cr.Close();

        }



        /// <summary>
        /// Sets ID and ServerID to 0, so the first Save inserts. Items keeps its empty initializer
        /// list, so Save returns false until lines are added.
        /// </summary>
        public CLSPishFactor(int ID2,DateTime Date ,int HID, decimal Discount ,string Description, decimal Keraye ,bool ISRead,int UserACCID,bool ISTemp)
        {
            this._ID = 0;
            this._ServerID = 0;
            this.ID2 = ID2;
            this.Date = Date;
            this.HID = HID;
            this.Discount = Discount;
            this.Description = Description;
            this.Keraye = Keraye;
            this.IsRead = ISRead;
            this.UserACCID = UserACCID;
            this.ISTemp = ISTemp;
        }
        #endregion constructors

        #region properties
        /// <summary>
        /// The checks run in a fixed order: temporary, delivered, sent, failed, then pending. A
        /// delivered invoice therefore shows its ServerID with the delivered label even though it
        /// also has a positive ServerID.
        /// </summary>
        public string ServerST
        {
            get
            {
                if (this.ISTemp == true) return "موقت";
                if (this.DeliveryID > 0)
                    return "تحویل شده(" + this.ServerID .ToString() + ")";
                if (this.ServerID > 0)
                    return "ارسال شده(" + this.ServerID .ToString()+ ")";
                else if (ServerID <= (-1 *  MaxTryCount )) 
                    return "خطا در ارسال";
                else
                {
                    // Reading this property asks Cache to start sending pending invoices each
                    // time. The label that follows uses this object's ServerID as it stands after
                    // that call, shown as an absolute number. For example, -3 gives the attempt
                    // label with 3, and 0 gives the in-progress label with 0.
                    Cache.SendPishFactor2Server();
                    if (ServerID < 0)
                        return "تلاش برای ارسال(" + Math.Abs(this.ServerID).ToString()  + ")";
                    else
                        return "در حال ارسال(" + Math.Abs(this.ServerID).ToString() + ")";
                }
            }
        }

        public int ServerID { get { return _ServerID; } set { _ServerID = value; } }

        /// <summary>
        /// For HID zero or less, returns GetCust(0) on every read without caching it. Otherwise it
        /// loads the customer once and keeps it until HID changes.
        /// </summary>
        public CLSCustomerDetail Cus
        {
            get
            {
                if (this.HID <= 0) return CLSCustomerDetail.GetCust(0);

                if (_cus == null || _cus.ID != this.HID)
                {
                    _cus = CLSCustomerDetail.GetCust(this.HID);
                }
                return _cus;
            }
        }

        public decimal BeforeAccount { get { return _BeforeAccount; } set { _BeforeAccount = value; } }
        public decimal AfterAccount { get { return _AfterAccount; } set { _AfterAccount = value; } }

        /// <summary>
        /// Sum of each line's RowSum, or 0 for a null or empty list. The result can be negative if
        /// line sums are. Save, Sum, Discount and ISTemp all depend on it.
        /// </summary>
        public decimal AghlamSum
        {
            get
            {
                decimal res = 0;
                if (this.Items == null) return 0;
                if (this.Items.Count <= 0) return 0;
                foreach (CLSPishfactorDetails item in this.Items)
                {
                    res = res + item.RowSum;
                }
                return res;
            }
        }

        /// <summary>
        /// Adds up the per-line discounts only. The header Discount is not included.
        /// </summary>
        public decimal TotalDiscount
        {
            get
            {
                decimal res = 0;
                if (this.Items == null) return 0;
                if (this.Items.Count <= 0) return 0;
                foreach (CLSPishfactorDetails item in this.Items)
                {
                    res = res + item.Discount;
                }
                return res;
            }
        }


        public DateTime SendTime { get { return _SendTime; } set { _SendTime = value; } }

        public int KerayeHID { get { return _KerayeHID; } set { _KerayeHID = value; } }
        public short KerayeHType { get { return _KerayeHType; } set { _KerayeHType = value; } }
        public FactorTypes FactorType { get { return _FactorType; } set { _FactorType = value; } }
        public short PriceType { get { return _PriceType; } set { _PriceType = value; } }
      
        public int ServerPC_ID { get { return _ServerPC_ID; } set { _ServerPC_ID = value; } }

        public DateTime ServerPC_ReadTime { get { return _ServerPC_ReadTime; } set { _ServerPC_ReadTime = value; } }
        /// <summary>
        /// Stored flag is overridden: the getter reports temporary whenever HID or UserACCID is
        /// zero or less, or Sum is zero or less or above 9,999,999,999. For example, an invoice
        /// with no items has Sum 0 and stays temporary even after ISTemp = false.
        /// </summary>
        public bool ISTemp
        { get {
            if (this.HID <= 0) return true;
            if (this.UserACCID <= 0) return true;
            if (this.Sum <= 0) return true;
            if (this.Sum > 9999999999m) return true;
            return _ISTemp;
        } 
                set { _ISTemp = value; } }



        public int DeliveryID { get { return _DeliveryID; } set { _DeliveryID = value; } }



        /// <summary>
        /// AghlamSum - Discount + Keraye, floored at zero. For example, 5,000 - 500 + 200 gives
        /// 4,700. With AghlamSum 100 and Discount 300 the result would be -200, so it returns 0.
        /// With no positive item sum it also returns 0.
        /// </summary>
        public decimal Sum
        {
            get
            {
                if (this.AghlamSum > 0 && this.AghlamSum - this.Discount + this.Keraye>0)
                    return this.AghlamSum - this.Discount + this.Keraye;
                else
                    return 0;
            }
        }
        #endregion properties

        #region methods
        #region LoadData
        /// <summary>
        /// Reads columns by position in the shared SELECT order. Positions 7, 8, 12 and 16 to 18
        /// are not read. Any exception is logged and leaves the object partly filled with whatever
        /// was set before the failure.
        /// </summary>
        void LoadData(ICursor cr, int index)
        {
             try
             {
                if (cr == null) return;
                if (cr.Count == 0) return;
                if (cr.ColumnCount == 0) return;
                // An index past the last row leaves the object with default values.
                if (index >= cr.Count) return;

                // Only index 0 or less positions the cursor absolutely. Any other index just
                // advances one row from wherever the previous call left the cursor.
                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();

                this._ID = cr.GetInt(0);
                this.ID2 = cr.GetInt(1);
                DateTime date;
                // An unparsable date becomes DateTime.MinValue.
                DateTime.TryParse(cr.GetString(2), out date);
                this.Date = date;
                this.HID = cr.GetInt(3);
                // decimal.Parse throws on empty or non-numeric text. The outer catch then logs the
                // error, and every later column stays at its default.
                this.Discount = decimal.Parse(cr.GetString(4));
                this.Description = cr.GetString(5);
                this.Keraye = decimal.Parse(cr.GetString(6));
                // Expects the "True"/"False" text that bool.ToString() produces in Save.
                this.IsRead = bool.Parse (cr.GetString(9));
                this.UserACCID = cr.GetInt(10);
                this.ServerID = cr.GetInt(11);
                // Parses straight into the backing field, so unparsable text leaves
                // DateTime.MinValue.
                DateTime.TryParse(cr.GetString(13), out _SendTime);
                this.KerayeHID = cr.GetInt(14);
                this.KerayeHType = (short)cr.GetInt(15);
                this.FactorType = (FactorTypes)(short)cr.GetInt(19);
                this.PriceType = (short)cr.GetInt(20);
                this.ServerPC_ID = cr.GetInt(21);
                DateTime.TryParse(cr.GetString(22), out _ServerPC_ReadTime);
                // This only stores the flag. The ISTemp getter still applies its own overrides on
                // top of it.
                this.ISTemp = bool.Parse(cr.GetString(23));
                try
                {
                    // NULL gives Guid.Empty. An empty string skips parsing and keeps the current
                    // field value, which is empty on a new object. Unparsable text resets both the
                    // GUID and ReceptionID.
                    if (cr.IsNull(24))
                        this.ReceptionGUID = Guid.Empty;
                    else  if ( cr.GetString(24) != "" && !Guid.TryParse(cr.GetString(24), out _ReceptionGUID))
                    {
                      
                        this.ReceptionGUID = Guid.Empty;
                        this._ReceptionID = 0;
                    }
                }
                catch (Exception ex)
                {
                    this.ReceptionGUID = Guid.Empty;
                    string s = ex.Message;
                }
                try
                {
                    // The column is read as text and parsed. NULL, unparsable text or any error
                    // gives 0.
                    if (cr.IsNull(25))
                        this.ReceptionID = 0;
                    else if (!int.TryParse(cr.GetString(25), out _ReceptionID))
                        this.ReceptionID = 0;
                }
                catch (Exception ex)
                {
                    this.ReceptionID = 0;
                    string s = ex.Message;
                }
                
                try
                {
                    // NULL or unparsable text gets a new GUID, and an empty string leaves it to
                    // the getter to create one. That new GUID reaches the table only on the next
                    // Save.
                    if (cr.IsNull(26))
                     this.GUID = Guid.NewGuid();
                    else
                        if (cr.GetString(26) != "" && !Guid.TryParse(cr.GetString(26),out _GUID))
                            this.GUID = Guid.NewGuid();
                }
                catch
                {
                    this.GUID = Guid.NewGuid();
                }

                this._DeliveryID = cr.GetInt(27);
                // Failed parses leave BeforeAccount and AfterAccount at 0 through TryParse's out
                // value.
                decimal.TryParse(cr.GetString(28), out _BeforeAccount);
                decimal.TryParse(cr.GetString(29), out _AfterAccount);

             }
            catch (Exception ex) { Loger.StartLog(ex); }
        }
        #endregion LoadData

        #region getalls

        /// <summary>
        /// Invoices of one type, newest first by Date. Returns an empty list on
        /// error or when the cursor is null.
        /// </summary>
        public static List<CLSPishFactor> GetAll(FactorTypes FactorType)
        {
            // Each row builds its invoice through the cursor constructor, which also runs a
            // separate detail query for that invoice.
            List<CLSPishFactor> Items = new List<CLSPishFactor>();
            try
            {
               
                string qr = "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime," +
                    "ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3" + 
                    "  where FactorType=" + ((int)FactorType).ToString() + "  order by Date desc";

                Database db = new Database();
                ICursor cr = db.GetRecordCursor(qr);
                if (cr == null) return Items;
                for (int i = 0; i < cr.Count; i++)
                {
                    CLSPishFactor item = new  CLSPishFactor(cr, i);
                    Items.Add(item);
                }
                cr.Close();
                // The SQL orders by the stored Date text. This second sort orders by the parsed
                // DateTime, because the text order of DateTime.ToString() output need not match
                // time order.
                return Items.OrderByDescending(x => x.Date).ToList();
            }
            catch (Exception ex) { Loger.StartLog(ex); return Items; }
        }

        /// <summary>
        /// Sorts in memory, newest first, then keeps the first top entries. A negative top returns
        /// all of them, and 0 returns an empty list. For example, 12 rows with top 5 give the 5
        /// newest.
        /// </summary>
        public static List<CLSPishFactor> GetAllTop(FactorTypes FactorType,int top)
        {
            List<CLSPishFactor> Items = new List<CLSPishFactor>();
            try
            {

                string qr = "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime," +
                    "ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3" +
                    "  where FactorType=" + ((int)FactorType).ToString();

                Database db = new Database();
                ICursor cr = db.GetRecordCursor(qr);
                if (cr == null) return Items;
                for (int i = 0; i < cr.Count; i++)
                {
                    CLSPishFactor item = new CLSPishFactor(cr, i);
                    Items.Add(item);
                }
                cr.Close();
                Items = Items.OrderByDescending(x => x.Date).ToList();
                if (top >= 0) Items = Items.Take(top).ToList();
                return Items;
            }
            catch (Exception ex) { Loger.StartLog(ex); return Items; }
        }


        /// <summary>
        /// All invoice types, in whatever order the query returns them, with no sorting.
        /// </summary>
        public static List<CLSPishFactor> GetAll()
        {

            List<CLSPishFactor> Items = new List<CLSPishFactor>();
            try
            {

                string qr = "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,"+
                    "ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3 ";

                Database db = new Database();
                ICursor cr = db.GetRecordCursor(qr);
                if (cr == null) return Items;
                for (int i = 0; i < cr.Count; i++)
                {
                    CLSPishFactor item = new CLSPishFactor(cr, i);
                    Items.Add(item);
                }
                cr.Close();
                return Items;
            }
            catch (Exception ex) { Loger.StartLog(ex); return Items; }
        }
        
        /// <summary>
        /// Filters by type and account HID. The order comes only from the SQL sort on the Date
        /// text.
        /// </summary>
        public static List<CLSPishFactor> GetAll(FactorTypes FactorType, int HId)
        {
            List<CLSPishFactor> Items = new List<CLSPishFactor>();
            try
            {

                string qr = "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime," +
                    "ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3" +
                    "  where FactorType=" + ((int)FactorType).ToString() + " and HID=" + HId + " order by Date desc";

                Database db = new Database();
                ICursor cr = db.GetRecordCursor(qr);
                if (cr == null) return Items;
                for (int i = 0; i < cr.Count; i++)
                {
                    CLSPishFactor item = new CLSPishFactor(cr, i);
                    Items.Add(item);
                }
                cr.Close();
                return Items;
            }
            catch (Exception ex) { Loger.StartLog(ex); return Items; }
        }

        /// <summary>
        /// isFinalized true matches rows stored with ISTemp 'False', and false matches 'True'.
        /// Those texts come from bool.ToString() in Save, which stores the getter's value at save
        /// time.
        /// </summary>
        public static List<CLSPishFactor> GetAll(FactorTypes FactorType, int HId,bool isFinalized)
        {
            List<CLSPishFactor> Items = new List<CLSPishFactor>();
            try
            {

                string qr = "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime," +
                    "ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3" +
                    "  where FactorType=" + ((int)FactorType).ToString() + " and HID=" + HId + " and ISTemp='" + (!isFinalized).ToString() + "' order by Date desc";

                Database db = new Database();
                ICursor cr = db.GetRecordCursor(qr);
                if (cr == null) return Items;
                for (int i = 0; i < cr.Count; i++)
                {
                    CLSPishFactor item = new CLSPishFactor(cr, i);
                    Items.Add(item);
                }
                cr.Close();
                return Items;
            }
            catch (Exception ex) { Loger.StartLog(ex); return Items; }
        }

        /// <summary>
        /// Selects rows whose ServerID is between -MaxTryCount (exclusive) and 0 (inclusive). It
        /// then drops any invoice whose ISTemp getter reports temporary after loading, which
        /// rechecks HID, UserACCID and Sum against the loaded items.
        /// </summary>
        public static List<CLSPishFactor> GetAll_NotSent2Server()
        {
            List<CLSPishFactor> Items = new List<CLSPishFactor>();
            try
            {

                string qr = "Select ID,ID2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,"+
                    "ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3 where ServerID<=0 and ServerID>-" + MaxTryCount.ToString () + "  order by Date desc";

                Database db = new Database();
                ICursor cr = db.GetRecordCursor(qr);
                if (cr == null) return Items;
                for (int i = 0; i < cr.Count; i++)
                {
                    CLSPishFactor item = new CLSPishFactor(cr, i);
                    if (!item.ISTemp)
                        Items.Add(item);
                }
                cr.Close();
                return Items;
            }
            catch (Exception ex) { Loger.StartLog(ex); return Items; }
        }

        /// <summary>
        /// Rows accepted by the server but not yet delivered. Temporary invoices are filtered out
        /// in memory, as in GetAll_NotSent2Server.
        /// </summary>
        public static List<CLSPishFactor> GetAll_NotDelivered()
        {
            List<CLSPishFactor> Items = new List<CLSPishFactor>();
            try
            {

                string qr = "Select ID,ID2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,"+
                    "ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3 where ServerID>0 and DeliveryID<=0 order by Date desc";

                Database db = new Database();
                ICursor cr = db.GetRecordCursor(qr);
                if (cr == null) return Items;
                for (int i = 0; i < cr.Count; i++)
                {
                    CLSPishFactor item = new CLSPishFactor(cr, i);
                    if (!item.ISTemp)
                        Items.Add(item);
                }
                cr.Close();
                return Items;
            }
            catch (Exception ex) { Loger.StartLog(ex); return Items; }
        }
        #endregion getalls
        /// <summary>
        /// Returns false without writing anything when the item sum is zero or less. Before that
        /// check it has already marked the invoice temporary through the setter when HID or
        /// UserACCID is missing. The stored flag then stays true until something sets it again.
        /// </summary>
        public  bool  Save()
        {
            if (this.HID <= 0) this.ISTemp = true;
            if (this._UserACCID <= 0) this. ISTemp = true;
            if (AghlamSum <= 0) return false;
            string qr = "";
            // ID 0 means a new row, inserted through ContentValues so that the database assigns
            // the ID.
            if (this.ID == 0)
            {
               
                Database db = new Database();
                ContentValues vl = new ContentValues();                
                // The ID2 getter supplies NextID2 here when no number has been set. The first save
                // therefore numbers the invoice, and later loads read that number back.
                vl.Put("ID2", this.ID2);
                vl.Put("Date", this.Date.ToString());
                vl.Put("HID", this.HID.ToString());
                vl.Put("Discount", this.Discount.ToString());
                vl.Put("Description", this.Description);
                vl.Put("Keraye", this.Keraye.ToString());
                vl.Put("IsRead", this.IsRead.ToString());
                vl.Put("UserACCID", this.UserACCID.ToString());
                vl.Put("ServerID", this.ServerID.ToString());
                vl.Put("SendTime", this.SendTime.ToString ());
                vl.Put("KerayeHID", this.KerayeHID.ToString());
                vl.Put("KerayeHType", this.KerayeHType.ToString());
                vl.Put("FactorType", ((short)this.FactorType).ToString());
                vl.Put("PriceType", this.PriceType.ToString());
                 vl.Put("ServerPC_ID", this.ServerPC_ID.ToString());
                vl.Put("ServerPC_ReadTime", this.ServerPC_ReadTime.ToString());
                vl.Put("ISTemp", ISTemp.ToString());
                vl.Put("ReceptionGUID", this.ReceptionGUID.ToString());
                vl.Put("ReceptionID", this.ReceptionID.ToString());
                
                vl.Put("GUID", this.GUID.ToString());
                vl.Put("DeliveryID", this.DeliveryID.ToString());
                vl.Put("BeforeAccount", this.BeforeAccount.ToString());
                vl.Put("AfterAccount", this.AfterAccount.ToString());
               

                // A result of 0 or less counts as failure. Save then returns false before the
                // detail lines or the reception are touched.
                Int64 newIDDB = db.Insert("tblWebPishfactor3", vl);


                if (newIDDB > 0)
                    this.ID = (int)newIDDB;
                else
                    return false;
            }
            else
            {                
                // An existing ID is written with INSERT OR REPLACE keyed on ID. Every value is
                // quoted text, and quotes in Description are doubled so they stay inside the
                // literal.
                qr  = "INSERT OR REPLACE INTO tblWebPishfactor3 (ID,ID2,Date,HID,Discount,Description,Keraye,IsRead,UserACCID,ServerID,SendTime,KerayeHID,KerayeHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp ,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount) values(" +
                "'" + this.ID.ToString()                       +
                "','" + this.ID2.ToString()                      +
                "','" + this.Date.ToString()                     +
                "','" + this.HID.ToString()                      +
                "','" + this.Discount.ToString()                 +
                "','" + (this.Description ?? "").Replace("'", "''") +
                "','" + this.Keraye.ToString()                   +
                "','" + this.IsRead.ToString()                   +
                "','" + this.UserACCID.ToString()                +
                "','" + this.ServerID.ToString()                 +
                "','" + this.SendTime.ToString() +               
                "','" + this.KerayeHID.ToString() +
                "','" + this.KerayeHType.ToString() +
                "','" + ((short)this.FactorType ).ToString() +
                "','" + this.PriceType.ToString() +
                "','" + this.ServerPC_ID.ToString() +
                "','" + this.ServerPC_ReadTime .ToString () +
                "','" + this.ISTemp.ToString () +
                "','" + this.ReceptionGUID .ToString () + 
                "','" + this._ReceptionID.ToString () + 
                "','" + this.GUID.ToString()  +
                "','" + this.DeliveryID.ToString () +
                "','" + this.BeforeAccount .ToString () +
                "','" + this.AfterAccount .ToString () +
                "')";
                Database db = new Database(); db.ExecuteQuery(qr);
                  

            }
            lastSave = DateTime.Now;

            // When a finalized invoice is linked to a reception that is still temporary, that
            // reception is finalized and saved too.
            if (!ISTemp && ReceptionID > 0)
            {
                DAL.CLSReception recep = new CLSReception(ReceptionID);
                if (recep.ISTemp)
                {
                    recep.ISTemp = false;
                    recep.Save();
                }
            }
            // Detail lines are written after the header so that a newly inserted invoice already
            // has its ID to use as OrderID. The factor cache is refreshed whatever SaveFactorItems
            // returns.
            bool res = SaveFactorItems();
            Cache.RefreshFactors();
            return res;
        }

        /// <summary>
        /// Deletes every stored detail row for this ID, then saves each line again with OrderID
        /// set. Lines removed from Items therefore disappear from the table. A null or empty list
        /// returns false and deletes nothing.
        /// </summary>
        bool  SaveFactorItems()
        {
            if (Items == null) return false;
            if (Items.Count == 0) return false;
            CLSPishfactorDetails.DeleteByOrderID(this.ID);
            foreach (CLSPishfactorDetails item in Items)
            {
                item.OrderID = this.ID;
                item.Save();
            }
            return true;
        }

        /// <summary>
        /// Same as Send2Server with the result discarded.
        /// </summary>
        public void Send2Server2() { Send2Server();     }
        /// <summary>
        /// Sends only an invoice that is not empty, not yet sent and not temporary. The server's ID
        /// is then stored, SendTime is stamped and the invoice is saved again. Save's own result is
        /// not checked.
        /// </summary>
        public bool  Send2Server()
        {
            if (this.IsEmpty)
                return false;
            if (this.ServerID > 0) return false;
            if (this.ISTemp == true)
            {
                return false;
            }


            // On a failed call Server_SavedID returns the current ServerID, which is zero or less
            // here. The invoice is then left unsaved and false is returned.
            ServerID = Server_SavedID();
            if (ServerID > 0)
            {
                SendTime = DateTime.Now;
                Save();
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Copies each non-null detail line into the web-service detail type. Quantity is converted
        /// to float for that type.
        /// </summary>
        public List<galtemex.Factor.webPishfactorDetails> Web_PFDet
        {
            get
            {
                List<galtemex.Factor.webPishfactorDetails> web_PFDet = new List<galtemex.Factor.webPishfactorDetails>();
                if (Items == null) return web_PFDet;
                foreach (CLSPishfactorDetails clsDet in Items)
                {
                    if (clsDet != null)
                    {
                        galtemex.Factor.webPishfactorDetails webpf = new galtemex.Factor.webPishfactorDetails();
                        webpf.DepotID = clsDet.DepotID;
                        webpf.Description = clsDet.Description;
                        webpf.Discount = clsDet.Discount;
                        webpf.Price =clsDet.Price;
                        webpf.ProductID = clsDet.ProductID;
                        webpf.Quantity = (float)clsDet.Quantity;
                        webpf.VID = clsDet.VID;
                        webpf.V2QT = clsDet.V2QT;
                        webpf.TypeID = clsDet.TypeID;
                        webpf.Serial = clsDet.Serial;
                        web_PFDet.Add(webpf);
                    }
                }
                return web_PFDet;
            }
        }
        /// <summary>
        /// Builds the web-service invoice. Header fields are copied, and then line sums and
        /// per-line B1 amounts are recomputed from the copied lines instead of being taken from
        /// Items. With no lines the totals are left unset.
        /// </summary>
        public galtemex.Factor.WebPishfactor Web_PF
        {
            get
            {
                galtemex.Factor.WebPishfactor web_PF = new galtemex.Factor.WebPishfactor();
                web_PF.Date = this.Date;
                web_PF.Description = this.Description;
                web_PF.Discount = this.Discount;
                web_PF.HID = this.HID;
                web_PF.ID = this.ID;
                web_PF.ID2 = this.ID2;
                web_PF.IsRead =this.IsRead;
                web_PF.Keraye = this.Keraye ;
              
                web_PF.User_Department_ID = 0;
                web_PF.UserACCID = this.UserACCID;
                web_PF.KerayeHID = this.KerayeHID;
                web_PF.KerayeHType = this.KerayeHType;
                web_PF.FactorType = (short)this.FactorType;
                web_PF.PriceType = this.PriceType;
                web_PF.ListKala = Web_PFDet.ToArray();
                web_PF.ReceptionGUID = this._ReceptionGUID;
                web_PF.GUID = this.GUID;
                web_PF.Source = galtemex.Factor.ENSource.Android;
                if (web_PF.ListKala == null) return web_PF;
                if (web_PF.ListKala.Count() <= 0) return web_PF;

                decimal B1_Total = 0, B2_Total = 0, B3_Total = 0 , B4_Total = 0;
                decimal RDiscount = 0;
                decimal SumAghlam = 0;
                decimal Avarez = 0, Tax = 0;

                // One customer account row, found through the absolute value of
                // Information.VisitorID, is used as B1HTreeID for every line and for the header.
                int BaseBHeaderID = (new CLSHesabTree( HesabTypes.Customers ,Math.Abs ( Information.VisitorID))).ID;


                for (int irow = 0; irow < web_PF.ListKala.Count(); irow++)
                {


                    // Loads the product for each line so that its BAZARYABPERCENT can be used in
                    // the B1 calculation.
                    CLSProducts _PRD = new CLSProducts(web_PF.ListKala[irow].ProductID);
                    // RowSum = round(Quantity × Price) - Discount, computed in decimal. Example: 2.5
                    // × 1,000 = 2,500, minus a discount of 100 gives 2,400.
                    web_PF.ListKala[irow].RowSum = Math.Round((decimal)web_PF.ListKala[irow].Quantity * web_PF.ListKala[irow].Price) - web_PF.ListKala[irow].Discount;
                    
                        // B1 = round(percent / 100 × RowSum), calculated in float. For example, a
                        // percent of 2 and a RowSum of 2,400 give 48.
                        web_PF.ListKala[irow].B1 = (decimal)Math.Round (_PRD.BAZARYABPERCENT / 100 * (float)web_PF.ListKala[irow].RowSum);
                    

                    B1_Total += web_PF.ListKala[irow].B1;
                    SumAghlam += web_PF.ListKala[irow].RowSum;


                    web_PF.ListKala[irow].B1HTreeID = BaseBHeaderID;
                }


                web_PF.RDiscount = RDiscount;

                web_PF.SumKala = SumAghlam;

                web_PF.SumKhadamat = 0;

                // SumKala - Discount + Keraye, plus SumKhadamat, which is always 0 here. Unlike
                // the local Sum property, this value is not floored at zero. For example, 2,400 -
                // 100 + 50 gives 2,350.
                web_PF.Sum = web_PF.SumKala + web_PF.SumKhadamat - web_PF.Discount + web_PF.Keraye;

                web_PF.TotalSum = web_PF.Sum - web_PF.Avarez + web_PF.Tax;

                web_PF.Avarez = Avarez;
                web_PF.Tax = Tax;
                // B2 to B4 stay 0 in this method, so this total equals B1_Total.
                web_PF.TotalBazaryab = B1_Total + B2_Total + B3_Total + B4_Total;




                web_PF.B1HTreeID = BaseBHeaderID;
                web_PF.B1 = B1_Total;
                web_PF.B2 = B2_Total;
                web_PF.B3 = B3_Total;
                web_PF.B4 = B4_Total;
                web_PF.TaxHTreeID = 0;
                web_PF.AvarezHTreeID = 0;


                // Customer and account names are looked up here, so building Web_PF reads more
                // tables each time.
                web_PF.CustomerFullName = new CLSHesabTree  (HesabTypes.Customers, this.HID).Name;
                web_PF.BazaeyabFullName = new CLSHesabTree (BaseBHeaderID).Name;


                return web_PF;
            }
        }
        /// <summary>
        /// Uses a fresh client with its own CookieContainer, so the Login2 session carries over to
        /// the save call on the same instance. Login2 must run first. On any exception it logs the
        /// invoice as XML and returns the unchanged ServerID.
        /// </summary>
        int Server_SavedID()
        {
            try
            {
                galtemex.Factor.Factor fac = new galtemex.Factor.Factor();
                fac.CookieContainer = new CookieContainer();
                fac.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Factor);

                int servID = fac.Factor_Total_Save(Web_PF);
                return servID;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, this.ToXML());
                return ServerID;
            }
        }

        #endregion methods

        #region properties

        public int ID
        {
            get
            {
                return _ID;
            }
            set { _ID = value; }
        }

        public int UserACCID { get { return _UserACCID; } set { _UserACCID = value; } }

        /// <summary>
        /// When unnumbered, every read runs NextID2 again instead of storing the result. The number
        /// is fixed only once Save writes it. For example, if the highest ID2 for this type is 41,
        /// reads return 42 until a save happens.
        /// </summary>
        public int ID2 { get {
            if (this._ID2 <= 0)
            {
                return NextID2(this.FactorType);
            }
            return this._ID2; } set { _ID2 = value; } }



        /// <summary>
        /// Converts Date with IXRIVAN.Classes.PersianCalendar and returns its DateSH text.
        /// </summary>
        public string DateSH
        {
            get
            {
                IXRIVAN.Classes.PersianCalendar pdt = new IXRIVAN.Classes.PersianCalendar(this.Date);
                return pdt.DateSH;
            }

        }

        /// <summary>
        /// Hour and minute, each zero-padded to two digits. For example, 9:05 gives "09:05".
        /// </summary>
        public string Time
        {
            get
            {
                string s = "";
                if (this.Date.Hour < 10)
                    s = "0" + this.Date.Hour.ToString();
                else
                    s = this.Date.Hour.ToString();
                if (this.Date.Minute < 10)
                    s = s + ":" + "0" + this.Date.Minute.ToString();
                else
                    s = s + ":" + this.Date.Minute.ToString();
                return s;
            }
        }


        /// <summary>
        /// Minutes come first and hours second, each zero-padded. For example, 9:05 gives "05:09".
        /// PrintStyle fills the Time placeholder from this method.
        /// </summary>
        public static string TimeForPrint(DateTime Date)
        {
            string s = "";
            if (Date.Minute < 10)
                s = "0" + Date.Minute.ToString();
                else
                 s = Date.Minute.ToString();

            if (Date.Hour < 10)
                s = s + ":0" + Date.Hour.ToString();
            else
                s = s + ":" + Date.Hour.ToString();
                
            return s;
        }

        public DateTime Date { get { return _Date; } set { _Date = value; } }
        public int HID { get { return _HID; } set { _HID = value; } }

        /// <summary>
        /// Loads the customer on every read. It does not use the cache behind Cus.
        /// </summary>
        public string HesabName
        {
            get
            {
                CLSCustomerDetail dt = CLSCustomerDetail.GetCust(this.HID);
                return dt.FullName;
            }
        }
        /// <summary>
        /// Returns the stored discount only while the item sum is positive, so an invoice with no
        /// items reports 0. Sum and the print output see the same rule.
        /// </summary>
        public decimal Discount
        {
            get
            {
                if (this.AghlamSum > 0)
                    return _Discount;
                else
                    return 0;
                
            }
            set { _Discount = value; }
        }

        public decimal Discount_Rows
        {
            get
            {
                decimal res = 0;
                if (this.Items == null || this.Items.Count == 0) return 0;
                foreach (CLSPishfactorDetails item in this.Items)
                {
                    res = res + item.Discount;
                }
                return res;
            }
        }
        /// <summary>
        /// Every assignment passes through Text.FixString, so the stored text can differ from the
        /// value given.
        /// </summary>
        public string Description { get { return _Description; } set { _Description = Text.FixString(value); } }
        public decimal Keraye { get { return _Keraye; } set { _Keraye = value; } }
        public bool IsRead { get { return _ISRead; } set { _ISRead = value; } }

        /// <summary>
        /// Uses the setting for the current department user first, then the general Android
        /// setting. If both are blank, it returns a fixed notice text that contains no
        /// placeholders.
        /// </summary>
        private  string _PrintStyle
        {
            get
            {
               string res= new CLSSetting("Host_Sell_Android_UT" + LoginInfo.Department_UserID).Value ; 
               if (res.Trim() == "")
                   res = new CLSSetting("Host_Sell_Android").Value;



                if (res.Trim() != "")
                    return res;
                else
                {
                    string print = ("________________________________\n" +
                                    "چاپ فاکتور فروش برای شما طراحی نشده است\n"+
                                    "لطفا با واحد پشتیبانی تماس حاصل فرمایید\n"+
                                    "www.support.example\n"+
                                    "00000000000\n"+
                                    "__________\n  " );
                    return print;
                }

              
            }
        }

        public int  ReceptionID { get { return _ReceptionID; } set { this._ReceptionID = value; } }



        public Guid ReceptionGUID { get { return _ReceptionGUID; } set { _ReceptionGUID = value; } }

        /// <summary>
        /// Reading an empty GUID assigns a new one. The first read therefore changes the object,
        /// and the value is persisted only by a later Save.
        /// </summary>
        public Guid GUID
        {
            get
            {

                if (_GUID.ToString() == Guid.Empty.ToString()) _GUID = Guid.NewGuid();
                return _GUID;
            }
            set
            {
                _GUID = value;
            }
        }
        /// <summary>
        /// True only when the server has returned a positive ID.
        /// </summary>
        public bool Sent
        {
            get
            {
                if (this._ServerID > 0)
                    return true;
                else
                    return false;                
            }
        }
        /// <summary>
        /// Fills the placeholders in a fixed order and records the step reached in stp, so a logged
        /// exception shows how far it got. On an exception it returns the text replaced so far.
        /// </summary>
        public string PrintStyle(decimal ReceptionSum)
        {
            string replacedRes = _PrintStyle;
            int stp = 1;
            
            try
            {
                stp = 2;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("NO", ID2.ToString(), replacedRes);
                stp = 3;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Date", DateSH, replacedRes);
                stp = 4;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Time", CLSPishFactor.TimeForPrint(this._Date), replacedRes);                
                stp = 5;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("CodeCus", this.Cus.Code, replacedRes);
                stp = 6;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("CusName", this.Cus.FullName, replacedRes);
                stp = 7;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Tel1", this.Cus.Tel1, replacedRes);
                stp = 8;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Tel2", this.Cus.Tel2, replacedRes);
                stp = 9;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Fax", this.Cus.FAX, replacedRes);
                stp = 10;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Fax", this.Cus.FAX, replacedRes);
                stp = 11;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Mob1", this.Cus.MOB1, replacedRes);
                stp = 12;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Mob2", this.Cus.Mob2, replacedRes);
                stp = 13;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Add1", this.Cus.ADD1, replacedRes);
                stp = 14;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_String("Add2", this.Cus.ADD2, replacedRes);
                stp = 15;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("AfterAccount", this.AfterAccount, replacedRes);
                stp = 16;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("BeforeAccount", this.BeforeAccount, replacedRes);
                stp = 17;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("CurrentAccount", this.Cus.Account, replacedRes);
                stp = 18;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("Keraye", this.Keraye, replacedRes);
                stp = 19;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("DiscountSum", this.Discount_Rows, replacedRes);
                stp = 20;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("SumKhadamat", 0, replacedRes);
                stp = 21;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("SumKala", AghlamSum, replacedRes);
                stp = 22;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("TotalSum", this.Sum, replacedRes);
                stp = 23;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("Discount", this.Discount, replacedRes);
                stp = 24;
                // Amount left after the reception. For example, a Sum of 4,700 with 3,000 received
                // gives 1,700.
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("Factor_Rem", this.Sum-ReceptionSum, replacedRes);
                stp = 25;
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("Reception_Sum", ReceptionSum , replacedRes);
                stp = 26;
                // Sum_Naghd, Sum_Check and Sum_Havale each load the reception again, so with a
                // linked reception this part loads it three times.
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("Sum_Naghd", Sum_Naghd, replacedRes);
                 
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("Sum_Check", Sum_Check, replacedRes);
                 
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("Sum_Havale", Sum_Havale, replacedRes);
                // BeforeAccount minus this invoice's Sum. For example, 10,000 - 4,700 gives 5,300.
                replacedRes = IXRIVAN.Classes.Printer.SetParameter_Decimal("BeforAddFactorSum", this.BeforeAccount - this.Sum, replacedRes);
                // Expands the item rows last. If that step fails it returns an empty string, and
                // that empty string becomes the whole result.
                replacedRes = SetParameters_Aghlam(replacedRes);
                stp = 27;
            }
            catch (Exception ex) { Loger.StartLog(ex, "GeneratePrintText/Line:" + stp.ToString() + "\r" + replacedRes); }
            return replacedRes;
        }

        /// <summary>
        /// aghlam:
        /// <ROW>
        /// ░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╓╔╩╦╠═╬╧├╬║╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></ROW>
        /// </summary>
        string SetParameters_Aghlam(string Data)
        {
            // part records the last step reached, so a logged exception shows where it stopped.
            int part = 0;
            try
            {
                part = 1;
                string res = "";
                part = 2;
                // Takes the first <ROW>…</ROW> block made of the listed box-drawing, Latin, digit,
                // Persian, space and line-break characters. The text between the tags is the
                // template used for each row.
                IXRIVAN.Classes.CLSRegex rg = new IXRIVAN.Classes.CLSRegex(Data, "<ROW>[░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></ضصثقفغعهخحجچپشسیبلاتنمکگظطزرذدئوژءآ\r\n ]*</ROW>");
                part = 3;
                string lineTxt = rg.SuccessfullMatche.Replace("<ROW>", "").Replace("</ROW>", "");
                part = 4;
                string replacedText = rg.SuccessfullMatche;
                part = 5;
                short i = 1;
                part = 5;
                // With no items, res stays empty and the whole ROW block is removed from the
                // output.
                if (this.Items != null && this.Items.Count > 0)
                {
                    part = 6;
                    foreach (CLSPishfactorDetails dt in this.Items)
                    {
                        part = 7;
                        string resRow = lineTxt;
                        part = 8;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_String("Radif", i.ToString(), resRow);
                        part = 9;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_String("PRDCode", dt.PRD.ID_PRODUCTS, resRow);
                        part = 10;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_String("PRDName", dt.PRD.name, resRow);
                        part = 11;
                        // Decimal points become "/". For example, 2.5 prints as "2/5". The same is
                        // done for V2QT and QT2 below.
                        resRow = IXRIVAN.Classes.Printer.SetParameter_String("QT", dt.Quantity.ToString().Replace(".", "/"), resRow);
                        part = 12;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_Decimal("UnitPrice", dt.Price, resRow);
                        part = 13;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_Decimal("RowDiscount", dt.Discount, resRow);
                        part = 14;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_Decimal("RowDiscountPercent", 0, resRow);
                        part = 15;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_Decimal("RowSum", dt.RowSum, resRow);
                        part = 16;
                        // Product and unit details are loaded again for each row to fill in the
                        // unit names.
                        DAL.CLSProducts prd = new DAL.CLSProducts(dt.ProductID);

                        part = 17;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_String("VahedName", prd.VahedName, resRow);
                        part = 18;
                        DAL.CLSPRDVahedMulti m = new DAL.CLSPRDVahedMulti(dt.ProductID);

                        part = 19;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_String("VahedName2", m.V2Name, resRow);
                        part = 20;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_String("V2QT",m.V2QT.ToString().Replace(".", "/"), resRow);
                        part = 21;
                        resRow = IXRIVAN.Classes.Printer.SetParameter_String("QT2", dt.V2QT.ToString().Replace(".", "/"), resRow);
                        part = 22;
                        // On the last row, right tees, crosses and left tees become bottom-right
                        // corners, bottom tees and bottom-left corners, so that the drawn table
                        // closes.
                        if (i == this.Items.Count)
                        {
                            part = 23;
                            resRow = resRow.Replace("┤", "┘");
                            part = 24;
                            resRow = resRow.Replace("┼", "┴");
                            part = 25;
                            resRow = resRow.Replace("├", "└");
                            part = 26;
                        }
                        part = 27;
                        if (res.Trim() == "")
                        {
                            res = resRow;
                            part = 28;
                        }
                        else
                        {
                            // Rows are joined with a line-feed character, with no separator before
                            // the first row.
                            res += ((char)10).ToString() + resRow;
                            part = 29;
                        }
                        i++;
                        part = 30;
                    }
                }
                part = 31;
                // If no ROW block was matched, the data is returned unchanged. Otherwise the whole
                // matched block, tags included, is replaced by the expanded rows.
                if (replacedText == null || replacedText.Trim() == "") return Data;
                return Data.Replace(replacedText, res);
            }
            catch (Exception ex) { Loger.StartLog(ex, "SetParameters_Aghlam/Line:" + part.ToString() + "/data:" + Data); return ""; }
        }

        /// <summary>
        /// Returns the highest ID2 for this type plus one. If there is none, or the highest is 0,
        /// it falls back to the per-user setting "Pish_&lt;type&gt;_NO_U_&lt;account&gt;" plus one,
        /// or 1 when that setting is blank or not a number. For example, a setting of 150 gives
        /// 151.
        /// </summary>
        public static int NextID2(DAL.FactorTypes FactorType)
        {
            DAL.Database  db = new DAL.Database ();
            // The type is compared as quoted text. SQLite's integer affinity on FactorType
            // converts it to a number before comparing.
            ICursor cr = db.GetRecordCursor ("select max(ID2) from tblWebPishfactor3 where FactorType='" + ((short)FactorType).ToString () +"'");
            cr.MoveToFirst();
            int retVal = 0;
            if (!cr.IsNull(0))
                retVal = cr.GetInt(0);

            if (retVal == 0)
            {
                cr.Close();
                string facType = ((short)FactorType).ToString();
                int accID = LoginInfo.GetUserAccID ();
                string setVal = new CLSSetting("Pish_" + facType + "_NO_U_" + accID.ToString()).Value;
                if (setVal == null || setVal == "") 
                    return 1;
                else
                {
                   

                    if (int.TryParse(setVal, out retVal))
                        return retVal + 1;
                    else
                        return 1;
                    
                }
            }
            else
                retVal ++;
            cr.Close();
            return retVal;
        }

        /// <summary>
        /// Serializes the public read/write members with XmlSerializer, Items included. Any failure
        /// returns an empty string, and ThreadAbortException is caught without logging.
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(CLSPishFactor));

                StringWriter writer = new StringWriter();

                ser.Serialize(writer, this);
                return writer.ToString();
            }
            catch (System.Threading.ThreadAbortException) { return ""; }
            catch (Exception ex) { DAL.Loger.StartLog(ex); return "";}
        }

        /// <summary>
        /// Null, empty or unreadable XML gives a new temporary invoice with a fresh GUID. The items
        /// come only from the XML, not from the database.
        /// </summary>
        public static CLSPishFactor FromXML(string XML)
        {
            try
            {
                if (XML == null || XML == "") return new CLSPishFactor();
                CLSPishFactor res = new CLSPishFactor();
                XmlSerializer ser = new XmlSerializer(typeof(CLSPishFactor));
                StringReader reader = new StringReader(XML);
                res = (CLSPishFactor)ser.Deserialize(reader);
                return res;
            }
            catch (Exception ex) { DAL.Loger.StartLog(ex); return new CLSPishFactor(); }
        }

        /// <summary>
        /// Zero without a linked reception. Otherwise it loads that reception on every read.
        /// </summary>
        public decimal Sum_Naghd
        {
            get
            {
                if (ReceptionID <= 0) return 0;
                return new CLSReception (this.ReceptionID).Sum_Naghs;
            }
        }

        public decimal Sum_Check
        {
            get
            {
                if (ReceptionID <= 0) return 0;
                return new CLSReception (this.ReceptionID).Sum_check;
            }
        }
        public decimal Sum_Havale
        {
            get
            {
                if (ReceptionID <= 0) return 0;
                return new CLSReception(this.ReceptionID).Sum_Havale;
            }
        }
        /// <summary>
        /// Sum is floored at zero, so in practice only a negative item sum marks the invoice empty.
        /// An invoice with no items is not empty by this test.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (this.AghlamSum < 0 || this.Sum < 0) return true;
                return false;
            }
        }


        System.DateTime lastSave = DateTime.Now.AddMinutes(-100);
        /// <summary>
        /// Saves only temporary invoices, running Save on the thread pool. Save's result is
        /// discarded, and an exception from it is caught here after the await and logged.
        /// </summary>
        public async System.Threading.Tasks.Task AutoSaveOnThread()
        {
            try
            {
                if (this.ISTemp == true)
                {
                    await System.Threading.Tasks.Task.Run(() =>
                        {
                            return this.Save();
                        });
                }
            }
            catch (Exception ex) { Loger.StartLog(ex); }
        }

        /// <summary>
        /// Accepts levels 0 to 7 inclusive and throws otherwise. It sets each line's Price from its
        /// product for that level, without changing discounts and without saving.
        /// </summary>
        public void ChangePriceLevel(int level)
        {
            if (level < 0 || level > 7) throw new ArgumentOutOfRangeException("level");

            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Price = Items[i].PRD. GetPriceForLevel(level);
            }
           
        }

        #endregion properties
    }
}
