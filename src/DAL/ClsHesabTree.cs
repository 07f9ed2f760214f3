/*
 * Maps the local Web_HesabTree account table to ClsHesabTree objects and refreshes their cached
 * report rows. Single objects load by row ID, by type and HesabID, or by type and code. GetAll
 * lists active rows (ST 'True') and narrows them by the current user's cash-box and bank access
 * and by the tafsil levels from Information.GetHesabAccess. SaveReports_ fetches sanad details
 * through the static Reports web client, replaces the ClsSanadDetTemp rows for the account and
 * then marks the tree row with Sync2Server true; that client is created and logged in once under a
 * lock and shared by all objects. Save and BulkSave write rows back, with every value stored as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;
using Firebase.Crash;
using IXRIVAN.Info;
using IXRIVAN.galtemex.Reports;

namespace IXRIVAN.DAL
{
    public class ClsHesabTree
    {
        /// <summary>
        /// Used by Save; the query strings spell the table name out themselves.
        /// </summary>
        public const string TableName = "Web_HesabTree";

        /// <summary>
        /// Flags such as ST, Updated and Sync2Server are VARCHAR columns holding bool.ToString
        /// text, which is why queries compare them against 'True' and 'False'.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS Web_HesabTree (ID INTEGER PRIMARY KEY," +
                                               "HesabType INTEGER, " +
                                               "HesabID INTEGER," +
                                               "Level INTEGER," +
                                               "Parent INTEGER," +
                                               "Code NVARCHAR," +
                                               "FullCode NVARCHAR," +
                                               "Updated VARCHAR ," +
                                               "KolID INTEGER," +
                                               "MoeinID INTEGER," +
                                               "TafsilID INTEGER," +
                                               "Name NVARCHAR," +
                                               "ParentName NVARCHAR, " +
                                               "ST VARCHAR," +
                                               "KolName NVARCHAR," +
                                               "MoeinName NVARCHAR," +
                                               "Mahieat INTEGER," +
                                               "MahiatName NVARCHAR," +
                                               "CodeKol NVARCHAR," +
                                               "CodeMoein NVARCHAR," +
                                               "Account VARCHAR," +
                                               "Modified VARCHAR," +
                                               "Sync2Server VARCHAR," +
                                               "TafsilLevel INTEGER" +
                                               ");";

        /// <summary>
        /// Supports lookups by HesabID, as in LoadData(HesabTypes, int) and the UpdateCustomers
        /// subqueries.
        /// </summary>
        public const string HesabIdIndex = "CREATE INDEX IF NOT EXISTS hesabtree_hesabId_idx ON Web_HesabTree(HesabID)";


        private int _id;
        /// <summary>
        /// One client shared by every instance and thread. SaveReports_ clears it after a
        /// non-important error so that the Reports getter logs in again.
        /// </summary>
        private static Reports _reports;
        private static readonly object ReportsLock = new object();
        /// <summary>
        /// Per-object task used by SaveReportsAsync; only calls on the same instance share it.
        /// </summary>
        private Task _task;

        #region CTors

        /// <summary>
        /// Used while walking a cursor, so indices must be visited from 0 upward (see
        /// LoadData(ICursor, int)). Errors that LoadData does not catch reach the caller.
        /// </summary>
        private ClsHesabTree(ICursor cr, int index)
        {
            LoadData(cr, index);
        }

        public ClsHesabTree()
        {
        }

        /// <summary>
        /// After loading, enforces the current user's access. Without full cash-box access, a
        /// Sandogh row is kept only if its HesabId equals the absolute value of the user's
        /// SandoghId. Without full bank access, a Bank row must equal the absolute value of one of
        /// IdBank1 to IdBank4. Otherwise every field is cleared, so the caller gets Id 0 and empty
        /// texts rather than an exception; for example, with IdBank1 = -12 a bank whose HesabId is
        /// 12 is kept.
        /// </summary>
        public ClsHesabTree(HesabTypes hType, string code)
        {
            LoadData(hType, code);
            ClsUser usr = new ClsUser(LoginInfo.GetUserAccId());
            if (hType == HesabTypes.Sandogh)
            {
                if (!usr.AccessAllSandoghs)
                {
                    if (this.HesabId != Math.Abs(usr.SandoghId))
                        ResetFields();
                }
            }
            else if (hType == HesabTypes.Bank)
            {
                if (!usr.AccessAllBanks)
                {
                    // The non-short-circuit & evaluates all four comparisons; because each side is
                    // a plain bool, the result is the same as with &&.
                    if (this.HesabId != Math.Abs(usr.IdBank1) & this.HesabId != Math.Abs(usr.IdBank2) &
                        this.HesabId != Math.Abs(usr.IdBank3) & this.HesabId != Math.Abs(usr.IdBank4))
                        ResetFields();
                }
            }
        }

        public ClsHesabTree(HesabTypes hType, int hid)
        {
            LoadData(hType, hid);
        }

        public ClsHesabTree(int id)
        {
            LoadData(id);
        }

        /// <summary>
        /// St becomes false, unlike its property default of true, so a cleared object would not
        /// match the ST='True' filters if it were saved.
        /// </summary>
        private void ResetFields()
        {
            _id = 0;
            HesabId = 0;
            HesabType = HesabTypes.All;
            Level = 0;
            Parent = 0;
            Code = "";
            FullCode = "";
            KolId = 0;
            MoeinId = 0;
            TafsilId = 0;
            Updated = true;
            Name = "";
            ParentName = "";
            St = false;
            KolName = "";
            MoeinName = "";
            Mahiat = 0;
            MahiatName = "";
            CodeKol = "";
            CodeMoein = "";
            Account = 0;
            Sync2Server = true;
            TafsilLevel = 0;
        }

        /// <summary>
        /// Assigns every stored column except TafsilLevel, which stays 0; Modified is computed on
        /// each read.
        /// </summary>
        public ClsHesabTree(int id, HesabTypes hesabType, int hesabId, short level, int parent, string code,
            string fullCode, bool updated, int kolId, int moeinId, int tafsilId, string name, string parentName,
            bool st, string kolName, string moeinName, short mahieat, string mahiatName, string codeKol,
            string codeMoein, decimal account, bool sync2Server)
        {
            _id = id;
            HesabId = hesabId;
            HesabType = hesabType;
            Level = level;
            Parent = parent;
            Code = code;
            FullCode = fullCode;
            KolId = kolId;
            MoeinId = moeinId;
            TafsilId = tafsilId;
            Updated = updated;
            Name = name;
            ParentName = parentName;
            St = st;
            KolName = kolName;
            MoeinName = MoeinName;
            Mahiat = mahieat;
            MahiatName = mahiatName;
            CodeKol = codeKol;
            CodeMoein = codeMoein;
            Account = account;
            Sync2Server = sync2Server;
            MoeinName = moeinName;
        }

        #endregion

        #region Private

        /// <summary>
        /// If the cursor is null, LoadData returns at once and the null-conditional calls skip
        /// closing it.
        /// </summary>
        private void LoadData(int id)
        {
            var cr =
                Database.GetRecordCursor(
                    "Select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server,TafsilLevel  FROM Web_HesabTree WHERE ID=" +
                    id);
            LoadData(cr, 0);
            cr?.Close();
            cr?.Dispose();
        }

        /// <summary>
        /// Loads the first row whose HesabID and HesabType match; both values are written into the
        /// query as quoted numbers.
        /// </summary>
        private void LoadData(HesabTypes hType, int hid)
        {
            var cr =
                Database.GetRecordCursor(
                    "Select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server,TafsilLevel  FROM Web_HesabTree  WHERE HesabID='" +
                    hid +
                    "' and HesabType='" + (int)hType + "'");
            LoadData(cr, 0);
            cr?.Close();
            cr?.Dispose();
        }

        /// <summary>
        /// Quotes in code are doubled before it goes into the literal, and a null code produces
        /// code=''.
        /// </summary>
        private void LoadData(HesabTypes hType, string code)
        {
            var cr =
                Database.GetRecordCursor(
                    "Select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server,TafsilLevel FROM Web_HesabTree  WHERE HesabType='" +
                    (int)hType +
                    "' and code='" + code?.Replace("'", "''") + "'");
            LoadData(cr, 0);
            cr?.Close();
            cr?.Dispose();
        }

        /// <summary>
        /// Fills this object from the row at index. It moves to the first row for index 0 or less
        /// and otherwise advances one row, so calls must go 0, 1, 2 in turn, as the list builders
        /// do. Null, empty or column-less cursors and out-of-range indices leave the object
        /// untouched. Each column parsed from text sits in its own try, so one bad value is logged,
        /// that property keeps its previous value and the remaining columns still load. Sync2Server
        /// and TafsilLevel have no such guard, and a failure there reaches the caller.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            if (cr == null)
                return;
            if (cr.Count == 0)
                return;
            if (cr.ColumnCount == 0)
                return;
            if (index >= cr.Count)
                return;
            if (index <= 0) cr.MoveToFirst(); else cr.MoveToNext();
            _id = cr.GetInt(0);
            try
            {
                // HesabType is stored as the text of its short value, for example "2", and is cast
                // back to the enum.
                HesabType = (HesabTypes)short.Parse(cr.GetString(1));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "HesabType: " + cr.GetString(1));
                FirebaseCrash.Report(ex);
            }

            HesabId = cr.GetInt(2);

            try
            {
                Level = short.Parse(cr.GetString(3));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "Level: " + cr.GetString(3));
                FirebaseCrash.Report(ex);
            }

            Parent = cr.GetInt(4);
            Code = cr.GetString(5);
            FullCode = cr.GetString(6);

            try
            {
                Updated = bool.Parse(cr.GetString(7));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "Updated: " + cr.GetString(7));
                FirebaseCrash.Report(ex);
            }

            KolId = cr.GetInt(8);
            MoeinId = cr.GetInt(9);
            TafsilId = cr.GetInt(10);
            Name = cr.GetString(11);
            ParentName = cr.GetString(12);
            try
            {
                St = bool.Parse(cr.GetString(13));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "ParentName: " + cr.GetString(12));
                FirebaseCrash.Report(ex);
            }

            KolName = cr.GetString(14);
            MoeinName = cr.GetString(15);

            try
            {
                Mahiat = short.Parse(cr.GetString(16));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "Mahiat: " + cr.GetString(16));
                FirebaseCrash.Report(ex);
            }

            MahiatName = cr.GetString(17);
            CodeKol = cr.GetString(18);
            CodeMoein = cr.GetString(19);

            try
            {
                // decimal.Parse uses the current culture, as does the Account.ToString call in
                // Save that wrote the value.
                Account = decimal.Parse(cr.GetString(20));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "CodeMoein: " + cr.GetString(20));
                FirebaseCrash.Report(ex);
            }

            DateTime modified;
            DateTime.TryParse(cr.GetString(21), out modified);
            Sync2Server = bool.Parse(cr.GetString(22));
            TafsilLevel = cr.GetShort(23);
        }

        #endregion

        #region Static

        /// <summary>
        /// Applies the current user's access on top of GetAll_. Type All returns every row GetAll_
        /// gives. Sandogh and Bank are narrowed to the user's own cash box or four banks unless
        /// full access is granted. Every other type keeps only rows whose HesabType equals the
        /// requested one. The user is loaded before the try, so a failure there is not caught, and
        /// alertFlag records the branch reached for the log.
        /// </summary>
        public static List<ClsHesabTree> GetAll(HesabTypes type)
        {
            var alertFlag = 0;
            var usr = new ClsUser(LoginInfo.GetUserAccId());
            alertFlag = 1;
            try
            {
                switch (type)
                {
                    case HesabTypes.All:
                        {
                            alertFlag = 2;
                            return
                                GetAll_(type).ToList();
                        }
                    case HesabTypes.Customers:
                        {
                            alertFlag = 3;
                            return
                                GetAll_(type)
                                    .Where(e => e.HesabType == type).ToList();
                        }
                    case HesabTypes.Hazine:
                        {
                            alertFlag = 4;
                            return
                                GetAll_(type)
                                    .Where(e => e.HesabType == type).ToList();
                        }
                    case HesabTypes.Bardasht:
                        {
                            alertFlag = 5;
                            return
                                GetAll_(type)
                                    .Where(e => e.HesabType == type).ToList();
                        }
                    case HesabTypes.Sandogh:
                        {
                            alertFlag = 6;
                            if (usr.AccessAllSandoghs)
                            {
                                return
                                    GetAll_(type)
                                        .Where(e => e.HesabType == type).ToList();
                            }
                            else
                            {
                                return
                                    GetAll_(type)
                                        .Where(e => (e.HesabType == type && e.HesabId == Math.Abs(usr.SandoghId)))
                                        .ToList();
                            }
                        }
                    case HesabTypes.Bank:
                        {
                            alertFlag = 7;
                            if (usr.AccessAllBanks)
                            {
                                return
                                    GetAll_(type)
                                        .Where(e => e.HesabType == type).ToList();
                            }
                            else
                            {
                                return
                                    GetAll_(type)
                                        .Where(e => e.HesabType == type && (e.HesabId == Math.Abs(usr.IdBank1) || e.HesabId == Math.Abs(usr.IdBank2) || e.HesabId == Math.Abs(usr.IdBank3) || e.HesabId == Math.Abs(usr.IdBank4)))
                                        .ToList();
                            }
                        }
                    case HesabTypes.Hesab:
                        {
                            alertFlag = 8;
                            return
                                GetAll_(type)
                                    .Where(e => e.HesabType == type).ToList();
                        }
                    default:
                        {
                            alertFlag = 9;
                            return
                                GetAll_(type)
                                    .Where(e => e.HesabType == type).ToList();
                        }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "Line:" + alertFlag);
                FirebaseCrash.Report(ex);
                // The fallback keeps the user's access: without full access it lists no cash
                // boxes or banks.
                if ((type == HesabTypes.Sandogh && !usr.AccessAllSandoghs) || (type == HesabTypes.Bank && !usr.AccessAllBanks))
                    return new List<ClsHesabTree>();
                // This retry runs outside any try, so if GetAll_ fails again the exception reaches
                // the caller.
                return GetAll_(type)
                    .Where(e => e.HesabType == type).ToList();
            }
        }

        /// <summary>
        /// Builds the active-row query and adds a HesabType filter unless the type's numeric value
        /// is 0. It then loads every row in cursor order and applies the tafsil-level permissions.
        /// A null cursor yields an empty list without applying permissions.
        /// </summary>
        private static List<ClsHesabTree> GetAll_(HesabTypes type)
        {
            List<ClsHesabTree> retList;

            var query =
                "select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server,TafsilLevel FROM Web_HesabTree WHERE ST='True' ";
            if ((int)type != 0)
                query += " and HesabType='" + (short)type + "'";
            ICursor cr = Database.GetRecordCursor(query);

            if (cr == null)
            {
                retList = new List<ClsHesabTree>();
                return retList;
            }

            // Capacity is set from the row count, so the list does not grow while rows are added.
            retList = new List<ClsHesabTree>(cr.Count);
            for (int i = 0; i < cr.Count; i++)
                retList.Add(new ClsHesabTree(cr, i));

            cr.Close();
            cr.Dispose();
            return ApplyPermissions(retList);
        }

        /// <summary>
        /// Keeps only accounts whose TafsilLevel appears in the user's permitted levels; an empty
        /// level list means no restriction. Join keeps the input order and yields an account once
        /// for each matching level. For example, levels {1, 3} keep rows with TafsilLevel 1 and 3
        /// and drop a level 2 row.
        /// </summary>
        private static List<ClsHesabTree> ApplyPermissions(List<ClsHesabTree> hesabs)
        {
            var levels = Information.GetHesabAccess();
            return
                levels.Count > 0
                    ? hesabs.Join(levels, x => x.TafsilLevel, y => y, (x, y) => x).ToList()
                    : hesabs;
        }

        /// <summary>
        /// Runs the report refresh for this account's HesabId and type and catches every failure.
        /// When Loger.IsImortantError returns false, the shared client is dropped, so the next
        /// Reports access creates and logs in a new one.
        /// </summary>
        public void SaveReports_()
        {
            var alertFnlag = 0;
            try
            {
                // The first access to Reports logs in before the fetch runs.
                var reportTafsil = Reports.SanadDetail_List(HesabId, (int)HesabType).ToList();
                SaveReports(HesabId, HesabType, reportTafsil);
            }
            catch (Exception ex)
            {
                if (!Loger.IsImortantError(ex))
                    _reports = null;
                Loger.StartLog(ex, alertFnlag + "");
                FirebaseCrash.Report(ex);
            }
        }


        /// <summary>
        /// Starts a new thread running SaveReports_ and returns at once. The caller gets no result
        /// or completion signal, and errors reach only the log.
        /// </summary>
        public void SaveReports()
        {
            var alertFlag = 0;
            try
            {
                var tr = new System.Threading.Thread(new System.Threading.ThreadStart(SaveReports_));
                tr.Start();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, alertFlag + "");
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Runs SaveReports_ on the thread pool and keeps the task in _task, which belongs to this
        /// object.
        /// </summary>
        public async Task SaveReportsAsync()
        {
            try
            {
                // An unfinished task is reused so that repeated calls share one fetch. A finished
                // one, whether completed, faulted or cancelled, is replaced by a new fetch.
                if (_task == null)
                    _task = Task.Run(() => SaveReports_());
                else if (_task.IsCompleted)
                    _task = Task.Run(() => SaveReports_());
                // Every caller awaiting the same task sees its single completion.
                await _task;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Replaces the cached detail rows for one account and then marks it synced. The old
        /// ClsSanadDetTemp rows are deleted first, and a failed delete stops before anything is
        /// written. Each WebSanadDetail is copied field by field into a ClsSanadDetTemp and all are
        /// saved in one call; a null or empty list saves nothing and leaves the account with no
        /// cached rows. Finally, the tree row is reloaded by type and HesabID, given Sync2Server
        /// true and saved, which removes it from GetAll_ShouldUpdate. Any exception yields false.
        /// </summary>
        public static bool SaveReports(int hid, HesabTypes hType, List<WebSanadDetail> reportTafsil)
        {
            try
            {
                var deletionResult = ClsSanadDetTemp.Delete(hid, hType);
                if (!deletionResult)
                    return false;

                var lstSanadDetTemps = new List<ClsSanadDetTemp>();
                if (reportTafsil != null && reportTafsil.Count > 0)
                {
                    foreach (var details in reportTafsil)
                        lstSanadDetTemps.Add(new ClsSanadDetTemp(details.HType, details.HId, details.Date,
                            details.Description,
                            details.ASID, (SanadType)details.ASType, details.Debit, details.Credit,
                            details.Rem,
                            details.UId, details.SanadNO, details.SanadSt, details.KolId,
                            details.MoeinId,
                            details.TafsilId, details.Modified, details.Serial,
                            details.Discount, details.Price, details.QT, details.QT2,
                            details.Id2, details.Bazaryab, details.VId, details.DPTID,
                            details.PrdId, details.RDesc, details.TypeId,
                            details.SanadDesc, details.DateMoaser));
                    var saveSanadDetTempResult = Database.SaveSanadDetTemps(lstSanadDetTemps);

                    if (!saveSanadDetTempResult)
                        return false;
                }

                // Reloading from the table keeps the stored columns; only Sync2Server is changed,
                // and Modified is written as the save time plus two minutes.
                var saveTreeResult = new ClsHesabTree(hType, hid) { Sync2Server = true }.Save();
                if (saveTreeResult)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
                return false;
            }
        }


        /// <summary>
        /// Lists active rows still flagged Sync2Server 'False', in cursor order. Unlike GetAll_, it
        /// applies no tafsil-level permission filter.
        /// </summary>
        public static List<ClsHesabTree> GetAll_ShouldUpdate()
        {
            var retList = new List<ClsHesabTree>();
            var cr =
                Database.GetRecordCursor(
                    "Select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server,TafsilLevel FROM Web_HesabTree WHERE Sync2Server='False' and ST='True'");

            if (cr == null)
                return
                    retList;
            for (var i = 0; i < cr.Count; i++)
                retList.Add(new ClsHesabTree(cr, i));

            cr.Close();
            cr.Dispose();
            return retList;
        }
        #endregion

        #region Database
        /// <summary>
        /// Writes every property as text through ContentValues to Database.InsertOrReplace on
        /// TableName, whose primary key is ID. Booleans become "True" or "False", which matches the
        /// 'True' filters and bool.Parse on load. Returns false only if something throws.
        /// </summary>
        public bool Save()
        {
            try
            {
                var cv = new ContentValues();
                cv.Put("ID", Id.ToString());
                cv.Put("HesabType", ((short)HesabType).ToString());
                cv.Put("HesabID", HesabId.ToString());
                cv.Put("Level", Level.ToString());
                cv.Put("Parent", Parent.ToString());
                cv.Put("Code", Code);
                cv.Put("FullCode", FullCode);
                cv.Put("Updated", Updated.ToString());
                cv.Put("KolID", KolId.ToString());
                cv.Put("MoeinID", MoeinId.ToString());
                cv.Put("TafsilID", TafsilId.ToString());
                cv.Put("Name", Name);
                cv.Put("ParentName", ParentName);
                cv.Put("ST", St.ToString());
                cv.Put("KolName", KolName);
                cv.Put("MoeinName", MoeinName);
                cv.Put("Mahieat", Mahiat.ToString());
                cv.Put("MahiatName", MahiatName);
                cv.Put("CodeKol", CodeKol);
                cv.Put("CodeMoein", CodeMoein);
                cv.Put("Account", Account.ToString());
                // Modified reads as the current time plus two minutes, so the stored time is ahead
                // of the moment of saving.
                cv.Put("Modified", Modified.ToString());
                cv.Put("Sync2Server", Sync2Server.ToString());
                cv.Put("TafsilLevel", TafsilLevel.ToString());
                Database.InsertOrReplace(TableName, cv);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
                return false;
            }
        }

        public static bool BulkSave(IEnumerable<ClsHesabTree> hesabs)
        {
            return Database.SaveHesabTree(hesabs);
        }
        #endregion

        #region Properties

        public int Id => _id;

        public HesabTypes HesabType { get; set; }

        public int HesabId { get; set; }

        public short Level { get; set; }

        public int Parent { get; set; }

        public string Code { get; set; } = "";

        public string FullCode { get; set; } = "";

        public bool Updated { get; set; }

        public int KolId { get; set; }

        public int MoeinId { get; set; }

        public int TafsilId { get; set; }

        public string Name { get; set; } = "";

        public string ParentName { get; set; } = "";

        public bool St { get; set; } = true;

        public string KolName { get; set; } = "";

        public string MoeinName { get; set; } = "";

        public decimal Account { get; set; }

        public short Mahiat { get; set; }

        public string MahiatName { get; set; } = "";

        public string CodeKol { get; set; } = "";

        public string CodeMoein { get; set; } = "";

        public bool Sync2Server { get; set; } = true;

        /// <summary>
        /// Computed on every read; for example, a read at 10:00 returns 10:02. It has no backing
        /// field, so no loaded or assigned value is kept.
        /// </summary>
        public DateTime Modified => DateTime.Now.AddMinutes(2);

        public short TafsilLevel { get; set; }

        #endregion

        /// <summary>
        /// Creates the client once under ReportsLock. Cookies are kept for the login session,
        /// compressed responses are accepted and the timeout is 15000 ms (15 seconds); then it logs
        /// in with the stored credentials. _reports is assigned only after Login2 returns, so a
        /// failed login leaves it null, the exception reaches the caller and the next access tries
        /// again.
        /// </summary>
        public static Reports Reports
        {
            get
            {
                lock (ReportsLock)
                {
                    if (_reports == null)
                    {
                        var reports = new Reports();
                        reports.CookieContainer = new System.Net.CookieContainer();
                        reports.EnableDecompression = true;
                        reports.Timeout = 15000;
                        reports.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.ExtentionReports);
                        _reports = reports;
                    }
                    return _reports;
                }
            }

        }

        /// <summary>
        /// Returns Name, so the object prints as its account name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Copies TafsilLevel and then account from Web_HesabTree rows with HesabType 1 into the
        /// CusDetail rows whose ID equals their HesabID. The EXISTS clause leaves CusDetail rows
        /// without such a tree row untouched instead of setting the column to NULL. Because of
        /// &amp;&amp;, the second update is skipped when the first reports failure.
        /// </summary>
        public static bool UpdateCustomers()
        {
            try
            {
                var query = @" UPDATE [CusDetail] SET TafsilLevel=(SELECT TafsilLevel FROM [Web_HesabTree] where [HesabID]=[CusDetail].ID AND HesabType='1') where exists (SELECT TafsilLevel from Web_HesabTree where hesabid=CusDetail.id and hesabtype=1)";
                var result = Database.ExecuteQuery(query);

                query =
                    @" UPDATE [CusDetail] SET account=(SELECT account from Web_HesabTree where hesabid=CusDetail.id and hesabtype=1) where exists (SELECT account from Web_HesabTree where hesabid=CusDetail.id and hesabtype=1)";
                return result && Database.ExecuteQuery(query);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
                return false;
            }
        }
    }
}
