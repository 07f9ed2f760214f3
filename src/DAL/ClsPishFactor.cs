/*
 * Keeps sales pre-invoice headers in the local SQLite table tblWebPishfactor3, with their detail
 * rows held in Items as ClsPishfactorDetails, and turns them into server documents and printable
 * text. Rows come back through the constructors and the static GetAll variants, which all select
 * the same 30 columns in the same order, so one cursor loader maps every query. Save writes the
 * header, rewrites its detail rows and may finalize a linked reception. Send2Server builds a
 * WebPishfactor through WebPf, logs in and stores the returned server id. ServerId is a shared
 * state code: positive means sent, zero or small negatives mean pending, and values at or below
 * minus MaxTryCount mean failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Database;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using IXRIVAN.Info;
using IXRIVAN.Interfaces;
using IXRIVAN.galtemex.Factor;
using Firebase.Crash;

namespace IXRIVAN.DAL
{
    #region Class: ClsPishFactor

    /// <summary>
    /// Summary description for Pishfactor.
    /// </summary>
    public class ClsPishFactor
        : IDataItem
    {
        #region Ctor

        /// <summary>
        /// A new in-memory factor starts as temporary, with a fresh GUID and an empty item list; it
        /// has no Id until Save inserts it.
        /// </summary>
        public ClsPishFactor()
        {
            Description = "";
            Date = DateTime.Now;
            Guid = System.Guid.NewGuid();
            Items = new List<ClsPishfactorDetails>();
            IsTemp = true;
        }

        /// <summary>
        /// Used only by the GetAll loaders, which must call it with consecutive indices on one
        /// cursor, because the loader moves the cursor forward one row per call instead of seeking
        /// to the index.
        /// </summary>
        private ClsPishFactor(ICursor cr,int index)
        {
            // Items are read after LoadData because they are looked up by the Id it sets; if
            // loading fails, Id stays 0.
            LoadData(cr,index);
            Items = ClsPishfactorDetails.GetByOrderId(Id);
        }

        /// <summary>
        /// Loads the header by primary key and its items by the same key, so items are fetched even
        /// when no header row matched.
        /// </summary>
        public ClsPishFactor(int id)
        {
            LoadData(id);
            Items = ClsPishfactorDetails.GetByOrderId(id);
        }
        /// <summary>
        /// Finds the factor linked to a reception GUID; with Guid.Empty nothing is loaded, Id stays
        /// 0 and items are then requested for order 0.
        /// </summary>
        public ClsPishFactor(System.Guid receptionGuid)
        {
            LoadData(receptionGuid);
            Items = ClsPishfactorDetails.GetByOrderId(Id);
        }

        /// <summary>
        /// Leaves Id and ServerId at 0, so a later Save takes the insert path and the factor counts
        /// as unsent; Items keeps its empty field initializer.
        /// </summary>
        public ClsPishFactor(int id2, DateTime date, int hid, decimal discount, string description, decimal keraye, bool isRead, int userAccid, bool isTemp)
        {
            Id = 0;
            ServerId = 0;
            Id2 = id2;
            Date = date;
            HId = hid;
            Discount = discount;
            Description = description;
            Keraye = keraye;
            IsRead = isRead;
            UserAccid = userAccid;
            IsTemp = isTemp;
        }
        /// <summary>
        /// Only the first matching row is mapped, because index 0 makes the cursor loader call
        /// MoveToFirst.
        /// </summary>
        private void LoadData(int id)
        {
            var cr = Database.GetRecordCursor(
                "Select ID,ID2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3 where ID=" + id);
            LoadData(cr,0);
            cr.Close();
        }

        private void LoadData(System.Guid receptionGuid)
        { 
            // An empty GUID would match rows whose ReceptionGUID was saved as the empty GUID text,
            // so the lookup is skipped.
            if(receptionGuid == System.Guid.Empty)
            {
                return;
            }
            var cr = Database.GetRecordCursor(
                "Select ID,ID2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3 where ReceptionGUID='" + receptionGuid + "'");
            LoadData(cr, 0);
            cr.Close();
            cr.Dispose();
        }

        #endregion

        #region Items

        /// <summary>
        /// Detail rows of this factor; Save stamps each with this factor's Id and saves it, and
        /// every total below is summed from them.
        /// </summary>
        public List<ClsPishfactorDetails> Items = new List<ClsPishfactorDetails>();

        #endregion

        #region fields

        /// <summary>
        /// Bound on the pending retry counter kept in ServerId: a ServerId of -1000000 or lower is
        /// reported as failed and is left out of GetAll_NotSent2Server.
        /// </summary>
        public const int MaxTryCount = 1000000;

        public DateTime Date { get; set; } = DateTime.Now;

        private DateTime _lastSave = DateTime.Now.AddMinutes(-100);

        private int _id2;
        private decimal _discount;
        private string _description = "";
        /// <summary>
        /// DateTime.MinValue marks a factor that has never been sent; Send2Server sets it on
        /// success.
        /// </summary>
        private DateTime _sendTime = DateTime.MinValue;

        private DateTime _serverPcReadTime = DateTime.MinValue;
        private bool _isTemp = true;
        private int _receptionId;
        private System.Guid _receptionGuid = System.Guid.Empty;
        /// <summary>
        /// Left empty until read: the Guid getter replaces an empty value with a new GUID on first
        /// access.
        /// </summary>
        private System.Guid _guid = System.Guid.Empty;
        private int _deliveryId;

        private decimal _beforeAccount;

        private decimal _afterAccount;
        [NonSerialized]
        private ClsCustomerDetail _cus;

        #endregion

        public int Id { get; set; }

        public int UserAccid { get; set; }

        /// <summary>
        /// A stored number of 0 or less is never kept; each read then returns the next free number
        /// for this FactorType, so the value can change between reads until it is saved.
        /// </summary>
        public int Id2
        {
            // Example: if the largest saved ID2 for this type is 41 and _id2 is 0, each read
            // returns 42.
            get { return _id2 <= 0 ? NextId2(FactorType) : _id2; }
            set { _id2 = value; }
        }

        /// <summary>
        /// Status label for lists; the checks run in order, so a temporary factor shows the
        /// temporary label even if it has a ServerId, and delivery wins over plain sending.
        /// </summary>
        public string ServerSt
        {
            get
            {
                if (IsTemp)
                    return "موقت";

                if (DeliveryId > 0)
                    return "تحویل شده(" + ServerId + ")";

                if (ServerId > 0)
                    return "ارسال شده(" + ServerId + ")";

                // Values at or below -MaxTryCount are the failed state; the pending states below
                // are only reached between -999999 and 0.
                if (ServerId <= MaxTryCount*-1)
                    return "خطا در ارسال";


                // Reading the label of a pending factor also asks the cache to push pending
                // factors, so this getter has a side effect on every read.
                Cache.SendPishFactor2Server();
                // Example: ServerId -3 gives the retry label with 3 appended; ServerId 0 falls
                // through to the last label with 0.
                if (ServerId < 0)
                    return "تلاش برای ارسال(" + Math.Abs(ServerId) + ")";

                return "در حال ارسال(" + Math.Abs(ServerId) + ")";
            }
        }

        /// <summary>
        /// Positive once the server accepted the factor; zero or negative while pending, as read by
        /// ServerSt, Sent and the GetAll_NotSent2Server filter.
        /// </summary>
        public int ServerId { get; set; }

        public string DateSh => new PersianCalendar(Date).DateSH;

        /// <summary>
        /// Caches the customer and refetches only when HId no longer matches the cached Id, so
        /// repeated reads during printing hit the store once.
        /// </summary>
        public ClsCustomerDetail Cus
        {
            get
            {
                // With no customer set, the default customer 0 is returned each time and is not
                // cached.
                if (HId <= 0)
                    return ClsCustomerDetail.GetCust(0);

                if (_cus == null || _cus.Id != HId)
                    _cus = ClsCustomerDetail.GetCust(HId);

                return _cus;
            }
        }

        public decimal BeforeAccount
        {
            get { return _beforeAccount; }
            set { _beforeAccount = value; }
        }

        public decimal AfterAccount
        {
            get { return _afterAccount; }
            set { _afterAccount = value; }
        }


        /// <summary>
        /// Sum of the item RowSum values; null or empty Items give 0. Sum, Discount, Save and
        /// IsEmpty all depend on it.
        /// </summary>
        public decimal AghlamSum
        {
            get
            {
                decimal sum = 0;
                if (Items == null)
                    return 0;
                if (Items.Count <= 0)
                    return 0;
                foreach (var it in Items)
                {
                    sum += it.RowSum;
                }
                return sum;
            }
        }

        /// <summary>
        /// Places minutes before hours, both zero-padded: 9:05 becomes "05:09". The Time property
        /// gives the opposite order, "09:05".
        /// </summary>
        public static string TimeForPrint(DateTime date)
        {
            string time = "";
            if (date.Minute < 10)
                time = "0" + date.Minute;
            else
                time = date.Minute.ToString();
            if (date.Hour < 10)
                time = time + ":0" + date.Hour;
            else
                time = time + ":" + date.Hour;
            return time;
        }

        /// <summary>
        /// Adds the per-row discounts only; the header-level Discount is not included.
        /// </summary>
        public decimal TotalDiscount
        {
            get
            {
                decimal sum = 0;
                if (Items == null)
                    return 0;
                if (Items.Count <= 0)
                    return 0;
                foreach (var it in Items)
                {
                    sum += it.Discount;
                }
                return sum;
            }
        }

        public DateTime SendTime
        {
            get { return _sendTime; }
            set { _sendTime = value; }
        }

        public int KerayeHid { get; set; }

        public short KerayeHType { get; set; }

        /// <summary>
        ///  نوع فاکتور(پیشفاکتور فروش -رسید فروش)
        /// </summary>
        public FactorTypes FactorType { get; set; }

        /// <summary>
        /// سطح قیمت مشتری
        /// </summary>
        public short PriceType { get; set; }

        public int ServerPcId { get; set; }

        public DateTime ServerPcReadTime
        {
            get { return _serverPcReadTime; }
            set { _serverPcReadTime = value; }
        }

        /// <summary>
        /// The stored flag is overridden: the factor reads as temporary whenever it has no
        /// customer, no user account, a non-positive total, or a total above 9999999999, whatever
        /// was saved.
        /// </summary>
        public bool IsTemp
        {
            get
            { 
                // Example: HId 12, UserAccid 3, Sum 5100 returns the stored flag; the same factor
                // with Sum 0 reads as temporary.
                if (HId <= 0 || UserAccid <= 0 || Sum <= 0 || Sum > 9999999999)
                    return true;
                else
                    return _isTemp;
            }
            set { _isTemp = value; }
        }

        public int DeliveryId
        {
            get { return _deliveryId; }
            set { _deliveryId = value; }
        }

        /// <summary>
        /// Header total = item total - header discount + freight, clamped to 0.
        /// </summary>
        public decimal Sum
        {
            get
            {
                // Example: items 5000, Discount 200, Keraye 300 gives 5100; items 100 with
                // Discount 300 gives -200, so 0 is returned.
                if (AghlamSum > 0 && AghlamSum - Discount + Keraye > 0)
                    return AghlamSum - Discount + Keraye;
                return 0;
            }
        }

        /// <param name="cr">Cursor</param>
        /// <param name="index">-1 is the first row of DataSet</param>
        private void LoadData(ICursor cr, int index)
        {
            // Maps one cursor row onto this object. Column indices follow the select list shared
            // by every query in this class, so a change to that list must keep every query
            // aligned. Any exception is logged and leaves the object partly filled.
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

                // Index 0 or less rewinds to the first row; any other index advances one row,
                // which matches only when rows are read in order 0, 1, 2…
                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();

                // Only the columns this class uses are read; the other selected columns are
                // skipped by index.
                Id = cr.GetInt(0);
                Id2 = cr.GetInt(1);
                // An unparsable date leaves Date as DateTime.MinValue instead of throwing.
                DateTime.TryParse(cr.GetString(2), out var date);
                Date = date;
                HId = cr.GetInt(3);
                // Amounts are stored as text written by decimal.ToString, so the saved text must
                // parse back with decimal.Parse; a bad value throws and stops loading the
                // remaining fields.
                Discount = decimal.Parse(cr.GetString(4));
                Description = cr.GetString(5);
                Keraye = decimal.Parse(cr.GetString(6));
                // Booleans are stored as the "True"/"False" text produced by bool.ToString, which
                // bool.Parse reads back.
                IsRead = bool.Parse(cr.GetString(9));
                UserAccid = cr.GetInt(10);
                ServerId = cr.GetInt(11);
                DateTime.TryParse(cr.GetString(13), out _sendTime);
                KerayeHid = cr.GetInt(14);
                KerayeHType = (short) cr.GetInt(15);
                FactorType = (FactorTypes) (short) cr.GetInt(19);
                PriceType = (short) cr.GetInt(20);
                ServerPcId = cr.GetInt(21);
                DateTime.TryParse(cr.GetString(22), out _serverPcReadTime);
                IsTemp = bool.Parse(cr.GetString(23));
                try
                {
                    // Null gives Guid.Empty; an empty string leaves the current value; text that
                    // does not parse resets the GUID and the reception id, though the reception id
                    // is read again from column 25 below.
                    if (cr.IsNull(24))
                    {
                        ReceptionGuid = System.Guid.Empty;
                    }
                    else if (cr.GetString(24) != "")
                    {
                        if (!System.Guid.TryParse(cr.GetString(24), out _receptionGuid))
                        {
                            ReceptionGuid = System.Guid.Empty;
                            _receptionId = 0;
                        }
                    }
                }
                catch (Exception)
                {
                    ReceptionGuid = System.Guid.Empty;
                }
                try
                {
                    // Null or non-numeric text gives 0; a successful TryParse writes straight into
                    // the backing field.
                    if (cr.IsNull(25))
                    {
                        ReceptionId = 0;
                    }
                    else if (!int.TryParse(cr.GetString(25), out _receptionId))
                        ReceptionId = 0;
                }
                catch (Exception ex)
                {
                    ReceptionId = 0;
                    var code = ex.Message + "";
                }
                try
                {
                    // Null or unparsable text gives a fresh GUID; an empty string leaves the field
                    // empty, and the Guid getter then creates one on first read.
                    if (cr.IsNull(26))
                    {
                        Guid = System.Guid.NewGuid();
                    }
                    else if (cr.GetString(26) != "")
                    {
                        if (!System.Guid.TryParse(cr.GetString(26), out _guid))
                            Guid = System.Guid.NewGuid();
                    }
                }
                catch
                {
                    Guid = System.Guid.NewGuid();
                }

                // DeliveryId above 0 is what ServerSt and GetAll_NotDelivered read as delivered.
                _deliveryId = cr.GetInt(27);
                decimal.TryParse(cr.GetString(28), out _beforeAccount);
                decimal.TryParse(cr.GetString(29), out _afterAccount);
            }
            catch (Exception ex)
            {
                // Errors are logged and reported, and the caller gets the object as far as it was
                // filled.
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Loads every factor of one type, newest first. The Date column is text, so the SQL order
        /// compares strings; the list is sorted again by the parsed DateTime.
        /// </summary>
        public static List<ClsPishFactor> GetAll(FactorTypes factorType)

        {
            var list = new List<ClsPishFactor>();
            try
            {
                var cr =
                    Database.GetRecordCursor(
                        "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount" 
                        +" from tblWebPishfactor3 where FactorType="+(int)factorType +" " +
                         " order by Date desc");
                // A null cursor gives an empty list rather than an exception.
                if (cr == null)
                    return list;
                for (var i = 0; i < cr.Count; i++)
                {
                    var fac = new ClsPishFactor(cr,i);
                    list.Add(fac);
                }
                cr.Close();
                cr.Dispose();
                // Example: the texts "9/1/2020" and "10/1/2020" sort as strings in the wrong
                // order; the DateTime sort puts October first.
                return list.OrderByDescending(x => x.Date).ToList();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return list;
            }
        }
        /// <summary>
        /// Loads every factor of the type, then keeps the newest top entries in memory. A negative
        /// top returns all; top 0 returns an empty list; top 5 of 12 returns the 5 latest by date.
        /// </summary>
        public static List<ClsPishFactor> GetAllTop(FactorTypes factorType, int top)

        {
            var list = new List<ClsPishFactor>();
            try
            {
                var cr =
                    Database.GetRecordCursor(
                        "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount"
                        + " from tblWebPishfactor3 where FactorType=" + (int) factorType);
                if (cr == null)
                    return list;
                for (var i = 0; i < cr.Count; i++)
                {
                    var fac = new ClsPishFactor(cr, i);
                    list.Add(fac);
                }
                cr.Close();
                cr.Dispose();
                return list.OrderByDescending(x => x.Date).Take(top < 0 ? list.Count : top).ToList();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return list;
            }
        }

        /// <summary>
        /// Loads every factor of every type in table order, with no sorting.
        /// </summary>
        public static List<ClsPishFactor> GetAll()
        {
            var list = new List<ClsPishFactor>();
            try
            {
                var cr =
                    Database.GetRecordCursor(
                        "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount from tblWebPishfactor3");
                if (cr == null)
                    return list;
                for (var i = 0; i < cr.Count; i++)
                {
                    var fac = new ClsPishFactor(cr, i);
                    list.Add(fac);
                }
                cr.Close();
                cr.Dispose();
                return list;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return list;
            }
        }

        /// <summary>
        /// Factors of one type for one customer, newest first by parsed date.
        /// </summary>
        public static List<ClsPishFactor> GetAll(FactorTypes factorType, int hId)
        {
            var list = new List<ClsPishFactor>();
            try
            {
                var cr =
                    Database.GetRecordCursor(
                        "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount" +
                        " from tblWebPishfactor3 where FactorType=" + (int)factorType+ " and HID="+hId+" order by Date desc");
                if (cr == null)
                    return list;
                for (var i = 0; i < cr.Count; i++)
                {
                    var fac = new ClsPishFactor(cr, i);
                    list.Add(fac);
                }
                cr.Close();
                cr.Dispose();
                return list.OrderByDescending(x => x.Date).ToList();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return list;
            }
        }

        /// <summary>
        /// Same as the customer filter above, narrowed to finalized or temporary rows by the stored
        /// ISTemp flag.
        /// </summary>
        public static List<ClsPishFactor> GetAll(FactorTypes factorType, int hId,bool isFinalized)
        {
            var list = new List<ClsPishFactor>();
            try
            {
                // ISTemp holds bool text, so isFinalized true compares against 'False' and false
                // against 'True'. The stored flag can differ from what the IsTemp getter reports.
                var cr =
                    Database.GetRecordCursor(
                        "Select ID,id2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount" +
                        " from tblWebPishfactor3 where FactorType=" + (int)factorType + " and HID=" + hId + " and ISTemp='"+!isFinalized+"' order by Date desc");
                if (cr == null)
                    return list;
                for (var i = 0; i < cr.Count; i++)
                {
                    var fac = new ClsPishFactor(cr, i);
                    list.Add(fac);
                }
                cr.Close();
                cr.Dispose();
                return list.OrderByDescending(x => x.Date).ToList();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return list;
            }
        }

        /// <summary>
        /// Pending factors: ServerID from 0 down to -999999, so failed ones at -MaxTryCount or
        /// below are left out.
        /// </summary>
        public static List<ClsPishFactor> GetAll_NotSent2Server()

        {
           
            var list = new List<ClsPishFactor>();
            try
            {
                var cr =
                    Database.GetRecordCursor(
                        "Select ID,ID2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount" +
                        " from tblWebPishfactor3 where ServerID<=0 and ServerID>-" + MaxTryCount + "" +
                         " order by Date desc");
                if (cr == null)
                    return list;
                for (var i = 0; i < cr.Count; i++)
                {
                    var fac = new ClsPishFactor(cr, i);
                    // Rows are also filtered through the IsTemp getter, which can report temporary
                    // for rows stored as final, such as a zero total or a missing customer.
                    if(!fac.IsTemp)
                        list.Add(fac);
                }
                cr.Close();
                cr.Dispose();
                return list;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return list;
            }
        }

        /// <summary>
        /// Factors the server accepted but that are not delivered, newest first by text order of
        /// Date.
        /// </summary>
        public static List<ClsPishFactor> GetAll_NotDelivered()

        {
            var list = new List<ClsPishFactor>();
            try
            {
                var cr =
                    Database.GetRecordCursor(
                        "Select ID,ID2,Date,HID,Discount,Description,Keraye,Maliat,Bazaryab,ISRead,UserACCID,ServerID,BazaryabHID,SendTime,KerayeHID,KerayeHType,BazaryabHType,MaliatHID,MaliatHType,FactorType,PriceType,ServerPC_ID,ServerPC_ReadTime,ISTemp,ReceptionGUID,ReceptionID,GUID,DeliveryID,BeforeAccount,AfterAccount" +
                        " from tblWebPishfactor3 where ServerID>0 and DeliveryID<=0"+
                        " order by Date desc");
                if (cr == null)
                    return list;
                for (var i = 0; i < cr.Count; i++)
                {
                    var fac = new ClsPishFactor(cr, i);
                    // Temporary factors are dropped here by the same getter rule as in
                    // GetAll_NotSent2Server.
                    if (!fac.IsTemp)
                        list.Add(fac);
                }
                cr.Close();
                cr.Dispose();
                return list;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return list;
            }
        }

        /// <summary>
        /// Name of the header table; the SQL strings in this class repeat it literally, so a rename
        /// must change them too.
        /// </summary>
        public const string TableName = "tblWebPishfactor3";

        /// <summary>
        /// Amounts, dates and booleans are VARCHAR, which is why the loader parses text and why
        /// sorting on Date in SQL is textual.
        /// </summary>
        public const string CreateTableQuery =
            "CREATE TABLE IF NOT EXISTS "+TableName+ " (" +
            "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
            "ID2 INTEGER, " +
            "Date VARCHAR," +
            "HID INTEGER," +
            "Discount VARCHAR," +
            "Description VARCHAR ," +
            "Keraye VARCHAR," +
            "Maliat VARCHAR," +
            "Bazaryab VARCHAR, "+
             "ISRead VARCHAR,"+
            "UserACCID INTEGER," +
            "ServerID INTEGER," +
            "BazaryabHID INTEGER," +
            "SendTime VARCHAR," +
            "KerayeHID INTEGER," +
            "KerayeHType INTEGER," +     
            "BazaryabHType INTEGER," +
            "MaliatHID INTEGER," +
            "MaliatHType INTEGER," +
            "FactorType INTEGER," +
            "PriceType INTEGER," +
            "ServerPC_ID INTEGER," +
            "ServerPC_ReadTime VARCHAR," +
            "ISTemp VARCHAR," +
            "ReceptionGUID VARCHAR," +
            "ReceptionID INTEGER," +
            "GUID VARCHAR," +
            "DeliveryID INTEGER," +
            "BeforeAccount VARCHAR," +
            "AfterAccount VARCHAR);";

        /// <summary>
        /// Writes the header, then its items, then refreshes the cache. It returns the result of
        /// saving items, so a header with no items reports false.
        /// </summary>
        public bool Save()
        {
            // These assignments set the stored flag itself, not just the getter result, so a
            // factor saved without a customer or user stays temporary when later loaded, even
            // after both are filled in.
            if (HId <= 0)
                IsTemp = true;
            if (UserAccid <= 0)
                IsTemp = true;
            // Nothing is written when the item total is 0 or less, and the caller gets false.
            if (AghlamSum <= 0)
                return false;


            
                // Id 0 means the row is not yet in the table; the insert returns the new row id,
                // which becomes Id so the items can be linked to it.
                if (Id == 0)
                {
                    var cv = new ContentValues();
                    // Reading Id2 here fixes the next free number when none was set, since the
                    // getter computes it on demand.
                    cv.Put("ID2", Id2);
                    cv.Put("Date", Date.ToString());
                    cv.Put("HID", HId.ToString());
                    cv.Put("Discount", Discount.ToString());
                    cv.Put("Description", Description);
                    cv.Put("Keraye", Keraye.ToString());
                    cv.Put("IsRead", IsRead.ToString());
                    cv.Put("UserACCID", UserAccid.ToString());
                    cv.Put("ServerID", ServerId.ToString());
                    cv.Put("SendTime", SendTime.ToString());
                    cv.Put("KerayeHID", KerayeHid.ToString());
                    cv.Put("KerayeHType", KerayeHType.ToString());
                    cv.Put("FactorType", ((short) FactorType).ToString());
                    cv.Put("PriceType", PriceType.ToString());
                    cv.Put("ServerPC_ID", ServerPcId.ToString());
                    cv.Put("ServerPC_ReadTime", ServerPcReadTime.ToString());
                    cv.Put("ISTemp", IsTemp.ToString());
                    cv.Put("ReceptionGUID", ReceptionGuid.ToString());
                    cv.Put("ReceptionID", ReceptionId.ToString());
                    cv.Put("GUID", Guid.ToString());
                    cv.Put("DeliveryID", DeliveryId.ToString());
                    cv.Put("BeforeAccount", BeforeAccount.ToString());
                    cv.Put("AfterAccount", AfterAccount.ToString());
                    var id = Database.Insert(TableName, cv);

                    // A non-positive id from the insert means failure; the method returns before
                    // any items are written.
                    if (id > 0)
                        Id = (int) id;
                    else
                        return false;
                }
                else
                {
                    // Existing rows are replaced whole by Id with every tracked column; quotes in
                    // Description are doubled so the literal stays valid.
                    var query =
                           "INSERT OR REPLACE INTO " + TableName + " " +
                            "(ID,"+
                            "ID2,"+
                            "Date,"+
                            "HID,"+
                            "Discount,"+
                            "Description,"+
                            "Keraye,"+
                            "IsRead," +
                            "UserACCID," + 
                            "ServerID," +
                            "SendTime," +
                            "KerayeHID," +
                            "KerayeHType," +
                            "FactorType," +
                            "PriceType," +
                            "ServerPC_ID," +
                            "ServerPC_ReadTime," +
                            "ISTemp ," +
                            "ReceptionGUID," +
                            "ReceptionID," +
                            "GUID," +
                            "DeliveryID," +
                            "BeforeAccount," +
                            "AfterAccount" +
                            ") values('" +
                            Id + "','" +
                            Id2 + "','" +
                            Date + "','" +
                            HId + "','" +
                            Discount + "','" +
                            (Description ?? "").Replace("'", "''") + "','" +
                            Keraye + "','" +
                            IsRead.ToString() + "','" +
                            UserAccid + "','" +
                            ServerId + "','" +
                            SendTime + "','" +
                            KerayeHid + "','" +
                            KerayeHType + "','" +
                            (short)FactorType + "','" +
                            PriceType+"','"+
                            ServerPcId + "','" +
                            ServerPcReadTime + "','" +
                            IsTemp.ToString() + "','" +
                             ReceptionGuid.ToString()+"','" +
                            _receptionId + "','" +
                              Guid.ToString() + "','" +
                            DeliveryId + "','" +
                              BeforeAccount + "','" +
                            AfterAccount + "')";
                    Database.ExecuteQuery(query);
                // The old detail rows are removed before SaveFactorItems writes the current Items,
                // so removed lines disappear and kept lines are not duplicated.
                ClsPishfactorDetails.DeleteByOrderId(Id);
                }
            _lastSave = DateTime.Now;
            //اگر ریسپشن گرفته شده باشد اگر موقت بود از حالت موقت درآید
            if (!IsTemp && ReceptionId > 0 )
            {
                // A finalized factor linked to a reception finalizes that reception too, but only
                // if it was still temporary and exists (Id above 0).
                var rec = new ClsReception(ReceptionId);
                if (rec.IsTemp && rec.Id > 0)
                {
                    rec.IsTemp = false;
                    rec.Save();
                }
            }
            // Items are saved after the reception step and before the cache refresh, so the
            // refresh sees the new detail rows.
            var kk = SaveFactorItems();
            Cache.RefreshFactors();
            return kk;
        }

        /// <summary>
        /// Each item receives this factor's Id before saving, which is why Save must give a new
        /// factor its Id first. Null or empty Items give false.
        /// </summary>
        private bool SaveFactorItems()
        {
            if (Items == null)
                return false;
            if (Items.Count == 0)
                return false;

            foreach (var pishfactorDetaile in Items)
            {
                pishfactorDetaile.OrderId = Id;
                pishfactorDetaile.Save();
            }
            return true;
        }

        /// <summary>
        /// Calls Send2Server and drops its result, for callers that need a void method.
        /// </summary>
        public void Send2Server2()
        {
            Send2Server();
        }

        /// <summary>
        /// Sends one finalized factor and stores the server id on success; it returns false for an
        /// empty, already sent or temporary factor, and on any server refusal.
        /// </summary>
        public bool Send2Server()
        {
            // IsEmpty is true only for negative totals, so a factor with a zero total still passes
            // this check and stops at the IsTemp check, since a zero Sum makes it read as
            // temporary.
            if (IsEmpty)
                return false;
            if (ServerId > 0)
                return false;
            if (IsTemp)
                return false;
            // On login failure or an exception the current ServerId comes back unchanged, so the
            // pending or failed state is kept.
            ServerId = Server_SavedID();
            if (ServerId > 0)
            {
                // The send time and new ServerId are written back through Save, which also
                // rewrites the items.
                SendTime = DateTime.Now;
                Save();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Maps each non-null item to the web detail type; a null Items gives an empty array rather
        /// than null.
        /// </summary>
        public List<webPishfactorDetails> WebPfDet
        {
            get
            {
                var det = new List<webPishfactorDetails>();
                if (Items == null)
                    return det;
                foreach (var item in Items)
                {
                    if (item != null)
                    {
                        var it = new webPishfactorDetails();
                        it.DepotId = item.DepotId;
                        it.Description = item.Description;
                        it.Discount = item.Discount;
                        it.Price = item.Price;
                        it.ProductId = item.ProductId;
                        // Quantity is narrowed to float for the web type, so very precise decimal
                        // quantities can lose digits.
                        it.Quantity = (float)item.Quantity;
                        it.VID = item.Vid;
                        it.V2QT = item.V2Qt;
                        it.TypeId = item.TypeId;
                        it.Serial = item.Serial;
                        det.Add(it);
                    }
                }
                return det;
            }
        }

        /// <summary>
        /// Builds the server document from the header and items; totals, marketer shares and names
        /// are filled only when there is at least one item.
        /// </summary>
        public IXRIVAN.galtemex.Factor.WebPishfactor WebPf
        {
            get
            {
                var wpf = new IXRIVAN.galtemex.Factor.WebPishfactor();
                wpf.Date = Date;
                wpf.Description = Description;
                wpf.Discount = Discount;
                wpf.HID = HId;
                wpf.Id = Id;
                wpf.Id2 = Id2;
                wpf.IsRead = IsRead;
                wpf.Keraye = Keraye;
                wpf.User_Department_ID = 0;
                wpf.UserAccId = UserAccid;
                wpf.KerayeHID = KerayeHid;
                wpf.KerayeHType = KerayeHType;
                wpf.FactorType = (short)FactorType;
                wpf.PriceType = PriceType;
                wpf.ListKala = WebPfDet.ToArray();

                // The backing field is used, so the reception GUID is sent as loaded, including
                // Guid.Empty.
                wpf.ReceptionGUID = _receptionGuid;
                wpf.GUID = Guid;
                
                wpf.Source = ENSource.Android;

                // With no items the document leaves every total at its default.
                if (wpf.ListKala != null && wpf.ListKala.Count() > 0)
                {
                    decimal avarez = 0;
                    decimal b1 = 0;
                    decimal b2 = 0;
                    decimal b3 = 0;
                    decimal b4 = 0;
                    decimal sumKalaRow = 0;
                    decimal tax = 0;
                    // The marketer account for every row is looked up once from the absolute
                    // visitor id, so a negative visitor id maps to the same account as its
                    // positive value.
                    var b1HTreeID = new ClsHesabTree(HesabTypes.Customers, Math.Abs(Information.VisitorID)).Id;
                    for (var i = 0; i < wpf.ListKala.Count(); i++)
                    {
                        var prd = new ClsProducts(wpf.ListKala[i].ProductId);
                        // RowSum = round(quantity × price) - row discount, in decimal. For
                        // example, 2.5 × 1999 = 4997.5, which rounds to the even 4998; minus a
                        // discount of 100 gives 4898.
                        wpf.ListKala[i].RowSum = Math.Round((decimal)wpf.ListKala[i].Quantity * wpf.ListKala[i].Price, 0) -
                                                 wpf.ListKala[i].Discount;
                        // The marketer share is the product percentage of RowSum, rounded to whole
                        // units in float and double. Example: 2 percent of 4898 is 97.96, which
                        // becomes 98.
                        wpf.ListKala[i].B1 = (decimal)Math.Round((double)(prd.BazaryabPercent / 100f * (float)wpf.ListKala[i].RowSum), 0);
                        b1 += wpf.ListKala[i].B1;
                        sumKalaRow += wpf.ListKala[i].RowSum;
                        wpf.ListKala[i].B1HTreeID = b1HTreeID;
                    }
                    wpf.RDiscount = 0;
                    wpf.SumKala = sumKalaRow;
                    wpf.SumKhadamat = 0;
                    // The document total is item rows + services (0 here) - header discount +
                    // freight. Example: rows 4898, Discount 200, Keraye 300 gives 4998.
                    wpf.Sum = wpf.SumKala + wpf.SumKhadamat - wpf.Discount + wpf.Keraye;
                    wpf.TotalSum = wpf.Sum - wpf.Avarez + wpf.Tax;
                    wpf.Avarez = avarez;
                    wpf.Tax = tax;
                    wpf.TotalBazaryab = b1 + b2 + b3 + b4;
                    wpf.B1HTreeID = b1HTreeID;
                    wpf.B1 = b1;
                    wpf.B2 = b2;
                    wpf.B3 = b3;
                    wpf.B4 = b4;
                    wpf.TaxHTreeID = 0;
                    wpf.AvarezHTreeID = 0;
                    // Both names come from the account tree: the customer by HId and the marketer
                    // by the account found above.
                    wpf.CustomerFullName = new ClsHesabTree(HesabTypes.Customers, HId).Name;
                    wpf.BazaeyabFullName = new ClsHesabTree(b1HTreeID).Name;
                }
                return wpf;
            }
        }

        /// <summary>
        /// Each call creates a fresh service client with its own cookie container, logs in with the
        /// stored credentials and returns the id from Factor_Save.
        /// </summary>
        private int Server_SavedID()
        {
            try
            {
                var st2FactorServices = new IXRIVAN.galtemex.Factor.Factor();

                st2FactorServices.CookieContainer = new System.Net.CookieContainer();
                // A failed login returns the current ServerId, so Send2Server sees no positive id
                // and leaves the state as it was.
                if (!st2FactorServices.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionFactor))
                    return ServerId;
                    return (st2FactorServices.Factor_Save(WebPf));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, ToXml());
                Firebase.Crash.FirebaseCrash.Report(ex);
                // The exception is logged with the factor's XML, and the unchanged ServerId is
                // returned.
                return ServerId;
            }
        }

        /// <summary>
        /// Hours then minutes, zero-padded: 9:05 gives "09:05".
        /// </summary>
        public string Time
        {
            get
            {
                var dateString = "";
                if (Date.Hour < 10)
                    dateString = "0" + Date.Hour;
                else
                    dateString = Date.Hour.ToString();
                if (Date.Minute < 10)
                    dateString = dateString + ":" + "0" + Date.Minute;
                else
                    dateString = dateString + ":" + Date.Minute;
                return dateString;
            }
        }

        public int HId { get; set; }

        public string HesabName
        {
            // Fetches the customer on every read, unlike Cus, which caches it.
            get { return ClsCustomerDetail.GetCust(HId).FullName; }
        }

        public decimal Discount
        {
            // The header discount counts only while the items total is positive; with no items it
            // reads 0 even if a value was stored.
            get { return AghlamSum <= 0 ? 0 : _discount; }
            set { _discount = value; }

        }

        /// <summary>
        /// Adds the per-row item discounts, the same total as TotalDiscount; this one feeds the
        /// DiscountSum print field.
        /// </summary>
        public decimal DiscountRows
        {
            get
            {
                decimal discount = 0;
                if (Items == null || Items.Count == 0)
                    return 0;
                foreach (var fd in Items)
                {
                    discount += fd.Discount;
                }
                return discount;
            }
        }

        public string Description
        {
            get { return _description; }
            // Each assigned text goes through Text.FixString before being stored.
            set { _description = Text.FixString(value); }

        }

        public decimal Keraye { get; set; }

        public bool IsRead { get; set; }

        /// <summary>
        /// The print template comes from the per-user setting first, then the shared setting, then
        /// a fixed notice telling the user that no template exists.
        /// </summary>
        private string PrintStyle
        {
            get
            {
                // The per-user key is the shared key plus the department user id; blank or
                // whitespace values count as missing.
                var style = new ClsSetting("Host_Sell_Android_UT" + LoginInfo.Department_UserID).Value;
                if (style.Trim() == "")
                    style = new ClsSetting("Host_Sell_Android").Value;
                if (style.Trim() == "")
                    return "________________________________\n"
                           + "چاپ فاکتور فروش برای شما طراحی نشده است\n"
                           + "لطفا با واحد پشتیبانی تماس حاصل فرمایید\n"
                           + "www.vendor.example\n"
                           + "00000000000\n" + "__________\n  ";
                return style;
            }
        }

        public int ReceptionId
        {
            get { return _receptionId; }
            set { _receptionId = value; }
        }

        /// <summary>
        /// Replaces the template's named fields with this factor's values in order, then expands
        /// the item rows. On an exception the text filled so far is returned and the step reached
        /// is logged.
        /// </summary>
        public string GetPrintStyle(decimal receptionSum)
        {
            var style = PrintStyle;
            // The line variable records the last step reached, so the log entry shows which field
            // failed.
            var line = 1;
            try
            {
                line = 2;
                style = Printer.SetParameter_String("NO", Id2.ToString(), style);
                line = 3;
                style = Printer.SetParameter_String("Date",DateSh, style);
                line = 4;
                style = Printer.SetParameter_String("Time", TimeForPrint(Date), style);
                line = 5;
                style = Printer.SetParameter_String("CodeCus", Cus.Code, style);
                line = 6;
                style = Printer.SetParameter_String("CusName", Cus.FullName, style);
                line = 7;
                style = Printer.SetParameter_String("Tel1", Cus.Tel1, style);
                line = 8;
                style = Printer.SetParameter_String("Tel2", Cus.Tel2, style);
                line = 9;
                style = Printer.SetParameter_String("Fax", Cus.Fax, style);
                line = 10;
                style = Printer.SetParameter_String("Fax", Cus.Fax, style);
                line = 11;
                style = Printer.SetParameter_String("Mob1", Cus.Mob1, style);
                line = 12;
                style = Printer.SetParameter_String("Mob2", Cus.Mob2, style);
                line = 13;
                style = Printer.SetParameter_String("Add1", Cus.Address1, style);
                line = 14;
                style = Printer.SetParameter_String("Add2", Cus.Address2, style);
                line = 15;
                style = Printer.SetParameter_Decimal("AfterAccount", AfterAccount, style);
                line = 16;
                style = Printer.SetParameter_Decimal("BeforeAccount", BeforeAccount, style);
                line = 17;
                style = Printer.SetParameter_Decimal("CurrentAccount", Cus.Account, style);
                line = 18;
                style = Printer.SetParameter_Decimal("Keraye", Keraye, style);
                line = 19;
                style = Printer.SetParameter_Decimal("DiscountSum", DiscountRows, style);
                line = 20;
                style = Printer.SetParameter_Decimal("SumKhadamat", 0, style);
                line = 21;
                style = Printer.SetParameter_Decimal("SumKala", AghlamSum, style);
                line = 22;
                style = Printer.SetParameter_Decimal("TotalSum", Sum, style);
                line = 23;
                style = Printer.SetParameter_Decimal("Discount", Discount, style);
                line = 24;
                // Remaining balance = factor total - amount received. Example: Sum 5100 and
                // receptionSum 3000 give 2100.
                style = Printer.SetParameter_Decimal("Factor_Rem", Sum - receptionSum, style);
                line = 25;
                style = Printer.SetParameter_Decimal("Reception_Sum", receptionSum, style);
                line = 26;
                // Each of these three amounts loads the linked reception again, so printing reads
                // the reception three times.
                style = Printer.SetParameter_Decimal("Sum_Naghd", SumNaghd, style);
                style = Printer.SetParameter_Decimal("Sum_Check", SumCheck, style);
                style = Printer.SetParameter_Decimal("Sum_Havale", SumHavale, style);
                // Account before this factor, taken as BeforeAccount minus Sum. Example:
                // BeforeAccount 8000 and Sum 5100 give 2900.
                style = Printer.SetParameter_Decimal("BeforAddFactorSum", BeforeAccount - Sum, style);
                style = SetParameters_Aghlam(style);
                line = 27;
            }
            catch (Exception ex)
            {
                // The log entry holds the step number and the partly filled template.
                Loger.StartLog(ex, "GeneratePrintText/Line:" + line + "\r" + style);
                FirebaseCrash.Report(ex);
            }
            return style;
        }

        /// <summary>
        /// Finds the single ROW block in the template, fills one copy of it per item and puts the
        /// rows in place of the block. With no match the text is returned unchanged; on an
        /// exception an empty string is returned.
        /// </summary>
        private string SetParameters_Aghlam(string data)
        {
            int lin = 0;
            try
            {
                lin = 1;
                var all = "";
                lin = 2;
                // The pattern matches the whole block between the ROW tags, using a fixed set of
                // allowed characters; the matched text is replaced later.
                var cr = new IXRIVAN.Classes.CLSRegex(data,
                    "<ROW>[░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></ضصثقفغعهخحجچپشسیبلاتنمکگظطزرذدئوژءآ\r\n ]*</ROW>");
                lin = 3;
                // The row template without its tags is copied for each item; the full match, tags
                // included, is what gets replaced at the end.
                var sigFromWord = cr.SuccessfullMatch.Replace("<ROW>", "").Replace("</ROW>", "");
                lin = 4;
                var sigHoleWord = cr.SuccessfullMatch.ToString();
                lin = 5;
                short radif = 1;
                lin = 5;
                if (Items != null && Items.Count > 0)
                {
                    lin = 6;
                    foreach (var item in Items)
                    {
                        lin = 7;
                        var row = sigFromWord;
                        lin = 8;
                        row = IXRIVAN.Classes.Printer.SetParameter_String("Radif", radif.ToString(), row);
                        lin = 9;
                        row = IXRIVAN.Classes.Printer.SetParameter_String("PRDCode", item.Prd.IdProducts, row);
                        lin = 10;
                        row = IXRIVAN.Classes.Printer.SetParameter_String("PRDName", item.Prd.Name, row);
                        lin = 11;
                        // Decimal points in quantities print as a slash: 2.5 prints as "2/5".
                        row = IXRIVAN.Classes.Printer.SetParameter_String("QT", item.Quantity.ToString().Replace(".", "/"), row);
                        if (item.Vid > 0)
                        {
                            row = IXRIVAN.Classes.Printer.SetParameter_String("QT2", item.V2Qt.ToString().Replace(".", "/"), row);
                        }
                        else
                        {
                            row = IXRIVAN.Classes.Printer.SetParameter_String("QT2", item.Quantity.ToString().Replace(".", "/"), row);
                        }

                        lin = 12;
                        row = IXRIVAN.Classes.Printer.SetParameter_Decimal("UnitPrice", item.Price, row);
                        lin = 13;
                        row = IXRIVAN.Classes.Printer.SetParameter_Decimal("RowDiscount", item.Discount, row);
                        lin = 14;
                        row = IXRIVAN.Classes.Printer.SetParameter_Decimal("RowDiscountPercent", 0, row);
                        lin = 15;
                        row = IXRIVAN.Classes.Printer.SetParameter_Decimal("RowSum", item.RowSum, row);
                        lin = 16;
                        // The product is loaded again by ProductId to get the unit names and
                        // conversion amount for this row.
                        var prd = new ClsProducts(item.ProductId);
                        lin = 17;
                        row = IXRIVAN.Classes.Printer.SetParameter_String("VahedName", prd.VahedName, row);
                        lin = 18;

                        lin = 19;
                        row = IXRIVAN.Classes.Printer.SetParameter_String("VahedName2", prd.V2Name, row);
                        lin = 20;
                        row = IXRIVAN.Classes.Printer.SetParameter_String("V2QT", prd.V2Qt.ToString().Replace(".", "/"), row);
                        lin = 21;
                        row = IXRIVAN.Classes.Printer.SetParameter_String("QT2", item.V2Qt.ToString().Replace(".", "/"), row);
                        lin = 22;
                        // On the last row the right, middle and left box-drawing junctions become
                        // bottom corners and a bottom tee, so the table border closes under the
                        // final item.
                        if (radif == Items.Count)
                        {
                            lin = 23;
                            row = row.Replace("┤", "┘");
                            lin = 24;
                            row = row.Replace("┼", "┴");
                            lin = 25;
                            row = row.Replace("├", "└");
                            lin = 26;
                        }
                            lin = 27;
                        // The first row starts the result and later rows are added after a
                        // newline, so there is no leading blank line.
                        if (all.Trim() == "")
                        {
                            all = row;
                            lin = 28;
                        }
                        else
                        {
                            all = all + "\n" + row;
                            lin = 29;
                        }
                        radif++;
                        lin = 30;
                    }
                }
                lin = 31;
                // Without a matched ROW block the template is returned as it came in, so templates
                // without item rows still print.
                if (sigHoleWord == null || sigHoleWord.Trim() == "")
                    return data;
                return data.Replace(sigHoleWord, all);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "SetParameters_Aghlam/Line:" + lin + "/data:" + data);
                FirebaseCrash.Report(ex);
                // Callers of this method get an empty template on failure, not the partly filled
                // one.
                return "";
            }
        }

        /// <summary>
        /// Next pre-invoice number for a type: the largest saved ID2 plus one. Example: a maximum
        /// of 41 gives 42.
        /// </summary>
        public static int NextId2(FactorTypes factorType)
        {
            var cr = Database.GetRecordCursor("select max(ID2) from tblWebPishfactor3 where FactorType='" + (short) factorType + "'");
            cr.MoveToFirst();
            var id = 0;
            // A type with no rows gives a null maximum, which is treated as 0.
            if (!cr.IsNull(0))
                id = cr.GetInt(0);
            // With no local number yet, numbering continues from the per-user setting for this
            // type. Example: a setting of "120" gives 121; a missing or non-numeric value gives 1.
            if (id == 0)
            {
                var casetype = ((short) factorType).ToString();
                var userAccId = LoginInfo.GetUserAccId();
                var setting = new ClsSetting("Pish_" + casetype + "_NO_U_" + userAccId);
                if (string.IsNullOrEmpty(setting.Value)) return 1;
                if (!int.TryParse(setting.Value, out id)) return 1;
                return id + 1;
            }
            id++;
            cr.Close();
            return id;
        }

        /// <summary>
        /// Serializes this factor with XmlSerializer for logs; any failure returns an empty string.
        /// </summary>
        public string ToXml()
        {
            try
            {
                var x = new System.Xml.Serialization.XmlSerializer(typeof(ClsPishFactor));

                var writer = new System.IO.StringWriter();
                x.Serialize(writer, this);
                return writer.ToString();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort returns an empty string without logging or reporting.
                return "";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
                return "";
            }
        }

        /// <summary>
        /// Rebuilds a factor from XML written by ToXml; empty input or any error gives a fresh
        /// temporary factor instead of null.
        /// </summary>
        public static ClsPishFactor FromXml(string xml)
        {
            try
            {
                if (string.IsNullOrEmpty(xml))
                    return new ClsPishFactor();

                var x = new System.Xml.Serialization.XmlSerializer(typeof(ClsPishFactor));
                // DTD processing is turned off and no external resolver is set, so the reader does
                // not load referenced documents.
                var settings = new System.Xml.XmlReaderSettings
                {
                    DtdProcessing = System.Xml.DtdProcessing.Prohibit,
                    XmlResolver = null
                };
                var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings);
                return (ClsPishFactor)x.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
                return new ClsPishFactor();
            }
        }

        /// <summary>
        /// The cash, cheque and transfer sums each read a new copy of the linked reception; with no
        /// reception they are 0.
        /// </summary>
        public decimal SumNaghd
        {
            get { return ReceptionId <= 0 ? 0 : new ClsReception(ReceptionId).SumNaghd; }
        }

        public decimal SumCheck
        {
            get { return (ReceptionId <= 0 ? 0 : new ClsReception(ReceptionId).SumCheck); }
        }

        public decimal SumHavale
        {
            get { return ReceptionId <= 0 ? 0 : new ClsReception(ReceptionId).SumHavale; }
        }

        /// <summary>
        /// True only when a total is negative. Sum is clamped to 0, so in practice this follows
        /// AghlamSum alone, and a factor with no items is not counted as empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (AghlamSum < 0 || Sum < 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Saves in the background only while the factor reads as temporary; finalized factors are
        /// not auto-saved. Exceptions from Save are caught here, logged and reported.
        /// </summary>
        public async System.Threading.Tasks.Task AutoSaveOnThread()
        {
            try
            {
                if (IsTemp)
                {
                    await System.Threading.Tasks.Task.Run(() => Save());

                    return;
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        #region Convert

        /// <summary>
        /// Format string filled with Id by Remove.
        /// </summary>
        private const string _deleteRow = "DELETE FROM tblWebPishfactor3 WHERE [ID]={0}";

        #endregion

        public Guid ReceptionGuid
        {
            get { return _receptionGuid; }
            set { _receptionGuid = value; }
        }

        /// <summary>
        /// The first read of an empty GUID creates and keeps a new one, so later reads and Save use
        /// the same value.
        /// </summary>
        public Guid Guid
        {
            get
            {
                if(_guid.ToString() == System.Guid.Empty.ToString())
                    _guid = System.Guid.NewGuid();
                return _guid;
            }
            set { _guid = value; }
        }

        /// <summary>
        /// True once the server returned an id; pending and failed states are both false.
        /// </summary>
        public bool Sent
        {
            get
            {
                if (ServerId > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Valid levels are 0 to 7; any other value throws before any price changes. Prices are
        /// replaced in memory only and are kept only when Save is called.
        /// </summary>
        public void ChangePriceLevel(int level)
        {
            if(level < 0 || level > 7)
                throw new ArgumentOutOfRangeException("level");
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Price = Items[i].Prd.GetPriceForLevel(level);
            }
        }

        /// <summary>
        /// Deletes the header row by Id and returns the query result; it does not remove the detail
        /// rows itself.
        /// </summary>
        public bool Remove()
        {
            return Database.ExecuteQuery(String.Format(_deleteRow, Id));
        }
    }
    #endregion

}
