/*
 * Manages one receipt document: a header row in the local WebReception1 table plus three item
 * lists (ItemsNaghd, ItemsCheck, ItemsHavale) linked to it by IDSanad. The constructors read a row
 * from a cursor or by key, then fetch each list with GetByIDSanad. Sum and ISTemp are always
 * derived from those lists. Save writes the header first so the row ID exists, then deletes and
 * rewrites the items under that ID. Send2Server posts the header and items to the Reception web
 * service and calls Save again once a positive ServerID comes back. Changes to ServerID, ISTemp or
 * DeliveryID raise DeliveryStatusChanged with the current ServerST text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Android.Content;
using Android.Database;
using Newtonsoft.Json;
using IXRIVAN.Classes;
using IXRIVAN.Classes.Misc;
using IXRIVAN.DAL;
using IXRIVAN.galtemex.Reception;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// With MemberSerialization.OptOut, Newtonsoft serializes every public field and property
    /// unless it is opted out. Computed getters such as Sum, ServerST, Cus, CustomerInfo and
    /// ALLItems therefore run during JSON serialization, including any side effects they have.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class CLSReception
    {
        ///
        ///query create
        ///
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebReception1 (ID INTEGER PRIMARY KEY AUTOINCREMENT,ID2 INTEGER,SanadST VARCHAR, SanadNO integer,Type VARCHAR,IDCustomer INTEGER,IDUser INTEGER ,Description VARCHAR,Date VARCHAR,status VARCHAR, Sum VARCHAR,GUID VARCHAR,ServerID INTEGER,ISMovaghat VARCHAR,DeliveryID INTEGER);";

        /// <summary>
        /// Zero means the row has not been inserted yet. Save uses this to choose a plain INSERT
        /// over INSERT OR REPLACE, and then fills the field from max(ID).
        /// </summary>
        public int _ID = 0;

        /// <summary>
        /// Zero or less makes the ID2 getter compute NextID2 on every read rather than return a
        /// stored number.
        /// </summary>
        private int _ID2;

        private int _SanadNO = 0;

        private short _Type;

        private int _IDCustomer;

        private short _IDUser;


        private bool _status;

        /// <summary>
        /// A positive value marks a successful send. ServerST shows zero and negative values as
        /// pending attempts, and values of -10000 or below as an error.
        /// </summary>
        private int _ServerID; // ID Sanad Dar Server

        /// <summary>
        /// A positive value makes ServerST report the receipt as delivered. GetAll_NotDelivered
        /// selects rows with ServerID &gt; 0 and DeliveryID &lt;= 0.
        /// </summary>
        private int _DeliveryID; // Code Tahvil darbe KARPARDAZI


        /// <summary>
        /// handleing change delivery status
        /// </summary>
        public event DeliveryStatusChangedEventHandler DeliveryStatusChanged;

        /// <summary>
        /// items of naghd
        /// </summary>

        public List<CLSReceptionNaghd> ItemsNaghd = new List<CLSReceptionNaghd>();



        /// <summary>
        /// items of check
        /// </summary>

        public List<CLSReceptionCheck> ItemsCheck = new List<CLSReceptionCheck>();


        /// <summary>
        /// items of hawale
        /// </summary>

        public List<CLSReceptionHavale> ItemsHavale = new List<CLSReceptionHavale>();




        /// <summary>
        /// moaghat
        /// </summary>

        private bool _ISMovaghat = true;




        /// <summary>
        /// SanadST
        /// </summary>

        private short _SanadST = 1;




        /// <summary>
        /// Description
        /// </summary>

        private string _Description = "";


        /// <summary>
        /// Date
        /// </summary>

        private DateTime _Date = DateTime.Now;


        /// <summary>
        /// GUID
        /// </summary>

        private Guid _GUID = Guid.Empty;


        /// <summary>
        /// Cache for Cus. It is reloaded whenever its ID no longer matches IDCustomer.
        /// </summary>
        private CLSCustomerDetail _Cus = new CLSCustomerDetail();


        /// <summary>
        /// Starts 100 minutes in the past, so AutoSaveOnThread saves a loaded record on its first
        /// call. The elapsed time is 1h40m, whose Minutes component is 40, which is greater than 0.
        /// </summary>
        private DateTime lastSave = DateTime.Now.AddMinutes(-100);

        /// <summary>
        /// Read Only
        /// </summary>
        public decimal Sum_Naghs
        {
            // Returns 0 when the list is null and skips null elements. Items of 1000 and 250 plus
            // one null give 1250.
            get
            {
                if (this.ItemsNaghd == null)
                {
                    return 0;
                }

                decimal sum = 0;
                foreach (CLSReceptionNaghd item in ItemsNaghd)
                {
                    if (item != null)
                    {
                        sum += item.Price;
                    }
                }

                return sum;
            }
        }


        /// <summary>
        /// Read Only
        /// </summary>
        public decimal Sum_check
        {
            // Same totalling rule as Sum_Naghs, applied to ItemsCheck.
            get
            {
                if (this.ItemsCheck == null)
                {
                    return 0;
                }

                decimal sum = 0;
                foreach (CLSReceptionCheck item in ItemsCheck)
                {
                    if (item != null)
                    {
                        sum += item.Price;
                    }
                }

                return sum;
            }
        }



        /// <summary>
        /// Read Only
        /// </summary>
        public decimal Sum_Havale
        {
            // Same totalling rule as Sum_Naghs, applied to ItemsHavale.
            get
            {
                if (this.ItemsHavale == null)
                {
                    return 0;
                }

                decimal sum = 0;
                foreach (CLSReceptionHavale item in ItemsHavale)
                {
                    if (item != null)
                    {
                        sum += item.Price;
                    }
                }

                return sum;
            }
        }

        #region CONSTRUCTORS
        /// <summary>
        /// consturctor by cursor
        /// </summary>
        /// <param name="cr"></param>
        /// <param name="index"></param>
        public CLSReception(ICursor cr, int index)
        {
            // LoadData positions the cursor and fills the header. The item lists are then fetched
            // by the ID it read. Any exception is logged and leaves a partly filled object.
            try
            {
                LoadData(cr, index);
                // If LoadData returned early, ID is still 0 and the lists are requested for
                // IDSanad 0.
                ItemsCheck = CLSReceptionCheck.GetByIDSanad(this.ID);
                ItemsNaghd = CLSReceptionNaghd.GetByIDSanad(this.ID);
                ItemsHavale = CLSReceptionHavale.GetByIDSanad(this.ID);

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }


        /// <summary>
        /// consturctor by key
        /// </summary>
        /// <param name="ID"></param>
        public CLSReception(int ID)
        {
            // Loads by key. The item lists use the passed ID, not the ID that LoadData read, so
            // they are fetched even when no row matched.
            try
            {
                LoadData(ID);
                ItemsCheck = CLSReceptionCheck.GetByIDSanad(ID);
                ItemsNaghd = CLSReceptionNaghd.GetByIDSanad(ID);
                ItemsHavale = CLSReceptionHavale.GetByIDSanad(ID);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }


        /// <summary>
        /// default
        /// </summary>
        public CLSReception()
        {

        }
        #endregion


        /// <summary>
        /// Runs a single-row select and reads it through the cursor overload with index 0, which
        /// calls MoveToFirst.
        /// </summary>
        private void LoadData(int ID)
        {
            try
            {

                // The column order must match the fixed indices in LoadData(ICursor, int): 0 is ID
                // through 14 is DeliveryID. Sum at index 10 is selected but never read, because
                // Sum is computed from the items.
                string query = "Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID  from WebReception1 where ID=" + ID;
                Database db = new Database();
                ICursor cr = db.GetRecordCursor(query);

                LoadData(cr, 0);

                cr.Close();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Concatenates the items in the order ItemsNaghd, ItemsHavale, ItemsCheck, skipping any
        /// null list. It returns null only if an exception is caught.
        /// </summary>
        public List<object> ALLItems
        {
            get
            {
                try
                {
                    List<object> LST = new List<object>();

                    if (this.ItemsNaghd != null)
                    {
                        foreach (var item in ItemsNaghd)
                        {
                            LST.Add(item);
                        }
                    }

                    if (this.ItemsHavale != null)
                    {
                        foreach (var item in ItemsHavale)
                        {
                            LST.Add(item);
                        }
                    }

                    if (this.ItemsCheck != null)
                    {
                        foreach (var item in ItemsCheck)
                        {
                            LST.Add(item);
                        }
                    }

                    return LST;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// constructor by fields
        /// </summary>
        public CLSReception(Int16 ID2, Int16 SanadST, Int32 SanadNO, Int16 Type, Int32 IDCustomer, Int16 IDUser, string Description, DateTime Date, bool Status, Decimal Sum, bool ISMovaghat)
        {


            // The Sum argument is not assigned anywhere, since Sum is always computed from the
            // item lists.
            try
            {
                // Keeps the object unsaved so that the first Save takes the INSERT path.
                _ID = 0;
                this.ID2 = ID2;
                this.SanadST = SanadST;
                this.SanadNO = SanadNO;
                this.Type = Type;
                this.IDCustomer = IDCustomer;
                this.IDUser = IDUser;
                this.Description = Description;
                this.Date = Date;
                this.Status = Status;
                // ServerID is already 0, so the setter sees no change and raises no event.
                this.ServerID = 0;
                // The stored flag defaults to true, so passing false changes it and raises
                // DeliveryStatusChanged. ISTemp still reads true here because the lists are empty
                // and Sum is 0.
                this.ISTemp = ISMovaghat;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }


        /// <summary>
        /// Chooses the status text by priority: temporary, then delivered, then sent, then error,
        /// then retrying or sending. For example, ISTemp true wins over ServerID 120. DeliveryID 5
        /// with ServerID 120 gives the delivered text with (120). ServerID -3 triggers a send and
        /// shows the retry text with 3.
        /// </summary>
        public string ServerST
        {
            get
            {

                try
                {
                    if (ISTemp)
                        return "ثبت موقت";

                    if (DeliveryID > 0)
                        return "تحویل شده(" + ServerID + ")";


                    if (ServerID > 0)
                        return "ارسال شده(" + ServerID + ")";

                    // Values of -10000 or below return the error text before the send is
                    // triggered.
                    if (ServerID <= -10000)
                        return "خطا در ارسال";

                    // Reached only for a non-temporary record with ServerID at or below 0 and
                    // above -10000. Every read on this path calls Cache.SendReception2Server,
                    // including reads made when the setters build event arguments.
                    Cache.SendReception2Server();
                    if (ServerID < 0)
                        return "تلاش برای ارسال(" + Math.Abs(ServerID) + ")";


                    return "در حال ارسال...";
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "خطا";


                }

            }
        }
        /// <summary>
        /// load from cursor
        /// </summary>
        /// <param name="cr"></param>
        /// <param name="index"></param>
        private void LoadData(ICursor cr, int index)
        {
            // The index only chooses between MoveToFirst (index 0 or less) and MoveToNext. The row
            // actually read depends on where the cursor already is. Callers must therefore pass 0,
            // 1, 2 and so on in sequence on the same cursor, as the GetAll loops do.
            try
            {

                if (cr == null)
                    return;


                if (cr.Count == 0)
                    return;

                if (cr.ColumnCount <= 0)
                    return;

                // An index past the last row returns before moving, leaving every field at its
                // default.
                if (index >= cr.Count)
                    return;

                if (index <= 0)
                    cr.MoveToFirst();
                else
                    cr.MoveToNext();

                // The columns are read by position, using the order of the select lists in this
                // class.
                this._ID = cr.GetInt(0);

                // A failed parse leaves _ID2 at 0, so ID2 will then be computed by NextID2.
                Int32.TryParse(cr.GetString(1), out this._ID2);

                // Int16.Parse throws on text that is not numeric. The catch block logs it, and
                // every later column stays unread.
                this.SanadST = Int16.Parse(cr.GetString(2));
                this.SanadNO = cr.GetInt(3);
                this.Type = Int16.Parse(cr.GetString(4));
                this.IDCustomer = cr.GetInt(5);

                this.IDUser = Int16.Parse(cr.GetString(6));

                this.Description = cr.GetString(7);

                DateTime dt;
                // A failed parse leaves DateTime.MinValue. Save writes Date with the default
                // culture format, and this parse reads it back with the current culture.
                DateTime.TryParse(cr.GetString(8), out dt);
                this.Date = dt;

                // Boolean.Parse accepts True or False in any case. Save writes Status through
                // string concatenation, which produces True or False.
                this.Status = Boolean.Parse(cr.GetString(9));
                this.GUID = Guid.Parse(cr.GetString(11));
                // This setter raises the event. At this point the item lists are still empty, so
                // Sum is 0 and ISTemp is true. ServerST therefore returns the temporary text
                // without triggering a send.
                this.ServerID = cr.GetInt(12);
                // On failure TryParse already stores false in _ISMovaghat. The setter then sees no
                // change and raises no event.
                if (!Boolean.TryParse(cr.GetString(13), out _ISMovaghat))
                {
                    ISTemp = false;
                }

                // A non-zero DeliveryID changes the value from 0 and raises the event. During
                // construction no handler can be attached yet.
                DeliveryID = cr.GetInt(14);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }


        /// <summary>
        /// all
        /// </summary>
        /// <returns></returns>
        public static List<CLSReception> GetAll()
        {
            // Builds one fully loaded receipt per row, including its three item lists. The SQL
            // sorts by the Date text, and the list is then re-sorted in memory by the parsed
            // DateTime.
            List<CLSReception> LST = new List<CLSReception>();
            try
            {
                string Query = "Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID from WebReception1  order by Date desc";
                Database db = new Database();
                ICursor cr = db.GetRecordCursor(Query);

                if (cr == null)
                    return LST;
                // Relies on each constructor call advancing the shared cursor by exactly one row.
                for (int i = 0; i < cr.Count; i++)
                {
                    CLSReception obj = new CLSReception(cr, i);
                    LST.Add(obj);
                }

                cr.Close();
                // Textual dates do not sort chronologically in every format, so the order comes
                // from this in-memory sort.
                LST = LST.OrderByDescending(x => x.Date).ToList();
                return LST;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return LST;
            }

        }


        /// <summary>
        /// all not sent to server
        /// </summary>
        /// <returns></returns>
        public static List<CLSReception> GetAll_NotSent2Server()
        {
            List<CLSReception> LST = new List<CLSReception>();
            try
            {
                // Selects rows with ServerID in (-100000, 0] whose ISMovaghat text is not the
                // lowercase true that Save writes.
                string Query = "Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID from WebReception1 where ServerID<=0 and ServerID>-100000 and ISMovaghat<>'true'   order by Date desc";
                Database db = new Database();
                ICursor cr = db.GetRecordCursor(Query);

                if (cr == null)
                    return LST;

                if (cr.ColumnCount > 0 && cr.Count > 0)
                {
                    for (int i = 0; i < cr.Count; i++)
                    {
                        CLSReception obj = new CLSReception(cr, i);
                        LST.Add(obj);
                    }
                }
                cr.Close();
                return LST;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return LST;
            }

        }


        /// <summary>
        /// all not delivered
        /// </summary>
        /// <returns></returns>
        public static List<CLSReception> GetAll_NotDelivered()
        {
            List<CLSReception> LST = new List<CLSReception>();
            try
            {
                // Selects receipts the server accepted (ServerID > 0) that have no delivery code
                // yet.
                string Query = "Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID from WebReception1 where ServerID>0 and DeliveryID<=0  order by Date desc";
                Database db = new Database();
                ICursor cr = db.GetRecordCursor(Query);

                if (cr == null)
                    return LST;

                if (cr.ColumnCount > 0 && cr.Count > 0)
                {
                    for (int i = 0; i < cr.Count; i++)
                    {
                        CLSReception obj = new CLSReception(cr, i);
                        LST.Add(obj);
                    }
                }
                cr.Close();
                return LST;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return LST;
            }

        }





        /// <summary>
        /// save n db
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // Rejects zero-sum receipts, writes or replaces the header, syncs the linked
            // pre-invoice, then writes the items. The return value is the result of saving the
            // items.
            try
            {
                // The ISTemp getter already reads true in these cases. Setting the stored flag
                // keeps the receipt temporary even after valid IDs are filled in later.
                if (IDCustomer <= 0)
                    ISTemp = true;

                if (IDUser <= 0)
                    this.ISTemp = true;



                // Nothing is written when the items total 0 or less, for example with empty lists.
                // In that case lastSave is not updated.
                if (Sum <= 0)
                    return false;

                string query = "";
                // Doubles single quotes so the text stays inside its SQL literal. A null
                // Description concatenates as an empty string.
                string safeDescription = Description == null ? null : Description.Replace("'", "''");

                // A new record is inserted, then its auto-increment key is read back as max(ID).
                // This assumes no other insert into the table happens in between.
                if (this.ID == 0)
                {
                    // Reading ID2 here may call NextID2, so an unnumbered receipt is stored as
                    // max(ID2)+1. Reading GUID creates the identifier if it is empty, which fixes
                    // it for this row. ISTemp is written in lowercase to match the filter in
                    // GetAll_NotSent2Server.
                    query = "INSERT INTO WebReception1 (ID2,SanadST, SanadNO,Type,IDCustomer,IDUser,Description,Date,status, Sum,GUID,ServerID,ISMovaghat,DeliveryID) values('" + ID2 + "','" + SanadST + "','" + SanadNO + "','" + Type + "','" + IDCustomer + "','" + IDUser + "','" + safeDescription + "','" + Date + "','" + Status + "','" + Sum + "','" + GUID + "','" + ServerID + "','" + ISTemp.ToString().ToLower() + "','" + DeliveryID.ToString().ToLower() + "')";
                    Database db = new Database();
                    db.ExecuteQuery(query);
                    ICursor cr = db.GetRecordCursor("select max(ID) from WebReception1");
                    cr.MoveToFirst();
                    this._ID = cr.GetInt(0);
                    cr.Close();

                    this.lastSave = DateTime.Now;
                }

                else
                {
                    // Replaces the whole row that has the same ID, keeping every column in step
                    // with the object.
                    query = "INSERT OR REPLACE INTO WebReception1 (ID,ID2,SanadST, SanadNO,Type,IDCustomer,IDUser,Description,Date,status, Sum,GUID,ServerID,ISMovaghat,DeliveryID) values('" + ID + "','" + ID2 + "','" + SanadST + "','" + SanadNO + "','" + Type + "','" + IDCustomer + "','" + IDUser + "','" + safeDescription + "','" + Date + "','" + Status + "','" + Sum + "','" + GUID + "','" + ServerID + "','" + ISTemp.ToString().ToLower() + "','" + DeliveryID.ToString().ToLower() +
                        "')";
                    Database db = new Database();
                    db.ExecuteQuery(query);

                    // Removes the stored items for this ID so that SaveReceptionItems writes the
                    // current lists afresh. Its false result does not stop the save.
                    this.DeleteReceptionItems();

                    this.lastSave = DateTime.Now;
                }


                // A final receipt also makes the pre-invoice with the same GUID final, but only
                // when that pre-invoice is still temporary.
                if (!ISTemp)
                {
                    CLSPishFactor pf = new CLSPishFactor(this.GUID);
                    if (pf.ISTemp)
                    {
                        pf.ISTemp = false;
                        pf.Save();
                    }
                }


                return this.SaveReceptionItems();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }

        }

        /// <summary>
        /// Deletes the items of all three kinds for this ID. Any exception is logged and reported
        /// as false.
        /// </summary>
        private bool DeleteReceptionItems()
        {

            try
            {

                CLSReceptionCheck.DeleteByIDSanad(this.ID);
                CLSReceptionHavale.DeleteByIDSanad(this.ID);
                CLSReceptionNaghd.DeleteByIDSanad(this.ID);

                return true;

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Stamps each item with this receipt's ID before saving it, so this must run after the
        /// header has an ID. It stops at the first item that fails, so earlier items stay saved and
        /// later ones are not written.
        /// </summary>
        private bool SaveReceptionItems()
        {

            try
            {
                if (this.ItemsCheck != null)
                {
                    foreach (CLSReceptionCheck item in ItemsCheck)
                    {
                        item.IDSanad = this.ID;
                        if (!item.Save())
                        {
                            return false;
                        }
                    }
                }

                if (this.ItemsHavale != null)
                {
                    foreach (CLSReceptionHavale item in ItemsHavale)
                    {
                        item.IDSanad = this.ID;
                        if (!item.Save())
                        {
                            return false;
                        }
                    }
                }

                if (this.ItemsNaghd != null)
                {
                    foreach (CLSReceptionNaghd item in ItemsNaghd)
                    {
                        item.IDSanad = this.ID;
                        if (!item.Save())
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }
        }

        /// <summary>
        /// sabte sanade daryafty be server ersal mishva --- daryaftha ba esm WebReception dar SERVER zakhire mishvand
        /// </summary>
        /// <returns></returns>
        public bool Send2Server()
        {

            try
            {


                if (this.Sum <= 0)
                    return false;

                if (this.ServerID > 0)
                    return false;

                galtemex.Reception.Reception ws = new galtemex.Reception.Reception();

                // The cookie container keeps the session established by Login2, so it is available
                // for the later Reception_Save_Total call on the same proxy.
                ws.CookieContainer = new System.Net.CookieContainer();
                ws.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Reception);

                galtemex.Reception.WebReception web = new galtemex.Reception.WebReception();

                // SanadNO, SanadST, Type and Statuse are sent as fixed values rather than taken
                // from this object.
                web.date = this.Date;
                web.Description = this.Description;
                web.GUID = this.GUID;
                web.ID2 = this.ID2;
                web.IDCustomer = this.IDCustomer;
                web.IDUser = this.IDUser;
                web.ISRead = false;
                web.Modified = this.Date;
                web.SanadNO = 0;
                web.SanadST = 1;
                web.Statuse = true;
                web.Sum = this.Sum;
                web.Type = 1;
                web.Source = ENSource.Android;

                List<galtemex.Reception.WebReceptionNaghd> lstNaghd = new List<galtemex.Reception.WebReceptionNaghd>();
                List<galtemex.Reception.WebReceptionCheck> lstCheck = new List<galtemex.Reception.WebReceptionCheck>();
                List<galtemex.Reception.WebReceptionHavale> lstHavale = new List<galtemex.Reception.WebReceptionHavale>();
                List<galtemex.Reception.WebSanadDet> lstEnteghal = new List<galtemex.Reception.WebSanadDet>();

                web.Naghd = lstNaghd.ToArray();
                web.Havale = lstHavale.ToArray();
                web.Check = lstCheck.ToArray();
                web.Enteghal = lstEnteghal.ToArray();


                if (this.ItemsNaghd != null)
                {
                    foreach (CLSReceptionNaghd item in ItemsNaghd)
                    {
                        galtemex.Reception.WebReceptionNaghd obj = new galtemex.Reception.WebReceptionNaghd();
                        obj.DateM = item.DateM;
                        obj.Description = item.Description;
                        // Every item is sent with an empty GUID. Only the header carries this
                        // receipt's GUID.
                        obj.GUID = Guid.Empty;
                        obj.IDSanad = item.IDSanad;
                        obj.IDSandogh = item.IDSandogh;
                        obj.Modified = item.Modified;
                        obj.Price = item.Price;
                        lstNaghd.Add(obj);


                    }
                }

                if (this.ItemsCheck != null)
                {
                    foreach (CLSReceptionCheck item in ItemsCheck)
                    {
                        galtemex.Reception.WebReceptionCheck obj = new galtemex.Reception.WebReceptionCheck();
                        obj.Date = item.Date;
                        obj.Description = item.Description;
                        obj.GUID = Guid.Empty;
                        obj.IDSanad = item.IDSanad;


                        obj.BankName = item.BankName;
                        obj.Number = item.Number;
                        obj.HesabNum = item.HesabNum;
                        obj.poshtNomreh = item.PoshtNomreh;
                        obj.Modified = item.Modified;
                        obj.Price = item.Price;
                        // Every check is sent with a fixed status of 1.
                        obj.Status = 1;
                        lstCheck.Add(obj);


                    }
                }

                if (this.ItemsHavale != null)
                {
                    foreach (CLSReceptionHavale item in ItemsHavale)
                    {
                        galtemex.Reception.WebReceptionHavale obj = new galtemex.Reception.WebReceptionHavale();
                        obj.Date = item.Date;
                        obj.Description = item.Description;
                        obj.GUID = Guid.Empty;
                        obj.IDSanad = item.IDSanad;


                        // The local BankID maps to the server field IDBank.
                        obj.IDBank = item.BankID;

                        obj.Number = item.Number;
                        obj.Modified = item.Modified;
                        obj.Price = item.Price;
                        lstHavale.Add(obj);
                    }
                }



                // The filled item lists go as separate arrays. The returned number goes through
                // the ServerID setter, which raises DeliveryStatusChanged when it differs.
                this.ServerID = ws.Reception_Save_Total(web, lstNaghd.ToArray(), lstHavale.ToArray(), lstCheck.ToArray(), lstEnteghal.ToArray());



                // Only a positive result is persisted here, through Save. A zero or negative
                // result stays in memory until the next save.
                if (this.ServerID > 0)
                {
                    this.Save();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }


        }



        /// <summary>
        /// key
        /// </summary>
        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }



        /// <summary>
        /// For IDCustomer 0 or less, GetCust(0) is fetched on every read and not cached. Otherwise
        /// the cached customer is reused until IDCustomer changes.
        /// </summary>
        public CLSCustomerDetail Cus
        {
            get
            {
                if (this.IDCustomer <= 0)
                    return CLSCustomerDetail.GetCust(0);

                if (this._Cus == null || this._Cus.ID != this.IDCustomer)
                    this._Cus = CLSCustomerDetail.GetCust(this.IDCustomer);

                return this._Cus;
            }
        }

        public int ServerID
        {
            get { return this._ServerID; }
            // The new value is stored before ServerST is computed, so the event carries the text
            // for the new state. Assigning the same value raises nothing.
            set
            {
                var val = value;
                var old = this._ServerID;
                this._ServerID = val;
                if (val != old)
                {
                    this.OnDeliveryStatusChanged(new DeliveryStatusChangedEventArgs(this.ServerST, this));
                }
            }
        }
        /// <summary>
        /// jame kole sanad
        /// </summary>
        public decimal Sum
        {
            // Adds ItemsCheck, ItemsNaghd and ItemsHavale. Unlike Sum_Naghs and the others, it
            // does not skip nulls: a null element throws, the exception is caught, and the total
            // reads 0.
            get
            {
                try
                {
                    decimal SUM = 0;

                    if (this.ItemsCheck != null)
                    {
                        foreach (CLSReceptionCheck item in ItemsCheck)
                        {
                            SUM += item.Price;
                        }
                    }

                    if (this.ItemsNaghd != null)
                    {
                        foreach (CLSReceptionNaghd item in ItemsNaghd)
                        {
                            SUM += item.Price;
                        }
                    }

                    if (this.ItemsHavale != null)
                    {
                        foreach (CLSReceptionHavale item in ItemsHavale)
                        {
                            SUM += item.Price;
                        }
                    }


                    return SUM;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// shomare sanad
        /// </summary>
        public int ID2
        {
            // A computed number is not stored, so repeated reads before a save query the database
            // again. An exception returns 0.
            get
            {
                try
                {
                    if (_ID2 <= 0)
                        return NextID2();



                    return _ID2;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return 0;
                }
            }
            set
            {
                _ID2 = value;
            }

        }


        /// <summary>
        /// noe sanad daryaft
        /// </summary>
        /// <returns></returns>
        public short SanadST
        {
            get
            {
                return _SanadST;
            }
            set
            {
                this._SanadST = value;
            }
        }

        /// <summary>
        /// shomare sanad
        /// </summary>
        /// <returns></returns>
        public  int SanadNO
        {
            get { return this._SanadNO; }
            set { this._SanadNO = value; }
        }

        /// <summary>
        /// noe sanad
        /// </summary>
        /// <returns></returns>
        public short Type
        {
            get { return this._Type; }
            set { this._Type = value; }
        }

        /// <summary>
        /// key hesab ferostande
        /// </summary>
        /// <returns></returns>
        public int IDCustomer
        {
            get { return this._IDCustomer; }
            set { this._IDCustomer = value; }
        }

        /// <summary>
        /// key karbar
        /// </summary>
        /// <returns></returns>
        public short IDUser
        {
            get { return this._IDUser; }
            set { this._IDUser = value; }
        }


        public CLSCustomerDetail CustomerInfo
        {
            // Fetched on every read without caching, passing IDCustomer as is, even when it is 0
            // or less.
            get
            {
                return CLSCustomerDetail.GetCust(this._IDCustomer);
            }
        }
        //dat shamsi
        public string DateSH
        {
            get
            {
                // Converts Date into the DateSH text used by PrintStyle.
                PersianCalendar pc = new PersianCalendar(this.Date);

                return pc.DateSH;

            }
        }


        /// <summary>
        /// shrh sanad
        /// </summary>
        /// <returns></returns>
        public string Description
        {
            get { return _Description; }
            // Every assignment, including the one from LoadData, passes through Text.FixString.
            set { this._Description = Text.FixString(value); }
        }
        /// <summary>
        /// tarikh
        /// </summary>
        /// <returns></returns>
        public DateTime Date
        {
            get
            {

                return this._Date;
            }
            set { this._Date = value; }
        }

        /// <summary>
        /// vaziat in++falseواقعی  -   true ابطال شده.
        /// </summary>
        /// <returns></returns>
        public bool Status
        {
            get { return this._status; }
            set { this._status = value; }
        }


        /// <summary>
        /// moaghat ya vagheie
        /// </summary>
        public bool ISTemp
        {
            // Forced to true when the customer or user is missing or the total is out of range.
            // For example, IDCustomer 12, IDUser 3 and Sum 10,000,000,000 read true, while Sum
            // 5,000 returns the stored flag.
            get
            {

                if (this.IDCustomer <= 0 || this.IDUser <= 0 || this.Sum <= 0 || this.Sum > 9999999999)
                    return true;

                return _ISMovaghat;
            }
            set
            {
                // Compares against the stored flag, not the getter result, so a change can raise
                // the event while the getter still reads true.
                var val = value;
                var old = this._ISMovaghat;
                this._ISMovaghat = val;
                if (val != old)
                {
                    this.OnDeliveryStatusChanged(new DeliveryStatusChangedEventArgs(this.ServerST, this));
                }
            }
        }

        /// <summary>
        /// شعاره منحصر به فرد 
        /// کلید فاکتور ارسالی از ارتباط برخط
        /// </summary>
        public Guid GUID
        {
            // Created on first read and kept, so the first Save stores a stable identifier. That
            // identifier then links this receipt to its pre-invoice.
            get
            {
                if (this._GUID == Guid.Empty)
                {
                    this._GUID = Guid.NewGuid();

                }
                return this._GUID;
            }
            set { this._GUID = value; }
        }

        /// <summary>
        /// code tahvil dar server
        /// </summary>
        public int DeliveryID
        {
            get
            {
                return this._DeliveryID;
            }
            // Raises DeliveryStatusChanged only when the code actually changes.
            set
            {
                var val = value;
                var old = this._DeliveryID;
                this._DeliveryID = val;
                if (val != old)
                {
                    this.OnDeliveryStatusChanged(new DeliveryStatusChangedEventArgs(this.ServerST, this));
                }
            }
        }


        /// <summary>
        /// The caller builds the arguments, including ServerST, before this runs, whether or not
        /// any handler is attached.
        /// </summary>
        private void OnDeliveryStatusChanged(DeliveryStatusChangedEventArgs e)
        {
            this.DeliveryStatusChanged?.Invoke(this, e);
        }




        /// <summary>
        /// pishnahade shomare comon +1
        /// </summary>
        /// <returns></returns>
        public static int NextID2()
        {
            // Proposes max(ID2)+1 from the table. If the table holds no number yet, it falls back
            // to the per-account setting. An exception returns 0.
            try
            {
                Database db = new Database();
                ICursor cr = db.GetRecordCursor("select max(ID2) from WebReception1 ");
                cr.MoveToFirst();

                int res = 0;
                // max over an empty table yields NULL, which is checked here so that res stays 0.
                if (!cr.IsNull(0))
                {

                    res = cr.GetInt(0);
                }


                // With no stored numbers, the setting keyed by Rec_NO_U_ and the account ID seeds
                // the sequence. A value of 57 gives 58, and an empty or non-numeric value gives 1.
                if (res == 0)
                {
                    var parameters = ("Rec_NO_U_" + LoginInfo.GetUserAccID());

                    string s = new CLSSetting(parameters).Value;
                    if (s == null || s == "")
                        return 1;

                    if (!Int32.TryParse(s, out res))
                        return 1;

                    return res + 1;
                }

                res++;
                cr.Close();

                return res;



            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return 0;
            }
        }


        /// <summary>
        /// serialization
        /// </summary>
        /// <returns></returns>
        public string ToXML()
        {
            // XmlSerializer relies on the parameterless constructor and writes public read/write
            // fields and properties. Read-only values such as Sum and ServerST are left out. Any
            // exception returns an empty string.
            try
            {
                XmlSerializer objSerializer = new XmlSerializer(typeof(CLSReception));
                System.IO.StringWriter objStringWriter = new System.IO.StringWriter();
                objSerializer.Serialize(objStringWriter, this);

                return objStringWriter.ToString();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return "";
            }
        }



        /// <summary>
        /// deserialization
        /// </summary>
        /// <param name="XML"></param>
        /// <returns></returns>
        public static CLSReception FromXML(string XML)
        {
            try
            {
                // Null or empty input returns a fresh default instance, which is also the result
                // of any failed parse.
                if (XML == null || XML == "")
                    return new CLSReception();


                CLSReception entity = new CLSReception();
                XmlSerializer objSerializer = new XmlSerializer(typeof(CLSReception));
                StringReader objStringReader = new StringReader(XML);
                entity = (CLSReception)objSerializer.Deserialize(objStringReader);
                return entity;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return new CLSReception();
            }
        }


        /// <summary>
        /// An unsaved record is saved at once. A saved record is saved again when the Minutes
        /// component of the time since lastSave is non-zero. For example, 30 seconds gives 0 and is
        /// skipped, while 2 minutes gives 2 and saves.
        /// </summary>
        public void AutoSaveOnThread()
        {
            try
            {
                if (this.ID <= 0)
                {
                    this.Save();
                    return;
                }

                if (Math.Abs(DateTime.Now.Subtract(this.lastSave).Minutes) > 0)
                {
                    this.Save();
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }



        #region PrintStyle


        /// <summary>
        /// Fills the configured template's placeholders with the header and customer data, then
        /// expands the row block once per item. An empty template stays empty.
        /// </summary>
        public string PrintStyle()
        {
            var txt = this._PrintStyle;

            // For an unsaved receipt, ID2 may come from NextID2 and so print the next free number.
            txt = Printer.SetParameter_String("NO", ID2.ToString(), txt);
            txt = Printer.SetParameter_String("Date", DateSH, txt);
            txt = Printer.SetParameter_String("Time", CLSPishFactor.TimeForPrint(_Date), txt);
            txt = Printer.SetParameter_String("CodeCus", this.Cus.Code, txt);
            txt = Printer.SetParameter_String("CusName", this.Cus.FullName, txt);
            txt = Printer.SetParameter_String("Tel1", this.Cus.Tel1, txt);
            txt = Printer.SetParameter_String("Tel2", this.Cus.Tel2, txt);
            txt = Printer.SetParameter_String("Fax", this.Cus.FAX, txt);
            txt = Printer.SetParameter_String("Fax", this.Cus.FAX, txt);
            txt = Printer.SetParameter_String("Mob1", this.Cus.MOB1, txt);
            txt = Printer.SetParameter_String("Mob2", this.Cus.Mob2, txt);
            txt = Printer.SetParameter_String("Add1", this.Cus.ADD1, txt);
            txt = Printer.SetParameter_String("Add2", this.Cus.ADD2, txt);
            // AfterAccount, BeforeAccount and CurrentAccount all receive the same Cus.Account
            // value.
            txt = Printer.SetParameter_Decimal("AfterAccount", this.Cus.Account, txt);
            txt = Printer.SetParameter_Decimal("BeforeAccount", this.Cus.Account, txt);
            txt = Printer.SetParameter_Decimal("CurrentAccount", this.Cus.Account, txt);
            txt = Printer.SetParameter_Decimal("SumKhadamat", 0, txt);
            txt = Printer.SetParameter_Decimal("TotalSum", this.Sum, txt);


            txt = this.SetParameters_Aghlam(txt);

            return txt;
        }

        /// <summary>
        /// Takes the text between the ROW tags as a per-item row template. It builds one row per
        /// item, in the order ItemsCheck, ItemsNaghd, ItemsHavale, joins the rows with newlines and
        /// replaces the whole tagged block. When the matched text is null or blank, the data is
        /// returned unchanged.
        /// </summary>
        private string SetParameters_Aghlam(string Data)
        {
            string Result = "";

            // The pattern accepts only the listed box-drawing characters, ASCII letters, digits, a
            // few symbols and whitespace inside the block. A block containing other characters
            // does not match.
            var rgx_ROW = new CLSRegex(Data, "<ROW>[░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></\r\n ]*</ROW>");
            string Row_Inner = rgx_ROW.SuccessfullMatche.Replace("<ROW>", "").Replace("</ROW>", "");
            string Row_Replace = rgx_ROW.SuccessfullMatche;


            // Numbering continues across all three lists. Two checks and one ItemsNaghd entry are
            // numbered 1, 2 and 3.
            short radif = 1;


            if (this.ItemsCheck != null && this.ItemsCheck.Count > 0)
            {
                foreach (CLSReceptionCheck item in this.ItemsCheck)
                {
                    string txt = Row_Inner;


                    txt = Printer.SetParameter_String("Radif", radif.ToString(), txt);
                    txt = Printer.SetParameter_String("RowDesc", item.AutoDesc, txt);
                    txt = Printer.SetParameter_Decimal("RowSum", item.Price, txt);

                    // The first row goes in without a leading newline, and each later row is
                    // prefixed by one.
                    if (Result.Trim() == "")
                        Result = txt;
                    else
                        Result += "\n" + txt;

                    radif++;
                }
            }


            if (this.ItemsNaghd != null && this.ItemsNaghd.Count > 0)
            {
                foreach (CLSReceptionNaghd item in this.ItemsNaghd)
                {
                    string txt = Row_Inner;


                    txt = Printer.SetParameter_String("Radif", radif.ToString(), txt);
                    txt = Printer.SetParameter_String("RowDesc", item.AutoRowDesc, txt);
                    txt = Printer.SetParameter_Decimal("RowSum", item.Price, txt);

                    if (Result.Trim() == "")
                        Result = txt;
                    else
                        Result += "\n" + txt;

                    radif++;
                }
            }

            if (this.ItemsHavale != null && this.ItemsHavale.Count > 0)
            {
                foreach (CLSReceptionHavale item in this.ItemsHavale)
                {
                    string txt = Row_Inner;


                    txt = Printer.SetParameter_String("Radif", radif.ToString(), txt);
                    txt = Printer.SetParameter_String("RowDesc", item.AutoDesc, txt);
                    txt = Printer.SetParameter_Decimal("RowSum", item.Price, txt);

                    if (Result.Trim() == "")
                        Result = txt;
                    else
                        Result += "\n" + txt;

                    radif++;
                }
            }

            if (Row_Replace != null && Row_Replace.Trim() != "")
                return Data.Replace(Row_Replace, Result);
            else
                return Data;
        }




        /// <summary>
        /// Looks up the per-user template first, under Host_Reception_Android_UT plus
        /// Department_UserID, for example with suffix 4. If that is blank, it falls back to the
        /// shared Host_Reception_Android setting.
        /// </summary>
        private string _PrintStyle
        {
            get
            {

                string txt = new CLSSetting("Host_Reception_Android_UT" + LoginInfo.Department_UserID).Value;

                if (txt.Trim() == "")
                    txt = new CLSSetting("Host_Reception_Android").Value;

                if (txt.Trim() != "")
                    return txt;


                return "";



            }
        }



        #endregion

        /// <summary>
        /// Nested in this class. Handlers receive this receipt as the sender and ServerST inside
        /// the arguments.
        /// </summary>
        public delegate void DeliveryStatusChangedEventHandler(object sender, DeliveryStatusChangedEventArgs e);

    }
}
