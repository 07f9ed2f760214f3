/*
 * Keeps the local Web_HesabTree rows in step with objects and refreshes the report detail rows
 * stored for each account. Objects load by ID, by HesabType plus HesabID, or by HesabType plus
 * Code, all through one cursor reader that steps rows in order. The Code lookup and GetAll hide
 * Sandogh and Bank rows the logged-in user may not reach, comparing HesabID with absolute values
 * of the user's ids. SaveReports fetches report lines through a shared, lazily logged-in Reports
 * client, replaces that account's CLSSanadDetTemp rows, and marks the tree row Sync2Server true;
 * GetAll_ShouldUpdate finds rows still marked false.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using Android.Content;
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace IXRIVAN.DAL
{
    public class CLSHesabTree
    {

        /// <summary>
        /// ID is the primary key that Save's INSERT OR REPLACE uses to overwrite an existing row;
        /// booleans, Account and Modified are stored as text.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS Web_HesabTree (ID INTEGER PRIMARY KEY,HesabType INTEGER, HesabID INTEGER,Level INTEGER,Parent INTEGER,Code NVARCHAR,FullCode NVARCHAR,Updated VARCHAR ,KolID INTEGER,MoeinID INTEGER,TafsilID INTEGER,Name NVARCHAR,ParentName NVARCHAR, ST VARCHAR,KolName NVARCHAR,MoeinName NVARCHAR,Mahieat INTEGER,MahiatName NVARCHAR,CodeKol NVARCHAR,CodeMoein NVARCHAR,Account VARCHAR,Modified VARCHAR,Sync2Server VARCHAR);";


        #region Private Fields


        private int _ID;
        private HesabTypes _HesabType;
        private int _HesabID;
        private Int16 _Level;
        private int _Parent;
        private string _Code = "";
        private string _FullCode = "";
        private bool _Updated;
        private string _Name = "";
        private string _ParentName = "";
        /// <summary>
        /// Defaults to true, which Save writes as "True", the value GetAll_ and GetAll_ShouldUpdate
        /// require.
        /// </summary>
        Boolean _ST = true;
        int _KolID;
        int _MoeinID;
        int _TafsilID;
        string _KolName = "";
        string _MoeinName = "";
        string _MahiatName = "";
        string _CodeKol = "";
        string _CodeMoein = "";
        Int16 _Mahiat;
        decimal _Account;
        /// <summary>
        /// Defaults to true, so a new object is not listed by GetAll_ShouldUpdate until this is set
        /// to false.
        /// </summary>
        bool _Sync2Server = true;

        #endregion

        #region Constructors
        /// <summary>
        /// Reads row index from a cursor the caller owns and closes; exceptions from LoadData reach
        /// the caller.
        /// </summary>
        public CLSHesabTree(Android.Database.ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public CLSHesabTree()
        {

        }
        /// <summary>
        /// Loads by type and Code, then empties the object through ResetFields when it is a Sandogh
        /// or Bank row the current user may not access. Example: with SandoghID -3, a row with
        /// HesabID 3 is kept because Math.Abs(-3) is 3, while a row with HesabID 5 is reset to ID
        /// 0. Other types are not checked here.
        /// </summary>
        public CLSHesabTree(HesabTypes HType, string Code)
        {
            LoadData(HType, Code);
            var user = new CLSUser(LoginInfo.GetUserAccID());
            if (HType == HesabTypes.Sandogh && !user.AccessAllSandoghs)
            {
                if (HesabID != Math.Abs(user.SandoghID))
                {
                    ResetFields();
                }
            }
            else if (HType == HesabTypes.Bank && !user.AccessAllBanks)
            {
                if (HesabID != Math.Abs(user.IDBank1) && HesabID != Math.Abs(user.IDBank2) && HesabID != Math.Abs(user.IDBank3) && HesabID != Math.Abs(user.IDBank4))
                {
                    ResetFields();
                }
            }
        }
        /// <summary>
        /// Loads by type and HesabID with no user access check; SaveReports uses this to reload a
        /// row before saving it.
        /// </summary>
        public CLSHesabTree(HesabTypes HType, int HID)
        {
            LoadData(HType, HID);
        }
        public CLSHesabTree(int ID)
        {
            LoadData(ID);
        }

        /// <summary>
        /// Puts the object in an empty state: ID 0, HesabType All, ST false and empty text, with
        /// Updated and Sync2Server set to true.
        /// </summary>
        private void ResetFields()
        {
            this._ID = 0;
            HesabID = 0;
            HesabType = HesabTypes.All;
            Level = 0;
            Parent = 0;
            Code = "";
            FullCode = "";
            KolID = 0;
            MoeinID = 0;
            TafsilID = 0;
            Updated = true;
            Name = "";
            ParentName = "";
            ST = false;
            KolName = "";
            moeinName = "";
            Mahiat = 0;
            mahiatName = "";
            CodeKol = "";
            CodeMoein = "";
            Account = 0;
            Sync2Server = true;
        }

        /// <summary>
        /// Fills every field from values; the Modified argument is not stored, because Modified is
        /// computed on each read.
        /// </summary>
        public CLSHesabTree(int ID, HesabTypes HesabType, int HesabID, Int16 level, int Parent, string Code, string FullCode, bool Updated, int KolID, int MoeinID, int TafsilID, string Name, string ParentName, bool ST, string KolName, string MoeinName, Int16 Mahieat, string MahiatName, string CodeKol, string CodeMoein, decimal Account, DateTime Modified, bool Sync2Server)
        {
            this._ID = ID;
            this.HesabID = HesabID;
            this.HesabType = HesabType;
            this.Level = level;
            this.Parent = Parent;
            this.Code = Code;
            this.FullCode = FullCode;

            this.KolID = KolID;
            this.MoeinID = MoeinID;
            this.TafsilID = TafsilID;
            this.Updated = Updated;

            this.Name = Name;
            this.ParentName = ParentName;
            this.ST = ST;


            this.KolName = KolName;
            this.moeinName = MoeinName;
            this.Mahiat = Mahieat;
            this.mahiatName = MahiatName;
            this.CodeKol = CodeKol;
            this.CodeMoein = CodeMoein;

            this.Account = Account;
            this.Sync2Server = Sync2Server;
        }
        #endregion

        #region Private Methods

        private void LoadData(int ID)
        {
            // Every query here selects the same 23 columns in the same order, since LoadData reads
            // them by position 0 to 22.
            String SQLString = "Select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server  from Web_HesabTree where ID=" + ID.ToString();
            Database db = new Database();
            Android.Database.ICursor Cr = db.GetRecordCursor(SQLString);

            LoadData(Cr, 0);
            // The null-conditional close covers a null cursor, for which LoadData has already
            // returned early.
            Cr?.Close();

        }


        private void LoadData(HesabTypes HType, int HID)
        {
            // The type is sent as its integer value, the same number Save writes for HesabType.
            String SQLString = "Select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server  from Web_HesabTree " + " where HesabType='" + ((int)HType).ToString() + "' and HesabID='" + HID.ToString() + "'";
            Database db = new Database();
            Android.Database.ICursor Cr = db.GetRecordCursor(SQLString);

            LoadData(Cr, 0);
            Cr?.Close();
        }
        private void LoadData(HesabTypes HType, string Code)
        {
            // Only Code is escaped because the type is a number; the match is on the code column,
            // not FullCode.
            String SQLString = "Select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server  from Web_HesabTree " + " where HesabType='" + ((int)HType).ToString() + "' and code='" + EscapeSql(Code) + "'";
            Database db = new Database();
            Android.Database.ICursor Cr = db.GetRecordCursor(SQLString);

            LoadData(Cr, 0);
            Cr?.Close();
        }

        /// <summary>
        /// Index 0 or less moves to the first row and any other index moves one row forward, so
        /// callers must read 0, 1, 2 in order on one cursor. A null, empty or column-less cursor,
        /// or an index at or past Count, leaves the object unchanged.
        /// </summary>
        private void LoadData(Android.Database.ICursor cr, int index)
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
            if (index <= 0)
            {
                cr.MoveToFirst();
            }
            else
            {
                cr.MoveToNext();
            }
            this._ID = cr.GetInt(0);
            // Parsed columns each have their own try, so a bad value is logged and leaves that
            // field as it was while the rest of the row still loads.
            try
            {
                // HesabType is stored as the enum's number in text form and cast back to the enum
                // here.
                this.HesabType = (HesabTypes)short.Parse(cr.GetString(1));
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "HesabType: " + cr.GetString(1));
            }

            this.HesabID = cr.GetInt(2);
            try
            {
                this.Level = Int16.Parse(cr.GetString(3));
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "Level: " + cr.GetString(3));
            }

            this.Parent = cr.GetInt(4);
            this.Code = cr.GetString(5);
            this.FullCode = cr.GetString(6);
            try
            {
                this.Updated = bool.Parse(cr.GetString(7));
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "Updated: " + cr.GetString(7));
            }

            this.KolID = cr.GetInt(8);
            this.MoeinID = cr.GetInt(9);
            this.TafsilID = cr.GetInt(10);
            this.Name = cr.GetString(11);
            this.ParentName = cr.GetString(12);
            try
            {
                this.ST = bool.Parse(cr.GetString(13));
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "ParentName: " + cr.GetString(12));
            }

            this.KolName = cr.GetString(14);
            this.moeinName = cr.GetString(15);
            try
            {
                this.Mahiat = Int16.Parse(cr.GetString(16));
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "Mahiat: " + cr.GetString(16));
            }

            this.mahiatName = cr.GetString(17);
            this.CodeKol = cr.GetString(18);
            this.CodeMoein = cr.GetString(19);
            try
            {
                this.Account = decimal.Parse(cr.GetString(20));
            }
            catch (Exception e)
            {
                Loger.StartLog(e, "CodeMoein: " + cr.GetString(20));
            }

            // Column 21 is parsed, but the object keeps no copy, since the Modified property is
            // computed on read.
            DateTime Modi = new DateTime();
            DateTime.TryParse(cr.GetString(21), out Modi);
            // This parse has no try, so text other than True or False throws out of LoadData to
            // the caller.
            this.Sync2Server = bool.Parse(cr.GetString(22));
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, so it's becomes it''s; null
        /// stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Returns active rows of one type, or of all types for All, narrowing Sandogh and Bank
        /// lists to the ids the current user may access. The user is loaded before the try, so a
        /// failure there reaches the caller.
        /// </summary>
        public static System.Collections.Generic.List<CLSHesabTree> GetAll(HesabTypes Type)
        {
            var J = 0;
            var user = new CLSUser(LoginInfo.GetUserAccID());
            J = 1;
            try
            {
                switch (Type)
                {
                    case HesabTypes.All:

                        J = 2;
                        // All skips the Where, since comparing with HesabTypes.All would keep only
                        // rows whose type is All.
                        return GetAll_(Type).ToList();

                    case HesabTypes.Customers:
                        J = 3;
                        // The Where repeats the type filter that GetAll_ already put in the SQL.
                        return GetAll_(Type).Where((e) => e._HesabType == Type).ToList();

                    case HesabTypes.Hazine:
                        J = 4;
                        return GetAll_(Type).Where((e) => e._HesabType == Type).ToList();

                    case HesabTypes.Bardasht:
                        J = 5;
                        return GetAll_(Type).Where((e) => e._HesabType == Type).ToList();
                    case HesabTypes.Sandogh:
                        J = 6;
                        if (user.AccessAllSandoghs)
                        {
                            return GetAll_(Type).Where((e) => e._HesabType == Type).ToList();
                        }
                        else
                        {
                            // Keeps only the user's own Sandogh; Math.Abs lets a negative
                            // SandoghID match a positive HesabID.
                            return GetAll_(Type).Where((e) => e._HesabType == Type && e.HesabID == Math.Abs(user.SandoghID)).ToList();
                        }

                    case HesabTypes.Bank:
                        J = 7;
                        if (user.AccessAllBanks)
                        {
                            return GetAll_(Type).Where((e) => e._HesabType == Type).ToList();
                        }
                        else
                        {
                            // Keeps rows matching any of the four bank ids, each compared by
                            // absolute value.
                            return GetAll_(Type).Where((e) => e._HesabType == Type && (e.HesabID == Math.Abs(user.IDBank1) || e.HesabID == Math.Abs(user.IDBank2) || e.HesabID == Math.Abs(user.IDBank3) || e.HesabID == Math.Abs(user.IDBank4))).ToList();
                        }

                    case HesabTypes.Hesab:
                        J = 8;
                        return GetAll_(Type).Where((e) => e._HesabType == Type).ToList();

                    default:
                        J = 9;
                        return GetAll_(Type).Where((e) => e._HesabType == Type).ToList();
                }
            }
            catch (Exception ex)
            {
                // On failure, restricted Sandogh and Bank requests get an empty list rather than
                // unfiltered rows; other types run the query once more, and an error in that
                // second run is not caught here.
                Loger.StartLog(ex, "Line:");
                if ((Type == HesabTypes.Sandogh && !user.AccessAllSandoghs) || (Type == HesabTypes.Bank && !user.AccessAllBanks))
                {
                    return new System.Collections.Generic.List<CLSHesabTree>();
                }
                return GetAll_(Type).Where((e) => e._HesabType == Type).ToList();
            }
        }

        private static System.Collections.Generic.List<CLSHesabTree> GetAll_(HesabTypes Type)
        {
            // ST='True' matches the text Save writes for true, so rows with ST false are left out.
            String SQLString = "select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server  from Web_HesabTree " + " where ST='True' ";
            if (Type != HesabTypes.All)
            {
                SQLString += " and HesabType='" + ((short)Type).ToString() + "'";
            }

            Database MyDB = new Database();
            Android.Database.ICursor Cr = MyDB.GetRecordCursor(SQLString);
            if (Cr == null)
            {
                return new System.Collections.Generic.List<CLSHesabTree>();
            }
            // The list is sized to the row count, and each constructor call moves the shared
            // cursor one row forward.
            System.Collections.Generic.List<CLSHesabTree> l = new System.Collections.Generic.List<CLSHesabTree>(Cr.Count);
            for (int i = 0; i < Cr.Count; i++)
            {
                l.Add(new CLSHesabTree(Cr, i));
            }
            Cr.Close();
            return l;
        }

        /// <summary>
        /// Fetches this account's report lines from the shared Reports client and stores them
        /// through the static SaveReports. When Loger.ISImortantError returns false for an error,
        /// the client is dropped so the next Reports access creates and logs in a new one.
        /// </summary>
        public void SaveReports_()
        {
            var J = 0;
            try
            {
                var r = Reports.WebSanadDetail_List(HesabID, (int)HesabType).ToList();
                SaveReports(HesabID, HesabType, r);
            }
            catch (Exception ex)
            {
                if (!Loger.ISImortantError(ex))
                {
                    _Reports = null;
                }

                Loger.StartLog(ex, J.ToString());

            }

        }

        /// <summary>
        /// Runs SaveReports_ on a new thread and returns at once; every call starts another thread,
        /// and errors on that thread are handled inside SaveReports_.
        /// </summary>
        public void SaveReports()
        {
            var J = 0;
            try
            {
                Thread thr = new Thread(this.SaveReports_);
                thr.Start();

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, J.ToString());

            }

        }

        /// <summary>
        /// Holds the last report task so that overlapping SaveReportsAsync calls can share it.
        /// </summary>
        private System.Threading.Tasks.Task task;
        /// <summary>
        /// A task that is still running or waiting to run is awaited again instead of starting a
        /// second; a task in any other state is replaced by a new run.
        /// </summary>
        public async System.Threading.Tasks.Task SaveReportsAsync()
        {
            try
            {
                if (task == null)
                {
                    task = System.Threading.Tasks.Task.Run(() => SaveReports_());
                }
                else
                {
                    if (task.Status != TaskStatus.Running && task.Status != TaskStatus.WaitingToRun)
                    {
                        task = System.Threading.Tasks.Task.Run(() => SaveReports_());
                    }
                }

                await task;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }

        }

        /// <summary>
        /// Replaces the stored detail rows for one account, then marks its tree row Sync2Server
        /// true. Returns true whenever it reaches the end; exceptions propagate to the caller.
        /// </summary>
        public static Boolean SaveReports(int HID, IXRIVAN.DAL.HesabTypes HType, System.Collections.Generic.List<IXRIVAN.galtemex.Reports.WebSanadDetail> Report_Tafsil)
        {

            // Old rows are deleted first, so a null or empty report leaves the account with no
            // detail rows.
            CLSSanadDetTemp.Delete(HID, HType);

            System.Collections.Generic.List<IXRIVAN.DAL.CLSSanadDetTemp> cl = new List<CLSSanadDetTemp>();
            if (Report_Tafsil != null && Report_Tafsil.Count > 0)
            {
                IXRIVAN.DAL.Database DB = new IXRIVAN.DAL.Database();
                foreach (var r in Report_Tafsil)
                {

                    // Copies each report line field by field, casting ASType to SanadType.
                    cl.Add(new CLSSanadDetTemp(r.HType, r.HID, r.Date, r.Description, r.ASID, (SanadType)r.ASType, r.Debit, r.Credit, r.Rem, r.UID, r.SanadNO, r.SanadST, r.KolID, r.MoeinID, r.tafsilID, r.Modified, r.Serial, r.discount, r.Price, r.QT, r.QT2, r.ID2, r.Bazaryab, r.VID, r.DPTID, r.PrdID, r.RDesc, r.TypeID, r.SanadDesc, r.DateMoaser));


                }
                // The new rows go to the database in one call once the list is built.
                DB.SaveSanadDetTemps(cl);
            }

            // Reloads the tree row by type and HesabID; if no row matches, h keeps its defaults,
            // including ID 0.
            var h = new CLSHesabTree(HType, HID);
            h.Sync2Server = true;
            h.Save();
            return true;
        }

        /// <summary>
        /// Lists rows with ST true whose Sync2Server text is False, and returns an empty list for a
        /// null cursor.
        /// </summary>
        public static System.Collections.Generic.List<CLSHesabTree> GetAll_ShouldUpdate()
        {
            List<CLSHesabTree> l = new List<CLSHesabTree>();

            String SQLString = "Select ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server  from Web_HesabTree where Sync2Server='False' and ST='True'";
            IXRIVAN.DAL.Database MyDB = new IXRIVAN.DAL.Database();
            Android.Database.ICursor Cr = MyDB.GetRecordCursor(SQLString);

            if (Cr == null)
            {
                return l;
            }
            for (int I = 0; I < Cr.Count; I++)
            {
                l.Add(new CLSHesabTree(Cr, I));
            }
            Cr.Close();
            return l;
        }

        /// <summary>
        /// Returns false only when an exception reaches the catch.
        /// </summary>
        public bool Save()
        {
            try
            {
                // Text fields are escaped inline, so they must not be null: Replace on null throws
                // and the catch turns that into false. Booleans become "True" or "False" to match
                // the reads and filters. Account and Modified use ToString with the current
                // culture, and Modified is taken at save time.
                String SQLString = "INSERT OR REPLACE INTO Web_HesabTree "
    + "(ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server)"
    + "values('"
+ this.ID + "','"
+ ((int)this.HesabType).ToString() + "','"
+ this.HesabID + "','"
+ this.Level + "','"
+ this.Parent + "','"
+ (this.Code.Replace("'", "''")) + "','"
+ (this.FullCode.Replace("'", "''")) + "','"
+ this.Updated + "','"
+ this.KolID + "','"
+ this.MoeinID + "','"
+ this.TafsilID + "','"
+ (this.Name.Replace("'", "''")) + "','"
+ (this.ParentName.Replace("'", "''")) + "','"
+ this.ST + "','"
+ (this.KolName.Replace("'", "''")) + "','"
+ (this.moeinName.Replace("'", "''")) + "','"
+ this.Mahiat + "','"
+ (this.mahiatName.Replace("'", "''")) + "','"
+ (this.CodeKol.Replace("'", "''")) + "','"
+ (this.CodeMoein.Replace("'", "''")) + "','"
+ this.Account.ToString() + "','"
+ this.Modified.ToString() + "','"
+ this.Sync2Server + "') ";

                IXRIVAN.DAL.Database MyDB = new IXRIVAN.DAL.Database();

                MyDB.ExecuteQuery(SQLString);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }

        }

        /// <summary>
        /// Hands the whole set to Database.SaveHesabTree and returns its result.
        /// </summary>
        public static bool BulkSave(System.Collections.Generic.IEnumerable<IXRIVAN.DAL.CLSHesabTree> hesabs)
        {
            IXRIVAN.DAL.Database MyDB = new IXRIVAN.DAL.Database();

            return MyDB.SaveHesabTree(hesabs);
        }

        #endregion

        #region Properties

        public int ID
        {
            get
            {
                return _ID;
            }
        }
        public HesabTypes HesabType
        {
            get
            {
                return _HesabType;
            }
            set
            {
                _HesabType = value;
            }
        }
        public int HesabID
        {
            get
            {
                return _HesabID;
            }
            set
            {
                _HesabID = value;
            }
        }
        public Int16 Level
        {
            get
            {
                return _Level;
            }
            set
            {
                _Level = value;
            }
        }
        public int Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = value;
            }
        }
        public string FullCode
        {
            get
            {
                return _FullCode;
            }
            set
            {
                _FullCode = value;
            }
        }
        public bool Updated
        {
            get
            {
                return _Updated;
            }
            set
            {
                _Updated = value;
            }
        }
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        public string ParentName
        {
            get
            {
                return _ParentName;
            }
            set
            {
                _ParentName = value;
            }
        }
        public bool ST
        {
            get
            {
                return _ST;
            }
            set
            {
                _ST = value;
            }
        }
        public string CodeKol
        {
            get
            {
                return _CodeKol;
            }
            set
            {
                _CodeKol = value;
            }
        }
        public string CodeMoein
        {
            get
            {
                return _CodeMoein;
            }
            set
            {
                _CodeMoein = value;
            }
        }
        public decimal Account
        {
            get
            {
                return _Account;
            }
            set
            {
                _Account = value;
            }
        }

        public bool Sync2Server
        {
            get
            {
                return _Sync2Server;
            }
            set
            {
                _Sync2Server = value;
            }
        }

        public string KolName
        {
            get
            {
                return _KolName;
            }
            set
            {
                _KolName = value;
            }
        }
        public string moeinName
        {
            get
            {
                return _MoeinName;
            }
            set
            {
                _MoeinName = value;
            }
        }
        public Int16 Mahiat
        {
            get
            {
                return _Mahiat;
            }
            set
            {
                _Mahiat = value;
            }
        }

        public string mahiatName
        {
            get
            {
                return _MahiatName;
            }
            set
            {
                _MahiatName = value;
            }
        }

        public int MoeinID
        {
            get
            {
                return _MoeinID;
            }
            set
            {
                _MoeinID = value;
            }
        }
        public int KolID
        {
            get
            {
                return _KolID;
            }
            set
            {
                _KolID = value;
            }
        }
        public int TafsilID
        {
            get
            {
                return _TafsilID;
            }
            set
            {
                _TafsilID = value;
            }
        }

        /// <summary>
        /// Computed on every read as the current time plus two minutes, so a read at 10:00 gives
        /// 10:02; nothing is stored.
        /// </summary>
        public DateTime Modified
        {
            get
            {
                return DateTime.Now.AddMinutes(2);
            }

        }

        /// <summary>
        /// One client shared by every instance and thread; SaveReports_ sets it to null so that the
        /// next access logs in again.
        /// </summary>
        private static IXRIVAN.galtemex.Reports.Reports _Reports;
        /// <summary>
        /// Built on first use with a cookie container kept across calls, decompression enabled and
        /// a Timeout of 15000; Login2 runs with the stored LoginInfo credentials before the client
        /// is first returned.
        /// </summary>
        public static IXRIVAN.galtemex.Reports.Reports Reports
        {
            get
            {
                if (_Reports == null)
                {
                    _Reports = new IXRIVAN.galtemex.Reports.Reports();
                    _Reports.CookieContainer = new System.Net.CookieContainer();
                    _Reports.EnableDecompression = true;
                    _Reports.Timeout = 15000;
                    _Reports.Login2(LoginInfo.UserName, LoginInfo.Password, LoginInfo.Extention_Reports);
                }

                return _Reports;

            }

        }

        /// <summary>
        /// Returns Name, so formatting the object as text shows its Name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        #endregion

    }

}
