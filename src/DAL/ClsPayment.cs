/*
 * Keeps payment records in the local WebPayment table together with their child item lists, and
 * uploads unsent records to a remote web service. Records are read one at a time by ID or as lists
 * through fixed SELECT statements, and LoadData(cursor) depends on their column order. Each loaded
 * record then fetches its CheckSh, Naghd and Havale items by its ID. Save writes the header row
 * first and then rewrites the child items under that row's ID, so a header needs a row ID before
 * its items can be linked. Send2Server logs in and uploads the header with its items; when the
 * server returns a positive ID it saves again, so the record leaves the unsent query. Sum is
 * computed from the item lists rather than read back, and IsTemporary, Id2 and Guid derive or
 * lazily create their values when read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using Android.Content;
using Firebase.Crash;
using IXRIVAN.Classes;
using IXRIVAN.galtemex.Payment;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// Header fields such as Date, Type, IdCustomer, IdUser, SanadStatus and Description are not
    /// declared here; they come through WebPardakht, the same type Send2Server builds for upload.
    /// </summary>
    internal class ClsPayment:WebPardakht
    {
        public const string TableName = "WebPayment";
        /// <summary>
        /// Sum is kept as text and IsMovaghat as the strings true/false. ServerID and DeliveryID
        /// hold the upload and delivery state that the queries below filter on.
        /// </summary>
        public const string CreateTableQuery = @"CREATE TABLE IF NOT EXISTS WebPayment (ID INTEGER PRIMARY KEY AUTOINCREMENT,"+
                                                "ID2 INTEGER,"+
                                                "SanadSt VARCHAR, "+
                                                "SanadNo INTEGER,"+
                                                "Type VARCHAR,"+
                                                "IDCustomer INTEGER,"+
                                                "IDUser INTEGER ,"+
                                                "Description VARCHAR,"+
                                                "Date VARCHAR, "+
                                                "Sum VARCHAR,"+
                                                "GUID VARCHAR,"+
                                                "ServerID INTEGER,"+
                                                "IsMovaghat VARCHAR,"+
                                                "DeliveryID INTEGER);";
        /// <summary>
        /// Every SELECT lists the same fourteen columns in the same order because LoadData(cursor)
        /// reads them by index. Adding or reordering a column needs the same change in all five
        /// queries and in LoadData.
        /// </summary>
        private const string SelectById = "SELECT ID,ID2,SanadSt,SanadNo,Type,IDCustomer, IDUser,Description,Date,Sum,GUID,ServerId,IsMovaghat,DeliveryID FROM " + TableName+" WHERE ID={0}";
        private const string SelectAll = "SELECT ID,ID2,SanadSt,SanadNo,Type,IDCustomer, IDUser,Description,Date,Sum,GUID,ServerId,IsMovaghat,DeliveryID FROM " + TableName;
        /// <summary>
        /// string.Format inserts the type as a bare number, so the short passed by GetAll(short)
        /// needs no quoting.
        /// </summary>
        private const string SelectAllByType = "SELECT ID,ID2,SanadSt,SanadNo,Type,IDCustomer, IDUser,Description,Date,Sum,GUID,ServerId,IsMovaghat,DeliveryID FROM " + TableName + " WHERE Type={0}";
        /// <summary>
        /// Unsent means no positive server ID yet, above the -100000 cutoff and not temporary.
        /// ServerSt treats -10000 and below as a send error, so values from -99999 to -10000 still
        /// count as unsent here.
        /// </summary>
        private const string SelectNonSent = "SELECT ID,ID2,SanadSt,SanadNo,Type,IDCustomer,IDUser,Description,Date,Sum,GUID,ServerId,IsMovaghat,DeliveryID FROM " + TableName + " WHERE ServerID<=0 and ServerID>-100000 and IsMovaghat<>'true' order by Date desc";
        /// <summary>
        /// Selects rows the server accepted (positive ServerID) that do not yet have a positive
        /// DeliveryID.
        /// </summary>
        private const string SelectNotDelivered = "SELECT ID,ID2,SanadSt,SanadNo,Type,IDCustomer,IDUser,Description,Date,Sum,GUID,ServerID,IsMovaghat,DeliveryID FROM " + TableName + " WHERE ServerID>0 AND DeliveryID<=0 ORDER by Date desc";
        /// <summary>
        /// Holds the stored temporary flag; the IsTemporary getter can override it to true.
        /// </summary>
        private bool _isTemporary;
        private Guid _guid;
        private int _id2;
        /// <summary>
        /// Reads true whenever the record cannot be final, whatever was stored. For example,
        /// IdCustomer 5, IdUser 2 and Sum 0 gives true because Sum &lt;= 0. The stored flag is
        /// returned only when every check passes, so setting false has no effect on an incomplete
        /// record.
        /// </summary>
        public bool IsTemporary
        {
            get
            {
                if (IdCustomer <=0 || IdUser <=0 || Sum <=0 || Sum >9999999999) 
                    return true;
                return _isTemporary;
            }
            set => _isTemporary = value;
        }

        public Guid Guid
        {
            get
            {
                // The Guid is created lazily on first read and then kept. Save writes it,
                // Send2Server sends it and Save uses it to find the ClsPishFactor, and all three
                // see the same value for the object's lifetime. An Empty value set by LoadData is
                // replaced the same way.
                if (_guid == Guid.Empty) _guid = Guid.NewGuid();
                return _guid;
            }
            set => _guid = value;
        }

        /// <summary>
        /// Stays zero or negative until the server accepts the record; SelectNonSent and ServerSt
        /// define how negative values are read.
        /// </summary>
        public int ServerId { get; set; }

        /// <summary>
        /// Becomes positive once the record is delivered; SelectNotDelivered and ServerSt test it.
        /// </summary>
        public int DeliveryId { get; set; }

        /// <summary>
        /// Only ItemsCheckSh, ItemsNaghd and ItemsHavale are loaded, saved locally, summed into Sum
        /// and printed. ItemsCheckM is only sent by Send2Server and listed by AllItems.
        /// </summary>
        public List<ClsPaymentNaghd> ItemsNaghd = new List<ClsPaymentNaghd>();
        public List<ClsPaymentCheckSh> ItemsCheckSh = new List<ClsPaymentCheckSh>();
        public List<ClsPaymentCheckM> ItemsCheckM = new List<ClsPaymentCheckM>();
        public List<ClsPaymentHavale> ItemsHavale = new List<ClsPaymentHavale>();
        private ClsHesabTree _hesab;
        public ClsHesabTree Hesab
        {
            get
            {
                // Rebuilt on every read while IdCustomer is non-zero. With IdCustomer 0 the last
                // built value, or null, is returned, and callers such as GetPrintStyle must
                // allow for null.
                if (IdCustomer !=0)
                    _hesab = new ClsHesabTree((HesabTypes)Type, IdCustomer);
                return _hesab;
            }
        }
                
        /// <summary>
        /// Starts 100 minutes in the past, so the first AutoSaveOnThread check on a stored record
        /// sees a non-zero gap.
        /// </summary>
        private DateTime _lastSave = DateTime.Now.AddMinutes(-100);
        /// <summary>
        /// Builds a new unsaved record. ID stays 0, so Save inserts it, and it starts out
        /// temporary.
        /// </summary>
        public ClsPayment()
        {
            Date = DateTime.Now;
            SanadStatus = 1;
            Description = "";
            _isTemporary = true;
        }
        /// <summary>
        /// Loads one record and its child items. If the row is missing, LoadData fills in defaults
        /// and the item queries run with ID left unchanged. Any exception is logged and reported,
        /// leaving a partly filled object rather than throwing.
        /// </summary>
        public ClsPayment(int id)
        {
            try
            {
                LoadData(id);
                ItemsCheckSh = ClsPaymentCheckSh.GetByPaymentId(ID);
                ItemsNaghd = ClsPaymentNaghd.GetByPaymentId(ID);
                ItemsHavale = ClsPaymentHavale.GetByPaymentId(ID);
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }
        }
        /// <summary>
        /// The GetAll methods call this with a cursor already on a row. It reads that row and then
        /// queries the child items, so each row costs three more queries.
        /// </summary>
        private ClsPayment(Android.Database.ICursor cr)
        {
            try
            {
                LoadData(cr);
                ItemsCheckSh = ClsPaymentCheckSh.GetByPaymentId(ID);
                ItemsNaghd = ClsPaymentNaghd.GetByPaymentId(ID);
                ItemsHavale = ClsPaymentHavale.GetByPaymentId(ID);
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }
        }
        /// <summary>
        /// Reads the row with this ID and closes the cursor. When there is no row, it sets the same
        /// defaults as the parameterless constructor.
        /// </summary>
        private void LoadData(int id)
        {
            var sql = string.Format(SelectById, id);
            try
            {
                var cr = Database.GetRecordCursor(sql);
                if (cr != null && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    LoadData(cr);
                    cr.Close();
                    cr?.Dispose();
                }
                else
                {
                    Date = DateTime.Now;
                    SanadStatus = 1;
                    Description = "";
                    _isTemporary = true;
                }
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }
        }
        /// <summary>
        /// Reads by column index in the order of the SELECT constants. Column 9 (Sum) is skipped
        /// because Sum is computed from the items. SanadSt, Type and IDUser are stored as text and
        /// parsed with short.Parse, which throws on non-numeric text.
        /// </summary>
        private void LoadData(Android.Database.ICursor cr)
        {
            if (cr != null)
            {
                ID = cr.GetInt(0);
                Id2 = cr.GetInt(1);
                SanadStatus = short.Parse(cr.GetString(2));
                SanadNo = cr.GetInt(3);
                Type = short.Parse(cr.GetString(4));
                IdCustomer = cr.GetInt(5);
                IdUser = short.Parse(cr.GetString(6));
                Description = cr.GetString(7);
                // A date that fails to parse leaves date at DateTime.MinValue, and that value is
                // assigned. Save writes Date with ToString() and this reads it with TryParse, both
                // in the current culture, so the round trip holds only while the culture stays the
                // same.
                DateTime.TryParse(cr.GetString(8), out DateTime date);
                Date = date;
                // An unreadable GUID gives Guid.Empty, so the Guid getter then creates a new one.
                Guid.TryParse(cr.GetString(10), out Guid guid);
                Guid = guid;
                ServerId = cr.GetInt(11);
                // IsMovaghat holds "true"/"false" (Save writes it lowercase); any other text throws here
                // and the remaining fields stay unset.
                IsTemporary = bool.Parse(cr.GetString(12));
                DeliveryId = cr.GetInt(13);
            }
        }

        /// <summary>
        /// Returns every stored record in table order. An empty table or a failing query gives an
        /// empty list, never null.
        /// </summary>
        public static List<ClsPayment> GetAll()
        {
            var sql = SelectAll;
            var ls = new List<ClsPayment>();
            try
            {
                var cr = Database.GetRecordCursor(sql);
                if (cr != null && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    do
                    {
                        ls.Add(new ClsPayment(cr));
                    } while (cr.MoveToNext());
                    cr.Close();
                    cr?.Dispose();
                }
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }

            return ls;
        }
        /// <summary>
        /// Works like GetAll() but returns only rows with the given Type value.
        /// </summary>
        public static List<ClsPayment> GetAll(short type)
        {
            var sql = string.Format(SelectAllByType,type);
            var ls = new List<ClsPayment>();
            try
            {
                var cr = Database.GetRecordCursor(sql);
                if (cr != null && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    do
                    {
                        ls.Add(new ClsPayment(cr));
                    } while (cr.MoveToNext());
                    cr.Close();
                    cr?.Dispose();
                }
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }

            return ls;
        }
        /// <summary>
        /// Returns the records for the upload pass, newest Date first. Date is stored as text, so
        /// this is string order. An error gives an empty or partial list.
        /// </summary>
        public static List<ClsPayment> GetAll_NotSent2Server()
        {
            var ls = new List<ClsPayment>();
            try
            {
                var sql = SelectNonSent;
                var cr = Database.GetRecordCursor(sql);
                if (cr != null && cr.ColumnCount > 0 && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    do
                    {
                        ls.Add(new ClsPayment(cr));
                    } while (cr.MoveToNext());
                }
                cr?.Close();
                cr?.Dispose();
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }
            return ls;
        }
        /// <summary>
        /// Returns records that were sent but not yet delivered, ordered the same way as
        /// GetAll_NotSent2Server.
        /// </summary>
        public static List<ClsPayment> GetAll_NotDelivered()
        {
            var ls = new List<ClsPayment>();
            try
            {
                var sql = SelectNotDelivered;
                var cr = Database.GetRecordCursor(sql);
                if (cr != null && cr.ColumnCount > 0 && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    do
                    {
                        ls.Add(new ClsPayment(cr));
                    } while (cr.MoveToNext());
                }
                cr?.Close();
                cr?.Dispose();
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }
            return ls;
        }

        /// <summary>
        /// Writes the header row, then replaces its child items, and returns whether every child
        /// saved. A record with Sum &lt;= 0 is not written at all and returns false.
        /// </summary>
        public bool Save()
        {
            bool re;
            try
            {
                // These lines only set the stored flag; the IsTemporary getter already reports
                // true in the same cases.
                if (IdCustomer <= 0) IsTemporary = true;
                if (IdUser <= 0) IsTemporary = true;
                if (Sum <= 0) return false;

                var cv = new ContentValues();
                cv.Put("ID2", Id2);
                cv.Put("SanadSt", SanadStatus);
                cv.Put("SanadNo", SanadNo);
                cv.Put("Type", Type);
                cv.Put("IDCustomer", IdCustomer);
                cv.Put("IDUser", IdUser);
                cv.Put("Description", Description);
                cv.Put("Date", Date.ToString());
                cv.Put("Sum", Sum.ToString());
                cv.Put("GUID", Guid.ToString());
                cv.Put("ServerID", ServerId);
                cv.Put("IsMovaghat", IsTemporary.ToString().ToLower()); // lowercase, as GetAll_NotSent2Server compares it
                cv.Put("DeliveryID", DeliveryId);
                // A new record is inserted and takes its row ID from the insert, and the child
                // items then use that ID as PaymentId. An existing record is replaced by ID, and
                // its old items are deleted before SavePaymentItems writes the current lists under
                // the same ID.
                if (ID == 0)
                {
                    ID = (int)Database.Insert(TableName, cv);
                }
                else
                {
                    cv.Put("ID", ID);
                    Database.InsertOrReplace(TableName, cv);
                    DeletePaymentItems();
                }
                // Once the payment is final, the ClsPishFactor with the same Guid is marked
                // non-temporary as well. It is saved only if it was still temporary.
                if (!IsTemporary)
                {
                    var pf = new ClsPishFactor(Guid);
                    if (pf.IsTemp)
                    {
                        pf.IsTemp = false;
                        pf.Save();
                    }
                }
                // Save returns the child-item result. The header row is already written even when
                // this returns false.
                re = SavePaymentItems();
                
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
                re = false;
            }
            return re;
        }
        /// <summary>
        /// Runs Save on a thread-pool thread; the result and the error handling are those of Save.
        /// </summary>
        public async Task<bool> SaveAsync()
        {
           return await Task.Run(() => Save());
           
        }
        
        /// <summary>
        /// Stamps each item with the header ID and saves the CheckSh items, then Havale, then
        /// Naghd. The first failure stops the work and returns false; items saved before it stay
        /// saved and later ones are not saved.
        /// </summary>
        private bool SavePaymentItems()
        {
            try
            {
                
                    if (ItemsCheckSh != null)
                        foreach (var itemMaster in ItemsCheckSh)
                        {
                            itemMaster.PaymentId = ID;
                            if (!itemMaster.Save())
                            {
                                return false;
                            }
                        }
                    if (ItemsHavale != null)
                        foreach (var itemMaster in ItemsHavale)
                        {
                            itemMaster.PaymentId = ID;
                            if (!itemMaster.Save())
                            {
                                return false;
                            }
                        }
                    if (ItemsNaghd != null)
                        foreach (var itemMaster in ItemsNaghd)
                        {
                            itemMaster.PaymentId = ID;
                            if (!itemMaster.Save())
                            {
                                return false;
                            }
                        }
                    return true;
                }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
                return false;
            }
        }
        /// <summary>
        /// Removes all three child kinds for this ID. Save calls it without checking the returned
        /// flag.
        /// </summary>
        private bool DeletePaymentItems()
        {
            bool b = false;
            try
            {
                ClsPaymentCheckSh.DeleteByPaymentId(ID);
                ClsPaymentHavale.DeleteByPaymentId(ID);
                ClsPaymentNaghd.DeleteByPaymentId(ID);
                b = true;
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }
            return b;
        }
        /// <summary>
        /// Uploads an unsent record. It returns false without contacting the server when Sum &lt;=
        /// 0 or when ServerId is already positive.
        /// </summary>
        public bool Send2Server()
        {
            try
            {
                if (Sum <= 0)
                    return false;
                if (ServerId > 0)
                    return false;
                var ws = new Pardakht();
                // A new CookieContainer on the client lets the session set by Login2 go along with
                // the later Pardakht_Save call on the same client.
                ws.CookieContainer = new CookieContainer();
                var lfOk = ws.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionPayment);
                if (!lfOk) return false;

                // The upload header takes this record's own values, except that SanadNo,
                // SanadStatus and Status are fixed and Modified and DateSabt are set to the send
                // time.
                var mstr = new WebPardakht
                {
                    Date = Date,
                    Description = Description,
                    Guid = Guid,
                    Id2 = Id2,
                    IdCustomer = IdCustomer,
                    IdUser = IdUser,
                    ISRead = false,
                    Modified = DateTime.Now,
                    SanadNo = 0,
                    SanadStatus = 1,
                    Status = 0,
                    Sum = Sum,
                    Type = Type,
                    Source = ENSource.Android,
                    DateSabt = DateTime.Now,
                    HddSerial = "",
                    LkSerial = "",
                    Ip = "",
                    AndroidIme = "",
                };
                //تعریف آرایه ها " برای آنکه حتما مقدار داشته باشند - " حتی تعدادشان صفر باشد

                //تمام 5 نوع پرداخت و دریافت
                var naghd = new List<WebPardakhtNaghd>();
                var chsh = new List<webPardakhtCheckSh>();
                var chm = new List<WebPardakhtCheckM>();
                var poz = new List<WebPardakhtBank>();
                var enteghal = new List<WebSanadDet>();
                // These arrays are made while the lists are still empty. The filled lists are
                // turned into new arrays when Pardakht_Save is called below.
                mstr.Naghd = naghd.ToArray();
                mstr.Bank = poz.ToArray();
                mstr.CheckSh = chsh.ToArray();
                mstr.CheckM = chm.ToArray();
                mstr.Enteghal = enteghal.ToArray();
                //افزودن آیتم های نگد
                if (ItemsNaghd != null)
                {
                    foreach (var itm in ItemsNaghd)
                    {
                        var itmm = new WebPardakhtNaghd
                        {
                            Description = itm.Description,
                            IdSandogh = itm.IdSandogh,
                            Modified = DateTime.Now,
                            Price = itm.Price,
                        };
                        naghd.Add(itmm);
                    }
                }
                //افزودن چک 
                if (ItemsCheckSh != null)
                {
                    foreach (var itm in ItemsCheckSh)
                    {
                        var itmm = new webPardakhtCheckSh
                        {
                            DateSaresid = itm.DateSaresid,
                            Description = itm.Description,
                            Number = itm.Number,
                            Modified = DateTime.Now,
                            Price = itm.Price,
                            Status = 1,
                            IDbank = itm.IDbank,
                            Guid = itm.Guid
                        };
                        chsh.Add(itmm);
                    }
                }
                //افزودن چک متفرقه
                if (ItemsCheckM != null)
                {
                    foreach (var itm in ItemsCheckM)
                    {
                        // IdSanad takes the item's PaymentId, which is the local header ID.
                        var itmm = new WebPardakhtCheckM
                        {
                            Description = itm.Description,
                            IdSanad = itm.PaymentId,
                            IdCheck = itm.IdCheck,
                            Modified = DateTime.Now,
                        };
                        chm.Add(itmm);
                    }
                }
                //افزودن حواله
                if (ItemsHavale != null)
                {
                    foreach (var itm in ItemsHavale)
                    {
                        var itmm = new WebPardakhtBank
                        {
                            DateM = itm.DateM,
                            Description = itm.Description,
                            PardakhtId = itm.PaymentId,
                            BankId = itm.BankId,
                            Number = itm.Number,
                            Modified = DateTime.Now,
                            Price = itm.Price,
                        };
                        poz.Add(itmm);
                    }
                }
                // The server's answer becomes ServerId. A positive value is persisted by Save so
                // the record leaves SelectNonSent; Save's own result is not checked, so the method
                // returns true once the server accepts. Any other value stays only in memory, and
                // the method returns false.
                ServerId = ws.Pardakht_Save(mstr, chm.ToArray(), chsh.ToArray(), naghd.ToArray(), poz.ToArray());
                if (ServerId > 0)
                {
                    Save();
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
                return false;
            }
        }
        /// <summary>
        /// Returns the next local document number: the highest ID2 in the table plus one, so 41
        /// gives 42. With no rows, or a maximum of 0, it falls back to the per-user setting
        /// Payment_NO_U_ plus the account ID; a stored 17 gives 18, and a missing or non-numeric
        /// value gives 1. Any exception returns 0, which the Id2 getter treats as unset and retries
        /// on its next read.
        /// </summary>
        public static int NextId2()
        {
            try
            {
                var cr = Database.GetRecordCursor("SELECT MAX(ID2) FROM WebPayment");
                cr.MoveToFirst();
                var no = 0;
                if (!cr.IsNull(0))
                {
                    no = cr.GetInt(0);
                }

                if (no == 0)
                {
                    int id = LoginInfo.GetUserAccId();
                    var sn = new ClsSetting("Payment_NO_U_" + id.ToString()).Value;
                    if (string.IsNullOrEmpty(sn)) return 1;
                    if (!int.TryParse(sn, out no)) return 1;
                    return no + 1;
                }

                no++;
                cr?.Close();
                cr?.Dispose();
                return no;
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
                return 0;
            }
        }
        /// <summary>
        /// Fills the print template from PrintStyle, header placeholders first and then the
        /// repeated item block through SetParameters_Aghlam. AfterAccount, BeforeAccount and
        /// CurrentAccount all get the same Hesab.Account value. Each Hesab read builds a new
        /// ClsHesabTree while IdCustomer is non-zero.
        /// </summary>
        public string GetPrintStyle()
        {
            string s = PrintStyle;
            s = Printer.SetParameter_String("NO", Id2.ToString(), s);
            s = Printer.SetParameter_String("Date", DateSh, s);
            s = Printer.SetParameter_String("Time", ClsPishFactor.TimeForPrint(Date), s);
            // Hesab is null when IdCustomer is 0; the customer fields then print empty and the
            // balances as zero.
            s = Printer.SetParameter_String("CodeCus", Convert.ToString(Hesab?.Code), s);
            s = Printer.SetParameter_String("CusName", Convert.ToString(Hesab?.Name), s);
            s = Printer.SetParameter_Decimal("AfterAccount", Hesab?.Account ?? 0, s);
            s = Printer.SetParameter_Decimal("BeforeAccount", Hesab?.Account ?? 0, s);
            s = Printer.SetParameter_Decimal("CurrentAccount", Hesab?.Account ?? 0, s);
            s = Printer.SetParameter_Decimal("TotalSum", Sum, s);
            s = Printer.SetParameter_Decimal("Sum_Naghd", SumNaghd, s);
            s = Printer.SetParameter_Decimal("Sum_Check", SumCheckSh, s);
            s = Printer.SetParameter_Decimal("Sum_Havale", SumHavale, s);
            s = SetParameters_Aghlam(s);
            return s;
        }
        /// <summary>
        /// Takes the block matched by the &lt;ROW&gt; pattern, uses its inner text as a row
        /// template and replaces the whole block with one filled row per item. Rows are numbered
        /// from 1 across CheckSh, then Naghd, then Havale, so two CheckSh items and one Naghd item
        /// give Radif 1, 2 and 3, joined by newlines.
        /// </summary>
        private string SetParameters_Aghlam(string data)
        {
            var ls = "";
            // Inside the block the pattern allows only box-drawing and block characters, ASCII
            // letters, digits, a few punctuation marks, spaces and line breaks. Any other
            // character there stops the block from matching.
            var rex = new CLSRegex(data, "<ROW>[░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></\r\n ]*</ROW>");
            var row = rex.SuccessfullMatch.Replace("<ROW>", "").Replace("</ROW>", "");
            var src = rex.SuccessfullMatch;
            short cRow = 1;
            if (ItemsCheckSh != null && ItemsCheckSh.Count > 0)
            {
                foreach (var itm in ItemsCheckSh)
                {
                    var rw = row;
                    rw = Printer.SetParameter_String("Radif", cRow.ToString(), rw);
                    rw = Printer.SetParameter_String("RowDesc", itm.AutoDescription, rw);
                    rw = Printer.SetParameter_Decimal("RowSum", itm.Price, rw);
                    // A row is added after a newline only when the text so far is not blank, so
                    // the first row has no leading newline.
                    if (ls.Trim() == "")
                        ls = rw;
                    else
                        ls = ls + "\n" + rw;
                    cRow++;
                }
            }

            if (ItemsNaghd != null && ItemsNaghd.Count > 0)
            {
                foreach (var itm in ItemsNaghd)
                {
                    var rw = row;
                    rw = Printer.SetParameter_String("Radif", cRow.ToString(), rw);
                    rw = Printer.SetParameter_String("RowDesc", itm.AutoDescription, rw);
                    rw = Printer.SetParameter_Decimal("RowSum", itm.Price, rw);
                    if (ls.Trim() == "")
                        ls = rw;
                    else
                        ls = ls + "\n" + rw;
                    cRow++;
                }
            }

            if (ItemsHavale != null && ItemsHavale.Count > 0)
            {
                foreach (var itm in ItemsHavale)
                {
                    var rw = row;
                    rw = Printer.SetParameter_String("Radif", cRow.ToString(), rw);
                    rw = Printer.SetParameter_String("RowDesc", itm.AutoDescription, rw);
                    rw = Printer.SetParameter_Decimal("RowSum", itm.Price, rw);
                    if (ls.Trim() == "")
                        ls = rw;
                    else
                        ls = ls + "\n" + rw;
                    cRow++;
                }
            }
            // With no matching block, the template is returned unchanged. With no items, the block
            // is replaced by an empty string.
            return src == null || src.Trim() == "" ? data : data.Replace(src, ls);
        }

        /// <summary>
        /// The template comes from the setting for the current department user. When that is blank
        /// it falls back to the shared Host_Pardakht_Android setting, and when both are blank it
        /// returns an empty string.
        /// </summary>
        private string PrintStyle
        {
            get
            {
                var ret = new ClsSetting("Host_Pardakht_Android_UT" + LoginInfo.Department_UserID.ToString()).Value;
                if (ret.Trim() == "") ret = new ClsSetting("Host_Pardakht_Android").Value;
                return ret.Trim() == "" ? "" : ret;
            }
        }
        /// <summary>
        /// Gives Date in the Persian calendar as year/month/day, with month and day not
        /// zero-padded.
        /// </summary>
        private string DateSh
        {
            get
            {
                var d = new System.Globalization.PersianCalendar();
                return d.GetYear(Date) + @"/" + d.GetMonth(Date) + @"/" + d.GetDayOfMonth(Date);
            }
        }

        /// <summary>
        /// Per-kind totals printed by GetPrintStyle; each is 0 for a null or empty list.
        /// </summary>
        public decimal SumHavale
        {
            get
            {
                decimal p;
                p = 0;
                if (ItemsHavale != null && ItemsHavale.Count > 0)
                {
                    foreach (var i in ItemsHavale) p = p + i.Price;
                }
                return p;
            }
        }
        public decimal SumNaghd
        {
            get
            {
                decimal p;
                p = 0;
                if (ItemsNaghd != null && ItemsNaghd.Count > 0)
                {
                    foreach (var i in ItemsNaghd) p = p + i.Price;
                }
                return p;
            }
        }
        public decimal SumCheckSh
        {
            get
            {
                decimal p;
                p = 0;
                if (ItemsCheckSh != null && ItemsCheckSh.Count > 0)
                {
                    foreach (var i in ItemsCheckSh) p = p + i.Price;
                }
                return p;
            }
        }
        /// <summary>
        /// Returns a status text, checking in priority order: temporary, then delivered, then sent,
        /// then a send error at -10000 or below. Reading it for any other record also calls
        /// Cache.SendPayment2Server.
        /// </summary>
        public string ServerSt
        {
            get
            {
                try
                {
                    if (IsTemporary) return "ثبت موقت";
                    if (DeliveryId > 0) return "تحویل شده(" + ServerId.ToString() + ")";
                    if (ServerId > 0) return "ارسال شده(" + ServerId.ToString() + ")";
                    if (ServerId <= -10000) return "خطا در ارسال";
                    Cache.SendPayment2Server();
                    // A negative ServerId is shown as its absolute value, so -3 shows 3; a value
                    // of 0 falls through to the last text.
                    if (ServerId < 0)
                        return "تلاش برای ارسال(" + Math.Abs(ServerId).ToString() + ")";
                    return "در حال ارسال...";
                }
                catch (Exception exception)
                {
                    Loger.StartLog(exception);
                    FirebaseCrash.Report(exception);
                    return "خطا";
                }
            }
        }
        /// <summary>
        /// Totals the CheckSh, Naghd and Havale prices; ItemsCheckM is not counted. For example,
        /// Naghd items of 500 and 200 plus one Havale of 300 give 1000. It is recomputed on every
        /// read, so IsTemporary and Save always see the current lists.
        /// </summary>
        public decimal Sum
        {
            get
            {
                try
                {
                    decimal p;
                    p = 0;
                    if (ItemsCheckSh != null)
                    {
                        foreach (var i in ItemsCheckSh) p = p + i.Price;
                    }

                    if (ItemsNaghd != null)
                    {
                        foreach (var i in ItemsNaghd) p = p + i.Price;
                    }

                    if (ItemsHavale != null)
                    {
                        foreach (var i in ItemsHavale) p = p + i.Price;
                    }

                    return p;
                }
                catch (Exception exception)
                {
                    Loger.StartLog(exception);
                    FirebaseCrash.Report(exception);
                    return 0;
                }
            }

        }

        /// <summary>
        /// Local document number, printed as NO and sent as Id2.
        /// </summary>
        public int Id2
        {
            get
            {
                try
                {
                    // An unset number is computed once and kept in _id2, so later reads return the
                    // same number.
                    if (_id2 <= 0)
                        _id2 = NextId2();
                    return _id2;
                }
                catch (Exception exception)
                {
                    Loger.StartLog(exception);
                    FirebaseCrash.Report(exception);
                    return 0;
                }
            }
            set => _id2 = value;
        }

        /// <summary>
        /// Returns every item as a plain object in Naghd, Havale, CheckSh, CheckM order. An
        /// exception gives null rather than an empty list.
        /// </summary>
        public List<object> AllItems
        {
            get
            {
                try
                {
                    var lst = new List<object>();
                    if (ItemsNaghd != null)
                        foreach (var i in ItemsNaghd)
                            lst.Add(i);
                    if (ItemsHavale != null)
                        foreach (var i in ItemsHavale)
                            lst.Add(i);
                    if (ItemsCheckSh != null)
                        foreach (var i in ItemsCheckSh)
                            lst.Add(i);
                    if (ItemsCheckM != null)
                        foreach (var i in ItemsCheckM)
                            lst.Add(i);
                    return lst;

                }
                catch (Exception exception)
                {
                    Loger.StartLog(exception);
                    FirebaseCrash.Report(exception);
                    return null;
                }
            }
        }

        /// <summary>
        /// Saves an unsaved record (ID &lt;= 0) at once. A stored record is saved only when the
        /// time check below passes.
        /// </summary>
        public async Task AutoSaveOnThread()
        {
            try
            {
                if (ID <= 0)
                {
                    await SaveAsync();
                    return;
                }

                // Minutes is the 0 to 59 minute part of the gap, not TotalMinutes. A 100-minute
                // gap gives 40 and saves, while a gap of exactly 60 minutes gives 0 and skips the
                // save.
                if (Math.Abs(DateTime.Now.Subtract(_lastSave).Minutes) > 0)
                    await SaveAsync();
            }
            catch (Exception exception)
            {
                Loger.StartLog(exception);
                FirebaseCrash.Report(exception);
            }
        }

        

    }
    
}
