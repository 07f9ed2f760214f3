/*
 * Keeps one reception record with its three item lists (Naghd, Check and Havale) in a local table,
 * and can send it to a web service. Constructors and the GetAll methods read rows through cursors,
 * and each record then loads its items by its local Id. Save writes the header first and then the
 * item rows, so each item gets the header's Id as its IdSanad. Send2Server logs in, uploads the
 * header and items, and on success stores the returned ServerId through Save. The ServerId, IsTemp
 * and DeliveryId setters raise DeliveryStatusChanged with the current ServerSt label, and errors
 * are logged and turned into default results.
 */
using Android.Content;
using Android.Database;
using Firebase.Crash;
using Newtonsoft.Json;
using IXRIVAN.Classes;
using IXRIVAN.Classes.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// With OptOut, Json.NET serializes every public member not excluded, so computed getters such
    /// as Sum, Cus and ServerSt run during serialization; ServerSt can call
    /// Cache.SendReception2Server from there.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ClsReception
    {
        /// <summary>
        /// Backing value for Id2; zero or less means no number yet, and the Id2 getter then fills
        /// it from NextId2.
        /// </summary>
        private int _id2;
        private int _serverId;
        /// <summary>
        /// New receptions start as temporary; the IsTemp getter can still force true whatever this
        /// flag holds.
        /// </summary>
        private bool _isMovaghat = true;
        private string _description = "";
        /// <summary>
        /// Guid.Empty means not assigned yet; the Guid getter creates a value on first read and
        /// keeps it.
        /// </summary>
        private Guid _guid = Guid.Empty;
        private int _deliveryId;
        /// <summary>
        /// Cache for the Cus property, reloaded whenever IdCustomer no longer matches its Id.
        /// </summary>
        private ClsCustomerDetail _cus = new ClsCustomerDetail();

        public const string TableName = "WebReception1";
        /// <summary>
        /// The column order here is the order of every select list in this class, and LoadData
        /// reads by those positions 0 to 14. ISMovaghat is text, and Save writes it in lowercase so
        /// that the query in GetAll_NotSent2Server can compare it with 'true'.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS " + TableName + " (ID INTEGER PRIMARY KEY AUTOINCREMENT,ID2 INTEGER,SanadST VARCHAR, SanadNO integer,Type VARCHAR,IDCustomer INTEGER,IDUser INTEGER ,Description VARCHAR,Date VARCHAR,status VARCHAR, Sum VARCHAR,GUID VARCHAR,ServerID INTEGER,ISMovaghat VARCHAR,DeliveryID INTEGER);";

        public delegate void DeliveryStatusChangedEventHandler(object sender, DeliveryStatusChangedEventArgs e);
        /// <summary>
        /// Raised by the ServerId, IsTemp and DeliveryId setters only when the stored value
        /// actually changes.
        /// </summary>
        public event DeliveryStatusChangedEventHandler DeliveryStatusChanged;

        /// <summary>
        /// Item lists are filled by GetByIdSanad with this record's local Id, and Sum adds up all
        /// three.
        /// </summary>
        public List<ClsReceptionNaghd> ItemsNaghd = new List<ClsReceptionNaghd>();
        public List<ClsReceptionCheck> ItemsCheck = new List<ClsReceptionCheck>();
        public List<ClsReceptionHavale> ItemsHavale = new List<ClsReceptionHavale>();

        /// <summary>
        /// SanadSt and Type default to 1; GetAll(short) filters rows by Type.
        /// </summary>
        public short SanadSt { get; set; } = 1;
        public short Type { get; set; } = 1;
        public DateTime Date { get; set; } = DateTime.Now;

        /// <summary>
        /// Starts 100 minutes in the past, so the first time check in AutoSaveOnThread passes; only
        /// the update branch of Save resets it.
        /// </summary>
        private DateTime _lastSave = DateTime.Now.AddMinutes(-100);

        #region ctors

        /// <summary>
        /// Used only by the GetAll methods. LoadData moves to the first row when index is 0 and
        /// calls MoveToNext otherwise, so callers must build rows in order 0, 1, 2… from the same
        /// cursor.
        /// </summary>
        private ClsReception(ICursor cr, int index)
        {
            try
            {
                LoadData(cr, index);
                // Items are loaded by the Id just read from the row; if LoadData failed before
                // setting Id, this looks them up with Id 0.
                ItemsCheck = ClsReceptionCheck.GetByIdSanad(Id);
                ItemsNaghd = ClsReceptionNaghd.GetByIdSanad(Id);
                ItemsHavale = ClsReceptionHavale.GetByIdSanad(Id);
            }
            catch (Exception ex)
            {
                // Failures are written to the local log and reported to Firebase crash reporting,
                // then swallowed; the object keeps whatever fields were set before the error.
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Null list gives 0 and null entries are skipped, so prices 100, null and 50 give 150.
        /// </summary>
        public decimal SumNaghd
        {
            get
            {
                if (ItemsNaghd == null)
                {
                    return 0;
                }
                decimal _Sum = 0;
                foreach (ClsReceptionNaghd _Item in ItemsNaghd)
                {
                    if (_Item == null)
                    {
                        continue;
                    }
                    _Sum += _Item.Price;
                }
                return _Sum;
            }
        }

        /// <summary>
        /// Same rule as SumNaghd, applied to the check items.
        /// </summary>
        public decimal SumCheck
        {
            get
            {
                if (ItemsCheck == null)
                {
                    return 0;
                }
                decimal _Sum = 0;
                foreach (ClsReceptionCheck _Item in ItemsCheck)
                {
                    if (_Item == null)
                    {
                        continue;
                    }
                    _Sum += _Item.Price;
                }
                return _Sum;
            }
        }

        /// <summary>
        /// Same rule as SumNaghd, applied to the Havale items.
        /// </summary>
        public decimal SumHavale
        {
            get
            {
                if (ItemsHavale == null)
                {
                    return 0;
                }
                decimal _Sum = 0;
                foreach (ClsReceptionHavale _Item in ItemsHavale)
                {
                    if (_Item == null)
                    {
                        continue;
                    }
                    _Sum += _Item.Price;
                }
                return _Sum;
            }
        }

        /// <summary>
        /// Items are loaded with the id argument and not the Id read back, so when no row matches,
        /// the header stays at its defaults while items for that id are still loaded.
        /// </summary>
        public ClsReception(int id)
        {
            try
            {
                LoadData(id);
                ItemsCheck = ClsReceptionCheck.GetByIdSanad(id);
                ItemsNaghd = ClsReceptionNaghd.GetByIdSanad(id);
                ItemsHavale = ClsReceptionHavale.GetByIdSanad(id);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
            }
        }

        public ClsReception()
        {
        }

        /// <summary>
        /// Reads the single row whose ID equals id and fills the fields from its first row.
        /// </summary>
        private void LoadData(int id)
        {
            try
            {
                ICursor _MyDataReader = Database.GetRecordCursor("Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID from " + TableName + " where ID=" + id);
                LoadData(_MyDataReader, 0);
                _MyDataReader.Close();
                _MyDataReader?.Dispose();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Joins the lists in the order Naghd, Havale, Check, skipping null lists; it returns null
        /// if an exception occurs, so callers get either the full list or null.
        /// </summary>
        public List<object> AllItems
        {
            get
            {

                try
                {
                    List<object> _List = new List<object>();
                    if (ItemsNaghd != null)
                    {
                        foreach (ClsReceptionNaghd _Item in ItemsNaghd)
                        {
                            _List.Add(_Item);
                        }
                    }
                    if (ItemsHavale != null)
                    {
                        foreach (ClsReceptionHavale _Item in ItemsHavale)
                        {
                            _List.Add(_Item);
                        }
                    }
                    if (ItemsCheck != null)
                    {
                        foreach (ClsReceptionCheck _Item in ItemsCheck)
                        {
                            _List.Add(_Item);
                        }
                    }
                    return _List;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex,"");
                    FirebaseCrash.Report(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Id 0 makes a later Save take the insert branch, and ServerId 0 marks the record as not
        /// yet sent. An id2 of zero or less lets the Id2 getter assign the next number on first
        /// read.
        /// </summary>
        public ClsReception(short id2, short sanadSt, int sanadNo, short type, int idCustomer, short idUser,
            string description, DateTime date, bool status, decimal sum, bool isMovaghat)
        {
            try
            {
                Id = 0;
                Id2 = id2;
                this.SanadSt = sanadSt;
                SanadNo = sanadNo;
                this.Type = type;
                IdCustomer = idCustomer;
                IdUser = idUser;
                Description = description;
                Date = date;
                Status = status;
                ServerId = 0;
                // This can change _isMovaghat and raise the change event; ServerSt is evaluated to
                // build the event args even though no handler can be attached yet.
                IsTemp = isMovaghat;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Labels are chosen in priority order: temporary first, then delivered (DeliveryId &gt;
        /// 0), then sent (ServerId &gt; 0), then failed (ServerId &lt;= -10000), and otherwise
        /// pending. For example, IsTemp false, DeliveryId 0 and ServerId -3 returns the retry label
        /// with 3.
        /// </summary>
        public string ServerSt
        {
            get
            {
                try
                {
                    if (IsTemp)
                    {
                        return "ثبت موقت";
                    }
                    if (DeliveryId > 0)
                    {
                        return "تحویل شده(" + ServerId + ")";
                    }
                    if (ServerId > 0)
                    {
                        return "ارسال شده(" + ServerId + ")";
                    }
                    if (ServerId <= -10000)
                    {
                        return "خطا در ارسال";
                    }
                    // Reading the label for an unsent record asks the cache to send pending
                    // receptions, so any read of this property, including one from a setter's
                    // event args, can start a send.
                    Cache.SendReception2Server();
                    if (ServerId < 0)
                    {
                        // A negative ServerId above -10000 is shown as a retry count through its
                        // absolute value; exactly 0 falls through to the sending label below.
                        return "تلاش برای ارسال(" + Math.Abs(ServerId) + ")";
                    }
                    return "در حال ارسال...";
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex,"");
                    FirebaseCrash.Report(ex);
                    // Any failure while building the label yields this fixed short text.
                    return "خطا";
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The guards return early and leave every field at its default for a null cursor, an empty
        /// cursor, no columns, or an index past the end. Column 10 (Sum) is never read, because Sum
        /// is always computed from the items.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            try
            {
                if (cr == null)
                {
                    return;
                }
                if (cr.Count == 0)
                {
                    return;
                }
                if (cr.ColumnCount == 0)
                {
                    return;
                }
                if (index >= cr.Count)
                {
                    return;
                }

                // Moves relative to the current position and does not seek to index, which is why
                // rows must be read in sequence.
                if (index <= 0)
                {
                    cr.MoveToFirst();
                }
                else
                {
                    cr.MoveToNext();
                }

                Id = cr.GetInt(0);
                // On a parse failure TryParse writes 0 into _id2, so the Id2 getter will assign a
                // new number later.
                int.TryParse(cr.GetString(1), out _id2);
                // short.Parse throws on bad text; the catch below then stops loading, and the
                // later columns stay unread.
                SanadSt = short.Parse(cr.GetString(2));
                SanadNo = cr.GetInt(3);
                Type = short.Parse(cr.GetString(4));
                IdCustomer = cr.GetInt(5);
                cr.GetString(6);
                IdUser = short.Parse(cr.GetString(6));
                Description = cr.GetString(7);
                DateTime _Date = new DateTime();
                // On a parse failure TryParse leaves DateTime.MinValue. Save writes
                // Date.ToString() in the current culture, so the text read back parses under the
                // same culture.
                DateTime.TryParse(cr.GetString(8), out _Date);
                Date = _Date;
                // Save writes Status.ToString(), which produces "True" or "False", and bool.Parse
                // accepts either case.
                Status = bool.Parse(cr.GetString(9));
                // new Guid throws on malformed text, and the catch stops loading ServerId,
                // ISMovaghat and DeliveryId.
                Guid = new Guid(cr.GetString(11));
                ServerId = cr.GetInt(12);
                // Writes the backing field directly, so no change event fires. On failure TryParse
                // has already set it to false, and the IsTemp assignment then sees no change.
                if (!bool.TryParse(cr.GetString(13), out _isMovaghat))
                {
                    IsTemp = false;
                }
                // Goes through the setter, so a nonzero DeliveryId raises the change event, though
                // no handler can be attached during construction.
                DeliveryId = cr.GetInt(14);

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Builds one record per row, and each record runs three more queries for its items. The
        /// SQL orders by the Date text, so the list is sorted again in memory by the parsed Date.
        /// </summary>
        public static List<ClsReception> GetAll()
        {
            List<ClsReception> _List = new List<ClsReception>();
            try
            {
                ICursor _MyDataReader = Database.GetRecordCursor("Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID from " + TableName + " order by Date desc");
                // A null cursor yields an empty list, not null.
                if (_MyDataReader == null)
                {
                    return _List;
                }
                for (int i = 0; i < _MyDataReader.Count; i++)
                {
                    ClsReception _Item = new ClsReception(_MyDataReader, i);
                    _List.Add(_Item);
                }
                _MyDataReader.Close();
                _MyDataReader?.Dispose();
                return _List.OrderByDescending(r => r.Date).ToList();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return _List;
            }
        }

        /// <summary>
        /// Unlike GetAll(), an exception here still returns the rows collected so far, sorted by
        /// Date.
        /// </summary>
        public static List<ClsReception> GetAll(short type)
        {
            List<ClsReception> _List = new List<ClsReception>();
            try
            {
                ICursor _MyDataReader = Database.GetRecordCursor("Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID from " + TableName + " where Type=" + type + " order by Date desc");
                if (_MyDataReader == null)
                {
                    return _List;
                }
                for (int i = 0; i < _MyDataReader.Count; i++)
                {
                    ClsReception _Item = new ClsReception(_MyDataReader, i);
                    _List.Add(_Item);
                }
                _MyDataReader.Close();
                _MyDataReader?.Dispose();

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
            }
            return _List.OrderByDescending(r => r.Date).ToList();
        }

        /// <summary>
        /// Selects rows not yet accepted by the server (ServerID &lt;= 0) that have not reached
        /// -100000 and whose ISMovaghat text is not 'true'. For example, ServerID -5 is included,
        /// while 12 and -100000 are not. The SQL order is kept.
        /// </summary>
        public static List<ClsReception> GetAll_NotSent2Server()
        {
            List<ClsReception> _List = new List<ClsReception>();
            try
            {
                ICursor _MyDataReader = Database.GetRecordCursor("Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID from " + TableName + " where ServerID<=0 and ServerID>-100000 and ISMovaghat<>'true' order by Date desc");
                if (_MyDataReader == null)
                {
                    return _List;
                }
                if (_MyDataReader.ColumnCount > 0 && _MyDataReader.Count > 0)
                {
                    for (int i = 0; i < _MyDataReader.Count; i++)
                    {
                        ClsReception _Item = new ClsReception(_MyDataReader, i);
                        _List.Add(_Item);
                    }
                }
                _MyDataReader.Close();
                _MyDataReader?.Dispose();
                return _List;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return _List;
            }
        }

        /// <summary>
        /// Selects rows the server has accepted (ServerID &gt; 0) that have no positive DeliveryID
        /// yet.
        /// </summary>
        public static List<ClsReception> GetAll_NotDelivered()
        {
            List<ClsReception> _List = new List<ClsReception>();
            try
            {
                ICursor _MyDataReader = Database.GetRecordCursor("Select ID,ID2,SanadST,SanadNO,Type,IDCustomer,IDUser,Description,Date,status,Sum,GUID,ServerID,ISMovaghat,DeliveryID from " + TableName + " where ServerID>0 and DeliveryID<=0 order by Date desc");
                if (_MyDataReader == null)
                {
                    return _List;
                }
                if (_MyDataReader.ColumnCount > 0 && _MyDataReader.Count > 0)
                {
                    for (int i = 0; i < _MyDataReader.Count; i++)
                    {
                        ClsReception _Item = new ClsReception(_MyDataReader, i);
                        _List.Add(_Item);
                    }
                }
                _MyDataReader.Close();
                _MyDataReader?.Dispose();

                return _List;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return _List;
            }
        }

        /// <summary>
        /// Returns false without writing anything when Sum is zero or less. A new record (Id 0) is
        /// inserted and takes its new row id; an existing one is rewritten in place and its old
        /// item rows are removed. After that, the items are written again under Id.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (IdCustomer <= 0)
                {
                    // The IsTemp getter already reports true here; this also stores the flag, so a
                    // later Save keeps the record temporary even after a customer is set.
                    IsTemp = true;
                }

                if (IdUser <= 0)
                {
                    IsTemp = true;
                }

                if (Sum <= 0)
                {
                    return false;
                }

                // Id 0 means the row has never been stored.
                if (Id == 0)
                {
                    ContentValues values = new ContentValues();
                    values.Put("ID2", Id2.ToString());
                    values.Put("SanadST", SanadSt.ToString());
                    values.Put("SanadNO", SanadNo.ToString());
                    values.Put("Type", Type.ToString());
                    values.Put("IDCustomer", IdCustomer.ToString());
                    values.Put("IDUser", IdUser.ToString());
                    values.Put("Description", Description);
                    values.Put("Date", Date.ToString());
                    values.Put("status", Status.ToString());
                    values.Put("Sum", Sum.ToString());
                    values.Put("GUID", Guid.ToString());
                    values.Put("ServerID", ServerId.ToString());
                    // Lowercase matters because GetAll_NotSent2Server compares this column with
                    // the text 'true'.
                    values.Put("ISMovaghat", IsTemp.ToString().ToLower());
                    values.Put("DeliveryID", DeliveryId.ToString().ToLower());
                    // Insert returns the new row id; a value of 0 or less counts as failure, and
                    // no items are saved.
                    long _Id = Database.Insert(TableName, values);
                    if (_Id > 0)
                    {
                        Id = (int) _Id;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // INSERT OR REPLACE keeps the same ID. Quotes in Description are doubled so
                    // they stay inside the SQL string literal, and Date is written with the same
                    // ToString() format as the insert branch.
                    Database.ExecuteQuery("INSERT OR REPLACE INTO WebReception1 (ID,ID2,SanadST, SanadNO,Type,IDCustomer,IDUser,Description,Date,status, Sum,GUID,ServerID,ISMovaghat,DeliveryID) values('" + Id + "','" + Id2 + "','" + SanadSt + "','" + SanadNo + "','" + Type + "','" + IdCustomer + "','" + IdUser + "','" + Description?.Replace("'", "''") + "','" + Date + "','" + Status.ToString() + "','" + Sum + "','" + Guid + "','" + ServerId + "','" + IsTemp.ToString().ToLower() + "','" + DeliveryId.ToString().ToLower() + "')");

                    // Old item rows are deleted so that items removed from the lists do not remain
                    // in the database before SaveReceptionItems writes the current ones.
                    DeleteReceptionItems();
                    // Only updates refresh this time; after the first insert it keeps its initial
                    // value.
                    _lastSave = DateTime.Now;
                }

                // A final (non-temporary) save also marks the ClsPishFactor with the same Guid as
                // final, but only if that record exists and is still temporary.
                if (!IsTemp)
                {
                    ClsPishFactor Factor=new ClsPishFactor(Guid);
                    if (Factor.IsTemp && Factor.Id>0)
                    {
                        Factor.IsTemp = false;
                        Factor.Save();
                    }
                }
                // The overall result is the items' result, so false can come back even though the
                // header row is already written.
                return SaveReceptionItems();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the synchronous Save on the thread pool and returns its result.
        /// </summary>
        public async Task<bool> SaveAsync()
        {
            return  await Task.Run(() =>
            {
                return Save();
            });
        }

        /// <summary>
        /// Deletes the item rows for the current Id in the order Check, Havale, Naghd; it returns
        /// false only when an exception occurs.
        /// </summary>
        private bool DeleteReceptionItems()
        {
            try
            {
                ClsReceptionCheck.DeleteByIdSanad(Id);
                ClsReceptionHavale.DeleteByIdSanad(Id);
                ClsReceptionNaghd.DeleteByIdSanad(Id);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return false;
            }
        }

        /// <summary>
        /// Stamps each item with this header's Id before saving it, in the order Check, Havale,
        /// Naghd. The first failure returns false and leaves earlier items saved and later ones
        /// unsaved.
        /// </summary>
        private bool SaveReceptionItems()
        {
            try
            {
                if (ItemsCheck != null)
                {
                    foreach (ClsReceptionCheck _Item in ItemsCheck)
                    {
                        _Item.IdSanad = Id;
                        if (!_Item.Save())
                        {
                            return false;
                        }
                    }
                }
                if (ItemsHavale != null)
                {
                    foreach (ClsReceptionHavale _Item in ItemsHavale)
                    {
                        _Item.IdSanad = Id;
                        if (!_Item.Save())
                        {
                            return false;
                        }
                    }
                }
                if (ItemsNaghd != null)
                {
                    foreach (ClsReceptionNaghd _Item in ItemsNaghd)
                    {
                        _Item.IdSanad = Id;
                        if (!_Item.Save())
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return false;
            }

        }

        /// <summary>
        /// Skips records with no positive Sum or with a positive ServerId, since those are already
        /// on the server. Success means the service returned a positive id, which is then stored
        /// locally through Save.
        /// </summary>
        public bool Send2Server()
        {
            try
            {
                if (Sum <= 0)
                {
                    return false;
                }
                if (ServerId > 0)
                {
                    return false;
                }
                // A new cookie container holds the session from Login2, so the following
                // Reception_Save call runs in the same logged-in session.
                galtemex.Reception.Reception _Ws = new galtemex.Reception.Reception {CookieContainer = new CookieContainer()};
                // Credentials and the service extension come from LoginInfo; a failed login
                // returns false and leaves ServerId unchanged.
                bool _Login = _Ws.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionReception);
                if (!_Login)
                {
                    return false;
                }

                galtemex.Reception.WebReception _MyReception = new galtemex.Reception.WebReception();
                _MyReception.Date = Date;
                _MyReception.Description = Description;
                _MyReception.GUID = Guid;
                _MyReception.Id2 = Id2;
                _MyReception.IdCustomer = IdCustomer;
                _MyReception.IdUser = IdUser;
                _MyReception.IsRead = false;
                _MyReception.Modified = Date;
                // The header always goes out with SanadNo 0, SanadSt 1, Statuse true and IsRead
                // false, whatever the local values are.
                _MyReception.SanadNo = 0;
                _MyReception.SanadSt = 1;
                _MyReception.Statuse = true;
                _MyReception.Sum = Sum;
                _MyReception.Type = Type;
                _MyReception.Source = galtemex.Reception.ENSource.Android;

                List<galtemex.Reception.WebReceptionNaghd> _Nagds = new List<galtemex.Reception.WebReceptionNaghd>();
                List<galtemex.Reception.WebReceptionCheck> _Checks = new List<galtemex.Reception.WebReceptionCheck>();
                List<galtemex.Reception.WebReceptionHavale> _Havales = new List<galtemex.Reception.WebReceptionHavale>();
                List<galtemex.Reception.WebSanadDet> _Enteghals = new List<galtemex.Reception.WebSanadDet>();

                // These arrays are copies of the still-empty lists; the filled lists are converted
                // again and passed to Reception_Save as separate arguments.
                _MyReception.Naghd = _Nagds.ToArray();
                _MyReception.Havale = _Havales.ToArray();
                _MyReception.Check = _Checks.ToArray();
                _MyReception.Enteghal = _Enteghals.ToArray();

                if (ItemsNaghd != null)
                {
                    foreach (ClsReceptionNaghd _Item in ItemsNaghd)
                    {
                        galtemex.Reception.WebReceptionNaghd _Naghd = new galtemex.Reception.WebReceptionNaghd();
                        _Naghd.DateM = _Item.DateM;
                        _Naghd.Description = _Item.Description;
                        // Item GUIDs are sent empty, and IdSanad carries the local header Id.
                        _Naghd.GUID = Guid.Empty;
                        _Naghd.IdSanad = _Item.IdSanad;
                        _Naghd.IdSandogh = _Item.IdSandogh;
                        _Naghd.Modified = _Item.Modified;
                        _Naghd.Price = _Item.Price;
                        _Nagds.Add(_Naghd);
                    }
                }

                if (ItemsCheck != null)
                {
                    foreach (ClsReceptionCheck _Item in ItemsCheck)
                    {
                        galtemex.Reception.WebReceptionCheck _Check = new galtemex.Reception.WebReceptionCheck();
                        _Check.Date = _Item.Date;
                        _Check.Description = _Item.Description;
                        _Check.GUID = Guid.Empty;
                        _Check.IdSanad = _Item.IdSanad;
                        _Check.BankName = _Item.BankName;
                        _Check.Number = _Item.Number;
                        _Check.HesabNum = _Item.HesabNum;
                        _Check.PoshtNomreh = _Item.PoshtNomreh;
                        _Check.Modified = _Item.Modified;
                        _Check.Price = _Item.Price;
                        // Every check goes out with status 1.
                        _Check.Status = 1;
                        _Checks.Add(_Check);
                    }
                }

                if (ItemsHavale != null)
                {
                    foreach (ClsReceptionHavale _Item in ItemsHavale)
                    {
                        galtemex.Reception.WebReceptionHavale _Havale = new galtemex.Reception.WebReceptionHavale();
                        _Havale.Date = _Item.Date;
                        _Havale.Description = _Item.Description;
                        _Havale.GUID = Guid.Empty;
                        _Havale.IdSanad = _Item.IdSanad;
                        _Havale.IdBank = _Item.BankId;
                        _Havale.Number = _Item.Number;
                        _Havale.Modified = _Item.Modified;
                        _Havale.Price = _Item.Price;
                        _Havales.Add(_Havale);
                    }
                }
                // The ServerId setter raises the change event if the value changed. A positive id
                // is saved locally; zero or a negative id stays only in memory. For example, a
                // return of 57 is saved, and ServerSt then shows the sent label with 57.
                ServerId = _Ws.Reception_Save(_MyReception, _Nagds.ToArray(), _Havales.ToArray(), _Checks.ToArray(), _Enteghals.ToArray());
                if (ServerId > 0)
                {
                    Save();
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return false;
            }
        }

        #endregion

        #region Data Properties

        /// <summary>
        /// Local row id; 0 until the first successful insert.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// For IdCustomer 0 or less, a fresh GetCust(0) is returned on every read without caching.
        /// Otherwise the cached detail is reused until IdCustomer changes, so GetPrintStyle's many
        /// reads trigger a single lookup.
        /// </summary>
        public ClsCustomerDetail Cus
        {
            get
            {
                if (IdCustomer<=0)
                {
                    return ClsCustomerDetail.GetCust(0);
                }
                if (_cus == null || _cus.Id != IdCustomer)
                {
                    _cus = ClsCustomerDetail.GetCust(IdCustomer);
                }
                return _cus;
            }
        }

        /// <summary>
        /// Positive means accepted by the server, and negative values count retries down to the
        /// failure range used by ServerSt.
        /// </summary>
        public int ServerId
        {
            get
            {
                return _serverId;
            }
            set
            {
                // The new value is stored before the event, so ServerSt, which is built for the
                // args even without subscribers, already reflects it.
                int temp = _serverId;
                _serverId = value;
                if (temp != value)
                {
                    OnDeliveryStatusChanged(new DeliveryStatusChangedEventArgs(ServerSt,this));
                }
            }
        }

        /// <summary>
        /// Recomputed on every read. Unlike SumNaghd it does not skip null items, so a null entry
        /// throws and the catch makes the total 0. For example, a check of 100 plus Naghd of 200
        /// gives 300.
        /// </summary>
        public decimal Sum
        {
            get
            {
                try
                {
                    decimal _Result = 0;
                    if (ItemsCheck != null)
                    {
                        foreach (ClsReceptionCheck _Item in ItemsCheck)
                        {
                            _Result += _Item.Price;
                        }
                    }
                    if (ItemsNaghd != null)
                    {
                        foreach (ClsReceptionNaghd _Item in ItemsNaghd)
                        {
                            _Result += _Item.Price;
                        }
                    }
                    if (ItemsHavale != null)
                    {
                        foreach (ClsReceptionHavale _Item in ItemsHavale)
                        {
                            _Result += _Item.Price;
                        }
                    }
                    return _Result;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex,"");
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
        }

        public int Id2
        {
            get
            {
                try
                {
                    // When no number has been assigned yet, a fresh one is computed and kept in
                    // _id2, so later reads return the same number.
                    if (_id2 <= 0)
                    {
                        _id2 = NextId2();
                    }
                    return _id2;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex,"");
                    FirebaseCrash.Report(ex);
                    return 0;
                }
            }
            // Setting zero or less makes the next read assign a new number through NextId2.
            set
            {
                _id2 = value;
            }
        }

        public int SanadNo { get; set; }

        public int IdCustomer { get; set; }

        public short IdUser { get; set; }


        /// <summary>
        /// Unlike Cus, this runs a new lookup on every read.
        /// </summary>
        public ClsCustomerDetail CustomerInfo
        {
            get
            {
                return ClsCustomerDetail.GetCust(IdCustomer);
            }
        }

        /// <summary>
        /// Formats Date as the DateSH text of the project's PersianCalendar class; the print
        /// template uses this for its Date field.
        /// </summary>
        public string DateSh
        {
            get
            {
                return new PersianCalendar(Date).DateSH;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // Every assigned value passes through Text.FixString before it is stored.
                _description = Text.FixString(value);
            }
        }

        public bool Status { get; set; }

        /// <summary>
        /// The getter forces true when the customer or user is missing or Sum is outside the range
        /// 0 to 9999999999, and otherwise returns the stored flag. For example, Sum 0 reads as true
        /// even if false was stored. The setter compares only the stored flag, so the event follows
        /// changes to the flag and not to the computed value.
        /// </summary>
        public bool IsTemp
        {
            get
            {
                if (IdCustomer <= 0 || IdUser <= 0 || Sum <= 0 || Sum > 9999999999)
                {
                    return true;
                }
                return _isMovaghat;
            }
            set
            {
                bool temp = _isMovaghat;
                _isMovaghat = value;
                if (temp != value)
                {
                    OnDeliveryStatusChanged(new DeliveryStatusChangedEventArgs(ServerSt,this));
                }
            }
        }

        /// <summary>
        /// The first read of an unset Guid creates a new one and keeps it, so Save, Send2Server and
        /// the ClsPishFactor lookup all see the same value.
        /// </summary>
        public Guid Guid
        {
            get
            {
                if (_guid == Guid.Empty)
                {
                    _guid = Guid.NewGuid();
                }
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        /// <summary>
        /// A positive DeliveryId means delivered, and ServerSt ranks it above the sent state.
        /// </summary>
        public int DeliveryId
        {
            get
            {
                return _deliveryId;
            }
            set
            {
                int temp = _deliveryId;
                _deliveryId = value;
                if (temp != value)
                {
                    OnDeliveryStatusChanged(new DeliveryStatusChangedEventArgs(ServerSt,this));
                }
            }
        }                                    

        #endregion

        #region Static
        
        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        private void OnDeliveryStatusChanged(DeliveryStatusChangedEventArgs e)
        {
            DeliveryStatusChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Returns the largest ID2 in the table plus one. If the table has none (or its largest is
        /// 0), it uses the per-user "Rec_NO_U_" setting plus one, or 1 when that setting is missing
        /// or not a number. For example, a max of 41 gives 42; an empty table with the setting "7"
        /// gives 8. An exception returns 0, which the Id2 getter treats as unassigned.
        /// </summary>
        public static int NextId2()
        {
            try
            {
                ICursor _MyDataReader = Database.GetRecordCursor("select max(ID2) from WebReception1");
                // The aggregate query returns one row, which must be selected before reading;
                // max() over an empty table gives NULL, checked below.
                _MyDataReader.MoveToFirst();

                int ID2 = 0;
                if (!_MyDataReader.IsNull(0))
                {
                    ID2 = _MyDataReader.GetInt(0);
                }

                if (ID2 == 0)
                {
                    string _ID2 = new ClsSetting("Rec_NO_U_" + LoginInfo.GetUserAccId()).Value;
                    if (string.IsNullOrEmpty(_ID2))
                    {
                        return 1;
                    }

                    if (!int.TryParse(_ID2, out ID2))
                    {
                        return 1;
                    }
                    return ID2 + 1;
                }

                ID2 = ID2 + 1;
                _MyDataReader.Close();
                _MyDataReader?.Dispose();
                return ID2;

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// XmlSerializer writes the public fields and read/write properties; get-only members such
        /// as Sum and ServerSt are left out. A failure returns an empty string.
        /// </summary>
        public string ToXml()
        {
            try
            {
                XmlSerializer xmlserializer = new XmlSerializer(typeof(ClsReception));
                StringWriter stringwriter = new StringWriter();
                xmlserializer.Serialize(stringwriter, this);
                return stringwriter.ToString();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return "";
            }
        }

        /// <summary>
        /// Empty input or a failed parse returns a blank new reception, not null.
        /// </summary>
        public static ClsReception FromXml(string xml)
        {
            try
            {
                if (string.IsNullOrEmpty(xml))
                {
                    return new ClsReception();
                }
                ClsReception Reception = new ClsReception();
                XmlSerializer xmlserializer = new XmlSerializer(typeof(ClsReception));
                StringReader stringreader = new StringReader(xml);
                return (ClsReception)xmlserializer.Deserialize(stringreader);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
                return new ClsReception();
            }

        }

        /// <summary>
        /// A never-saved record is saved at once. Otherwise the Minutes component (0 to 59) of the
        /// time since _lastSave must be nonzero, so 90 seconds saves, while exactly 1 hour 0
        /// minutes 30 seconds does not.
        /// </summary>
        public async Task AutoSaveOnThread()
        {
            try
            {
                if (Id<=0)
                {
                    await SaveAsync();
                    return;
                }
                if (Math.Abs(DateTime.Now.Subtract(_lastSave).Minutes)>0)
                {
                    await SaveAsync();
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"");
                FirebaseCrash.Report(ex);
            }
            
        }

        /// <summary>
        /// Fills the template from PrintStyle with header, customer and sum values, then expands
        /// the item row block. If no template is configured, PrintStyle gives an empty string, and
        /// substitution starts from that.
        /// </summary>
        public string GetPrintStyle()
        {
            string Style = PrintStyle;
            Style = Printer.SetParameter_String("NO", Id2.ToString(), Style);
            Style = Printer.SetParameter_String("Date", DateSh, Style);
            Style = Printer.SetParameter_String("Time", ClsPishFactor.TimeForPrint(Date), Style);   
            Style = Printer.SetParameter_String("CodeCus", Cus.Code, Style);
            Style = Printer.SetParameter_String("CusName", Cus.FullName, Style);
            Style = Printer.SetParameter_String("Tel1", Cus.Tel1, Style);
            Style = Printer.SetParameter_String("Tel2", Cus.Tel2, Style);
            Style = Printer.SetParameter_String("Fax", Cus.Fax, Style);
            Style = Printer.SetParameter_String("Fax", Cus.Fax, Style);
            Style = Printer.SetParameter_String("Mob1", Cus.Mob1, Style);
            Style = Printer.SetParameter_String("Mob2", Cus.Mob2, Style);
            Style = Printer.SetParameter_String("Add1", Cus.Address1, Style);
            Style = Printer.SetParameter_String("Add2", Cus.Address2, Style);
            // The same Account value fills the after, before and current account fields, and
            // SumKhadamat is always 0.
            Style = Printer.SetParameter_Decimal("AfterAccount", Cus.Account, Style);
            Style = Printer.SetParameter_Decimal("BeforeAccount", Cus.Account, Style);
            Style = Printer.SetParameter_Decimal("CurrentAccount", Cus.Account, Style);
            Style = Printer.SetParameter_Decimal("SumKhadamat", 0, Style);            
            Style = Printer.SetParameter_Decimal("TotalSum", Sum, Style);
            Style = Printer.SetParameter_Decimal("Sum_Naghd", SumNaghd, Style);
            Style = Printer.SetParameter_Decimal("Sum_Check", SumCheck, Style);
            Style = Printer.SetParameter_Decimal("Sum_Havale", SumHavale, Style);
            Style = SetParameters_Aghlam(Style);
            return Style;
        }

        /// <summary>
        /// Finds the first &lt;ROW&gt;…&lt;/ROW&gt; block that matches the pattern and uses its
        /// inner text as a per-item template. Rows are numbered in one sequence across checks, then
        /// Naghd, then Havale, and joined with "\n". For example, two checks and one Naghd give
        /// Radif 1, 2 and 3. With no items the block is replaced by an empty string.
        /// </summary>
        private string SetParameters_Aghlam(string data)
        {
            string A = "";
            CLSRegex clsregex = new CLSRegex(data, @"<ROW>[░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></" + '\r' + '\n' + @" ]*</ROW>");
            string piece = clsregex.SuccessfullMatch.Replace("<ROW>","").Replace("</ROW>","");
            string FindValue = clsregex.SuccessfullMatch;
            short Index = 1;
            if(ItemsCheck!=null && ItemsCheck.Count>0)
            {
                foreach(ClsReceptionCheck Reception in ItemsCheck)
                {
                    string Line = piece;
                    Line = Printer.SetParameter_String("Radif", Index.ToString(), Line);
                    Line = Printer.SetParameter_String("RowDesc", Reception.AutoDesc, Line);
                    Line = Printer.SetParameter_Decimal("RowSum", Reception.Price, Line);
                    // The first line is assigned directly; if the lines built so far are only
                    // whitespace, the next line replaces them instead of being appended.
                    if(A.Trim() == "")
                    {
                        A = Line;
                    }
                    else
                    {
                        A = A + "\n" + Line;
                    }
                    Index++;
                }
            }

            if (ItemsNaghd != null && ItemsNaghd.Count > 0)
            {
                foreach (ClsReceptionNaghd Reception in ItemsNaghd)
                {
                    string Line = piece;
                    Line = Printer.SetParameter_String("Radif", Index.ToString(), Line);
                    Line = Printer.SetParameter_String("RowDesc", Reception.AutoRowDesc, Line);
                    Line = Printer.SetParameter_Decimal("RowSum", Reception.Price, Line);
                    if (A.Trim() == "")
                    {
                        A = Line;
                    }
                    else
                    {
                        A = A + "\n" + Line;
                    }
                    Index++;
                }
            }
            
            if (ItemsHavale != null && ItemsHavale.Count > 0)
            {
                foreach (ClsReceptionHavale Reception in ItemsHavale)
                {
                    string Line = piece;
                    Line = Printer.SetParameter_String("Radif", Index.ToString(), Line);
                    Line = Printer.SetParameter_String("RowDesc", Reception.AutoDesc, Line);
                    Line = Printer.SetParameter_Decimal("RowSum", Reception.Price, Line);
                    if (A.Trim() == "")
                    {
                        A = Line;
                    }
                    else
                    {
                        A = A + "\n" + Line;
                    }
                    Index++;
                }
            }
            // If no block matched, the template is returned without changes.
            if(FindValue==null || FindValue.Trim() == "")
            {
                return data;
            }
            else
            {
                return data.Replace(FindValue,A);
            }
        }

        /// <summary>
        /// Tries the template setting for the current department user first and falls back to the
        /// general setting; it returns an empty string when both are blank.
        /// </summary>
        private string PrintStyle
        {
            get
            {
                string _Style = new ClsSetting("Host_Reception_Android_UT" + LoginInfo.Department_UserID).Value;
                if (_Style.Trim() == "")
                {
                    _Style = new ClsSetting("Host_Reception_Android").Value;
                }
                if (_Style.Trim() != "")
                {
                    return _Style;
                }

                return "";
            }
        }
    }
}
