/*
 * Keeps one process-wide SQLite connection to the app's local database file and wraps it in static
 * helpers. The static constructor opens or creates the file through CreateDatabase, and
 * RunDataBaseErtegha then issues CREATE TABLE IF NOT EXISTS for the tables the helpers read and
 * write. Read helpers return Android cursors or null, and write helpers return a bool or a row id.
 * Most helpers catch failures and log them to Loger and Firebase crash reporting rather than
 * rethrowing. Each query, insert and save helper first reopens the connection when _sqldb is still
 * null. The Save* methods bulk-write typed lists inside one transaction each, serialised on
 * _dbLock, so a batch is stored whole or not at all.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Database;
using Android.Database.Sqlite;
using Android.Content;
using IXRIVAN.DAL;

namespace IXRIVAN
{
    /// <summary>
    /// The class is static, so its state lives for the whole process and is shared by all threads.
    /// The static constructor below runs once, before the first member is used.
    /// </summary>
    static class Database
    {
        /// <summary>
        /// File name of the database under the app's personal folder. It is read when the static
        /// constructor runs and again on each lazy reopen. Changing it later only takes effect on a
        /// reopen that happens while _sqldb is null.
        /// </summary>
        public static string DbName = "BELRETRA";
        /// <summary>
        /// The single open connection. It is null until CreateDatabase succeeds and stays null if
        /// opening throws, which makes every helper try the open again on its next call.
        /// </summary>
        private static SQLiteDatabase _sqldb = null;
        /// <summary>
        /// Scratch holder for the statement text RunDataBaseErtegha is about to run; no other
        /// method reads it.
        /// </summary>
        private static string _sqldbQuery;
        /// <summary>
        /// Text of the last open outcome, either "Database: " plus the name plus " created" or "
        /// opened". It is empty while an open is in progress or after an open failed.
        /// </summary>
        private static string _sqldbMessage;
        /// <summary>
        /// The static constructor sets this false before the first open, and a successful open sets
        /// it true. Nothing in this class sets it back to false afterwards except the public
        /// setter.
        /// </summary>
        private static bool _sqldbAvailable;
        /// <summary>
        /// True when the last successful open had to create the file because it did not exist;
        /// false when an existing file was opened.
        /// </summary>
        private static bool _sqldbCreated;
        /// <summary>
        /// Monitor object taken by the Save* batch methods around their transactions. The
        /// single-statement helpers do not take it.
        /// </summary>
        private static Object _dbLock = new Object();

        /// <summary>
        /// Runs once per process. It resets the message and availability flag, then opens the file;
        /// a failed open leaves _sqldb null, so the helpers can reopen lazily. In C#, an exception
        /// that escapes a static constructor becomes a TypeInitializationException on every later
        /// access to the class, and only SQLiteException is caught here.
        /// </summary>
        static Database()
        {
            try
            {
                _sqldbMessage = "";
                _sqldbAvailable = false;
                // Static field initialisers run before this body, so _sqldb is still null here and
                // CreateDatabase always runs.
                if (_sqldb == null)
                {
                    CreateDatabase(DbName);
                }
            }
            catch (SQLiteException ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Creates every local table and index that does not exist yet. Each statement uses IF NOT
        /// EXISTS, so calling this on an existing file changes nothing and can be repeated. It also
        /// means a column added to a statement here never reaches a table that already exists on a
        /// device. All statements share one try block, so the first failing statement stops the
        /// rest: later tables stay uncreated and the error is only logged. If _sqldb is null, the
        /// first ExecSQL throws and that exception is caught here.
        /// </summary>
        public static void RunDataBaseErtegha()
        {
            try
            {
                // ID INTEGER PRIMARY KEY makes ID the SQLite rowid, so a row inserted without an
                // ID gets the next free one.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS User_ " +
                          "(ID INTEGER PRIMARY KEY," +
                          "Name VARCHAR," +
                          "Pass VARCHAR , " +
                          "Description VARCHAR," +
                          "Statuse VARCHAR ," +
                          "DepotID INTEGER, " +
                          "Code VARCHAR," +
                          "IDBank1 INTEGER ," +
                          "IDBank2 INTEGER ," +
                          "IDBank3 INTEGER ," +
                          "IDBank4 INTEGER ," +
                          "SandoghID Integer);"; //only for one user (Database limited to one user )
                _sqldb.ExecSQL(_sqldbQuery);

                // Product groups; SaveProductGroups writes them with replace-by-ID.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebPrdGroup2(" +
                          "ID INTEGER PRIMARY KEY," +
                          "name VARCHAR," +
                          "description VARCHAR , " +
                          "statuse VARCHAR, " +
                          "parentID INTEGER," +
                          "code VARCHAR," +
                          "fullCode VARCHAR," +
                          "pic VARCHAR," +
                          "IsSpecial VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebPrdVahed (" +
                          "ID INTEGER PRIMARY KEY," +
                          "name VARCHAR," +
                          "description VARCHAR , " +
                          "statuse VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                // The multi-unit table the invoice line screens read (empty until something fills it).
                _sqldb.ExecSQL(ClsprdVahedMulti.CreateTableQuery);

                // Product rows written by SaveProducts. Prices, sizes and stock values are
                // declared VARCHAR, which gives them TEXT affinity, so SQL comparisons and sorting
                // on them compare text unless the query casts. For example, '10' sorts before '9'.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS webProducts (" +
                          "ID INTEGER PRIMARY KEY," +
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
                          "VahedName VARCHAR,"+
                          "GroupName VARCHAR,"+
                          "Amount VARCHAR,"+
                          "V2ID INTEGER,"+
                          "V2Name VARCHAR,"+
                          "V2QT VARCHAR," +
                          "IsSpecial VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                // Customer groups; SaveCustomerGroups writes them with replace-by-ID.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebCusGroup (" +
                          "ID INTEGER PRIMARY KEY," +
                          "name VARCHAR," +
                          "description VARCHAR, " +
                          "statuse VARCHAR, " +
                          "IsSpecial VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebCusTitle (" +
                          "ID INTEGER PRIMARY KEY," +
                          "name VARCHAR," +
                          "ST VARCHAR );";
                _sqldb.ExecSQL(_sqldbQuery);

                // Customer rows written by SaveCustomerDetails and keyed by ID. TafsilLevel is not
                // in that method's column list.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS CusDetail(" +
                          "ID INTEGER PRIMARY KEY," +
                          "Name VARCHAR," +
                          "Family VARCHAR," +
                          "Tel1 VARCHAR," +
                          "Tel2 VARCHAR," +
                          "Fax VARCHAR," +
                          "Mob1 VARCHAR," +
                          "Mob2 VARCHAR," +
                          "Add1 VARCHAR," +
                          "Add2 VARCHAR," +
                          "Description VARCHAR," +
                          "Zip VARCHAR," +
                          "Account_First VARCHAR," +
                          "Account VARCHAR, " +
                          "Id_Group VARCHAR," +
                          "Status VARCHAR," +
                          "Title VARCHAR," +
                          "EtebarCheck VARCHAR," +
                          "EghtesadiNO VARCHAR," +
                          "CodeMeli VARCHAR, " +
                          "Company VARCHAR, " +
                          "Job VARCHAR," +
                          "Etebar VARCHAR," +
                          "Code VARCHAR," +
                          "VisitorId int," +
                          "PicFace VARCHAR," +
                          "PicSign VARCHAR," +
                          "GUID VARCHAR," +
                          "DefPrice INTEGER," +
                          "DepId INTEGER," +
                          "Location VARCHAR," +
                          "TafsilLevel INTEGER," +
                          "IsSpecial VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                // Key-value settings. Name is the primary key, which lets SaveAppSettings' INSERT
                // OR REPLACE overwrite a setting instead of adding a second row with the same
                // name.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS Setting (" +
                          "Name VARCHAR PRIMARY KEY," +
                          "Value VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);
                _sqldb.ExecSQL("CREATE INDEX IF NOT EXISTS settings_name_idx ON Setting([Name])");

                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebDepot (" +
                          "ID INTEGER PRIMARY KEY," +
                          "name VARCHAR," +
                          "Description VARCHAR," +
                          "statuse VARCHAR," +
                          "Manfi VARCHAR );";
                _sqldb.ExecSQL(_sqldbQuery);

                //Table tblWebPishfactor3 for saving factors and orders
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS tblWebPishfactor3 (" +
                          "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                          "ID2 INTEGER, " +
                          "Date VARCHAR," +
                          "HID INTEGER," +
                          "Discount VARCHAR," +
                          "Description VARCHAR ," +
                          "Keraye VARCHAR," +
                          "Maliat VARCHAR," +
                          "Bazaryab VARCHAR, " +
                          "ISRead VARCHAR," +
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
                          "BeforeAccount VARCHAR,"+
                          "AfterAccount VARCHAR);";
            // tblWebPishfactor3 declares AUTOINCREMENT, so SQLite never hands out an ID that was
            // used before, even after deletes. The plain INTEGER PRIMARY KEY tables can reuse the
            // highest ID once its row is deleted.
            _sqldb.ExecSQL(_sqldbQuery);


                // Also AUTOINCREMENT. Rows have no uniqueness beyond ID, so inserting the same
                // line twice stores two rows.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS webPishfactorDetails (" +
                          "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                          "OrderID INTEGER, " +
                          "ProductID INTEGER," +
                          "Quantity VARCHAR," +
                          "Price VARCHAR," +
                          "DepotID INTEGER ," +
                          "Description VARCHAR," +
                          "Discount VARCHAR," +
                          "Code VARCHAR, " +
                          "UserID INTEGER," +
                          "VID INTEGER," +
                          "V2QT VARCHAR," +
                          "V2Price VARCHAR," +
                          "RowSum VARCHAR," +
                          "TypeID INTEGER," +
                          "Bazaryab VARCHAR," +
                          "BHID INTEGER," +
                          "BHType INTEGER," +
                          "Serial VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                // Web_SanadDetail_Temporary has no primary key, so every insert adds a row.
                // SaveSanadDetTemps uses plain INSERT, so saving the same batch again stores it a
                // second time unless its rows are deleted first.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS Web_SanadDetail_Temporary (" +
                       "HType int, " +
                       "HID int," +
                       "DATE VARCHAR," +
                       "DESCRIPTION NVARCHAR," +
                       "ASID int ," +
                       "ASType int," +
                       "Debit VARCHAR," +
                       "Credit VARCHAR, " +
                       "Rem VARCHAR," +
                       "UID VARCHAR," +
                       "SanadNO int," +
                       "SanadST int," +
                       "KolID int," +
                       "MoeinID int," +
                       "TafsilID int," +
                       "Modified VARCHAR," +
                       "Serial NVARCHAR," +
                       "Discount VARCHAR," +
                       "Price VARCHAR," +
                       "QT VARCHAR," +
                       "QT2 VARCHAR," +
                       "ID2 int," +
                       "Bazaryab VARCHAR," +
                       "VID VARCHAR," +
                       "DPTID VARCHAR," +
                       "PrdID int," +
                       "RDesc nVARCHAR," +
                       "TypeID VARCHAR," +
                       "SanadDesc NVARCHAR," +
                       "DateMoaser VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);
                // Index on HID, so queries filtered by HID do not scan the whole table.
                _sqldb.ExecSQL("CREATE INDEX IF NOT EXISTS sanadDetail_HId_idx ON Web_SanadDetail_Temporary(HID)");

                // Written by SaveHesabTree, which replaces rows by ID.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS Web_HesabTree (" +
                          "ID INTEGER PRIMARY KEY," +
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
                          "MahiatName NVARCHAR,"+
                          "CodeKol NVARCHAR," +
                          "CodeMoein NVARCHAR," +
                          "Account VARCHAR," +
                          "Modified VARCHAR," +
                          "Sync2Server VARCHAR," +
                          "TafsilLevel INTEGER);";

                _sqldb.ExecSQL(_sqldbQuery);
                // Index on HesabID, which is not the primary key, for lookups by that column.
                _sqldb.ExecSQL("CREATE INDEX IF NOT EXISTS hesabtree_hesabId_idx ON Web_HesabTree(HesabID)");

                // The composite primary key (ID_anbar, ID_Products) allows one row per pair.
                // SavePrdAnbarRelation's replace overwrites the row for a pair: saving (1, 50)
                // twice leaves one row holding the later values.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebProducts_anbar_relation2 (" +
                    "ID_anbar smallint," +
                    "ID_Products INTEGER," +
                    "amount_first VARCHAR," +
                    "amount VARCHAR , " +
                    "statuse VARCHAR," +
                    "Price VARCHAR," +
                    "Min VARCHAR," +
                    "Modified DateTime," +
                    "PRIMARY KEY (ID_anbar,ID_Products));";
                _sqldb.ExecSQL(_sqldbQuery);
                // The key's automatic index starts with ID_anbar, so lookups by ID_Products alone
                // need this separate index.
                _sqldb.ExecSQL("CREATE INDEX IF NOT EXISTS prdAnbarRelation_ProductId_idx ON WebProducts_anbar_relation2(ID_Products)");

                // WebReception1 uses AUTOINCREMENT like the invoice tables, so its IDs are never
                // reused.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebReception1 (" +
                    "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "ID2 INTEGER," +
                    "SanadST VARCHAR, " +
                    "SanadNO integer," +
                    "Type VARCHAR," +
                    "IDCustomer INTEGER," +
                    "IDUser INTEGER ," +
                    "Description VARCHAR," +
                    "Date VARCHAR," +
                    "status VARCHAR, " +
                    "Sum VARCHAR," +
                    "GUID VARCHAR,"+
                    "ServerID INTEGER," +
                    "ISMovaghat VARCHAR,"+
                    "DeliveryID INTEGER);";
                    _sqldb.ExecSQL(_sqldbQuery);

                // WebPayment has the same columns as WebReception1 except status, with SanadSt,
                // SanadNo and IsMovaghat spelled in a different case. SQLite column names are
                // case-insensitive, so queries can use either spelling.
                _sqldb.ExecSQL("CREATE TABLE IF NOT EXISTS WebPayment (" +
                    "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "ID2 INTEGER," +
                    "SanadSt VARCHAR, " +
                    "SanadNo INTEGER," +
                    "Type VARCHAR," +
                    "IDCustomer INTEGER," +
                    "IDUser INTEGER ," +
                    "Description VARCHAR," +
                    "Date VARCHAR, " +
                    "Sum VARCHAR,"+
                    "GUID VARCHAR,"+
                    "ServerID INTEGER,"+
                    "IsMovaghat VARCHAR," +
                    "DeliveryID INTEGER);");

                // PaymentId here and in the next three tables is a plain INTEGER with no declared
                // foreign key. SQLite therefore neither checks it against WebPayment nor cascades
                // deletes.
                _sqldb.ExecSQL("CREATE TABLE IF NOT EXISTS WebPaymentCheckM (" +
                    "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "PaymentId INTEGER," +
                    "CheckId INTEGER," +
                    "Description VARCHAR);");

                _sqldb.ExecSQL("CREATE TABLE IF NOT EXISTS WebPaymentCheckSh (" +
                    "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "PaymentId INTEGER, " +
                    "Number VARCHAR," +
                    "BankId INTEGER,"+
                    "Price VARCHAR," +
                    "DateSarresid VARCHAR," +
                    "Description VARCHAR);");

                _sqldb.ExecSQL("CREATE TABLE IF NOT EXISTS WebPaymentHavale (" +
                    "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "PaymentId INTEGER, " +
                    "Number VARCHAR,"+
                    "BankId INTEGER,"+
                    "Price VARCHAR," +
                    "DateM VARCHAR," +
                    "Description VARCHAR);");

                _sqldb.ExecSQL("CREATE TABLE IF NOT EXISTS WebPaymentNaghd (" +
                    "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                    "PaymentId INTEGER, "+
                    "IDSandogh INTEGER," +
                    "Price VARCHAR," +
                    "Description VARCHAR);");

                // ImageInfo has no primary key or unique column, so nothing in the schema prevents
                // duplicate rows.
                _sqldb.ExecSQL("CREATE TABLE IF NOT EXISTS ImageInfo(Modified VARCHAR, Crc INTEGER, Name VARCHAR, FullPath VARCHAR, Part INTEGER)");
                
                // IDSanad in this and the next two tables is likewise a plain INTEGER rather than
                // a declared foreign key.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebReceptionCheck (ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                            "IDSanad INTEGER," +
                            "Aval2re VARCHAR, " +
                            "Number VARCHAR," +
                            "BankName VARCHAR," +
                            "Price VARCHAR," +
                            "Statuse VARCHAR ," +
                            "Personal VARCHAR,"+
                            "Date VARCHAR,"+
                            "HesabNum VARCHAR, "+
                            "PoshtNomreh VARCHAR,"+
                            "Description VARCHAR,"+
                            "Modified VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebReceptionHavale (" +
                              "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                             "IDSanad INTEGER, " +
                             "Number VARCHAR,"+
                             "IDBank INTEGER," +
                             "Price NVARCHAR," +
                             "Date VARCHAR ," +
                             "Description VARCHAR,"+
                             "Modified VARCHAR,"+
                             "Type VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebReceptionNaghd (" +
                             "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                             "IDSanad INTEGER, "+
                             "IDSandogh INTEGER," +
                             "Price VARCHAR," +
                             "Description NVARCHAR," +
                             "DateM VARCHAR ," +
                             "DateSH VARCHAR,"+
                             "Modified VARCHAR);";
                _sqldb.ExecSQL(_sqldbQuery);

                // FirstLogin has no key, so each insert adds another row.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS FirstLogin (" +
                          "LoggedIn Integer );";
                _sqldb.ExecSQL(_sqldbQuery);

                // ID INTEGER PRIMARY KEY is the rowid, so GPS rows inserted without an ID are
                // numbered automatically.
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS GPS (" +
                       "ID INTEGER PRIMARY KEY," +
                       "Location VARCHAR," +
                       "UserACCID INTEGER," +
                       "DateM VARCHAR," +
                       "ServerID Integer);";
                _sqldb.ExecSQL(_sqldbQuery);


                //errLog
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS WebErrLog1 (ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                            "UserID VARCHAR," +
                            "Date VARCHAR," +
                            "Exception VARCHAR," +
                            "Description VARCHAR," +
                            "FuncName VARCHAR," +
                            "ClassName VARCHAR," +
                            "GUID VARCHAR," +
                            "StackTrace VARCHAR," +
                            "CPUSerial VARCHAR," +
                            "HDDSerial VARCHAR," +
                            "LKSerial VARCHAR," +
                            "DepU_UserName VARCHAR," +
                            "DepU_Pass VARCHAR);";
                // WebErrLog1 rows get AUTOINCREMENT IDs, so deleted IDs are not reused.
                _sqldb.ExecSQL(_sqldbQuery);

                //visitTour
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS VisitTour (Id INTEGER PRIMARY KEY, " +
                           "VisitorId INTEGER, " +
                           "DateM VARCHAR, " +
                           "DateSh varchar, " +
                           "UId INTEGER, " +
                           "Status INTEGER, " +
                           "Description VARCHAR, " +
                           "StartDate VARCHAR, " +
                           "EndDate VARCHAR, " +
                           "CreationDate VARCHAR, " +
                           "VisitNo INTEGER);";
                // Id INTEGER PRIMARY KEY is the rowid of VisitTour.
                _sqldb.ExecSQL(_sqldbQuery);

                //visitDetail
                _sqldbQuery = "CREATE TABLE IF NOT EXISTS VisitDetail (Id INTEGER, " +
                            "VisitId INTEGER NOT NULL, " +
                            "HId INTEGER, " +
                            "OrderId INTEGER, " +
                            "Priority INTEGER, " +
                            "GUID VARCHAR, " +
                            "EndDate VARCHAR, " +
                            "VisitStatus INTEGER, " +
                            "AdminDescription VARCHAR, " +
                            "VisitorDescription VARCHAR, " +
                            "PRIMARY KEY (VisitId, HId));";

                // VisitDetail's key is (VisitId, HId), so an HId can appear once per visit. Id is
                // not declared unique, and VisitId must not be NULL.
                _sqldb.ExecSQL(_sqldbQuery);

                // The statement text comes from ClsScript. It runs last, so a failure in any
                // earlier statement means it is never run.
                _sqldbQuery = ClsScript.CreateTableQuery;
                _sqldb.ExecSQL(_sqldbQuery);

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }
        /// <summary>
        /// Plain accessor over _sqldbAvailable. Setting it changes only the flag; it does not open
        /// or close the connection.
        /// </summary>
        public static bool DatabaseAvailable
        {
            get
            {
                return _sqldbAvailable;
            }
            set
            {
                _sqldbAvailable = value;
            }

        }

        /// <summary>
        /// Read/write access to the last open message. Writing it has no effect on the connection.
        /// </summary>
        public static string Message
        {
            get
            {
                return _sqldbMessage;
            }
            set
            {
                _sqldbMessage = value;
            }

        }

        /// <summary>
        /// Tells callers whether the last successful open created a new file. Setting it changes
        /// only the flag.
        /// </summary>
        public static bool Created
        {
            get
            {
                return _sqldbCreated;
            }
            set
            {
                _sqldbCreated = value;
            }

        }

        /// <summary>
        /// Opens the file in the personal folder, creating it when absent, and records which case
        /// happened in _sqldbCreated and _sqldbMessage. On SQLiteException the error is logged
        /// together with the name. In that case _sqldb and _sqldbAvailable keep their previous
        /// values and the message stays empty.
        /// </summary>
        private static void CreateDatabase(String sqldbName)
        {
            try
            {
                _sqldbMessage = "";
                // The name is used exactly as given, with no extension added.
                string dbPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), sqldbName);

                // The existence check is what sets the Created flag. OpenOrCreateDatabase alone
                // would also open an existing file but could not tell the two cases apart.
                if (!System.IO.File.Exists(dbPath))
                {
                    _sqldb = SQLiteDatabase.OpenOrCreateDatabase(dbPath, null);
                    _sqldbMessage = "Database: " + sqldbName + " created";
                    _sqldbCreated = true;
                }
                else
                {
                    // Open the database
                    _sqldb = SQLiteDatabase.OpenDatabase(dbPath, null, DatabaseOpenFlags.OpenReadwrite);
                    _sqldbMessage = "Database: " + sqldbName + " opened";
                    _sqldbCreated = false;
                }
                // Reached only when one of the two open calls returned without throwing.
                _sqldbAvailable = true;
            }
            catch (SQLiteException ex)
            {
                Loger.StartLog(ex, sqldbName);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }

        }

        /// <summary>
        /// Runs a raw query with no bound arguments and returns the cursor open. This method does
        /// not close it, so the caller must. Returns null when RawQuery throws SQLiteException;
        /// other exception types propagate. A call with only a query string resolves to this
        /// overload rather than the params one, because C# prefers a candidate applicable in normal
        /// form over one that needs an expanded params array.
        /// </summary>
        public static ICursor GetRecordCursor(String sqlQuery)
        {
            ICursor csr = null;

            // If the open in the static constructor failed, it is tried again here. If this open
            // also fails, _sqldb stays null and the call below raises an exception that is not a
            // SQLiteException, so it reaches the caller.
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            try
            {
                csr = _sqldb.RawQuery(sqlQuery, null);
            }
            catch (SQLiteException ex)
            {
                Loger.StartLog(ex, sqlQuery);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }

            // Null here means the query failed. A query that matches nothing still returns a
            // non-null cursor whose Count is 0.
            return csr;
        }

        /// <summary>
        /// The same with the values bound to the query's ? placeholders.
        /// </summary>
        public static ICursor GetRecordCursor(String sqlQuery, params string[] args)
        {
            // Same lazy reopen as in the overload above.
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }
            try
            {
                // Each ? in the query takes the next args element, in order, as text. For example,
                // "SELECT * FROM CusDetail WHERE ID = ?" with "12" matches ID 12, because SQLite
                // applies the INTEGER column's affinity to the bound text when comparing.
                return _sqldb.RawQuery(sqlQuery, args);
            }
            catch (SQLiteException ex)
            {
                Loger.StartLog(ex, sqlQuery);
                Firebase.Crash.FirebaseCrash.Report(ex);
                // Failure is signalled by returning null from inside the handler; other exception
                // types still propagate.
                return null;
            }
        }

        /// <summary>
        /// ExecuteQuery with the values bound to the query's ? placeholders.
        /// </summary>
        public static bool ExecuteQuery(String sqlQuery, params object[] args)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }
            try
            {
                // Each ? takes the next element of args. ExecSQL returns no rows, so this suits
                // INSERT, UPDATE, DELETE and DDL.
                _sqldb.ExecSQL(sqlQuery, args);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, sqlQuery);
                Firebase.Crash.FirebaseCrash.Report(ex);
                // Any exception, not only SQLiteException, becomes false here.
                return false;
            }
        }

        /// <summary>
        /// Moves RawQuery onto a thread-pool thread, while the lazy reopen before the await still
        /// runs on the calling thread. The cursor is assigned inside the lambda, so if RawQuery
        /// throws, csr stays null and null is returned. Exceptions other than SQLiteException
        /// propagate from the await.
        /// </summary>
        public async static Task<ICursor> GetRecordCursorAsync(String sqlQuery)
        {
            ICursor csr = null;

            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            try
            {
                await Task.Run(() => csr = _sqldb.RawQuery(sqlQuery, null));
            }
            catch (SQLiteException ex)
            {
                Loger.StartLog(ex, sqlQuery);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }

            return csr;
        }

        /// <summary>
        /// Inserts one row with the values in cv and returns the new rowid, or -1 on failure.
        /// </summary>
        public static long Insert(string table, ContentValues cv)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            // Android's Insert also returns -1 when the insert fails, so callers only need to test
            // for -1.
            long res = -1;

            try
            {
                res = _sqldb.Insert(table, null, cv);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }

            return res;
        }

        /// <summary>
        /// Uses conflict mode Replace. A row that collides on the primary key or a unique
        /// constraint is deleted and the new row inserted, so columns missing from cv end up NULL
        /// or at their default instead of keeping their old values. Returns the rowid or -1.
        /// </summary>
        public static long InsertOrReplace(string table, ContentValues cv)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            long res = -1;

            try
            {
                res = _sqldb.InsertWithOnConflict(table, null, cv, Conflict.Replace);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }

            return res;
        }

        /// <summary>
        /// Runs one statement without arguments and returns whether it completed. Failures are
        /// logged and reported, and the message is also written to the Firebase crash log together
        /// with the statement text; the params overload does not write that log entry.
        /// </summary>
        public static bool ExecuteQuery(String sqlQuery)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }
            bool ret = false;
            try
            {
                _sqldb.ExecSQL(sqlQuery);
                ret = true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, sqlQuery);
                Firebase.Crash.FirebaseCrash.Report(ex);
                Firebase.Crash.FirebaseCrash.Log(ex.Message + " " + sqlQuery);
            }

            return ret;
        }

        /// <summary>
        /// Same as ExecuteQuery, but ExecSQL runs on a thread-pool thread. The await rethrows any
        /// exception from it into the catch below, so the result is true only when the statement
        /// completed.
        /// </summary>
        public async static Task<bool> ExecuteQueryAsync(String sqlQuery)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }
            bool ret = false;
            try
            {
                await Task.Run(() =>
              _sqldb.ExecSQL(sqlQuery)
              );
                ret = true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, sqlQuery);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }

            return ret;
        }

        /// <summary>
        /// Runs one statement and discards any failure. Nothing is logged, reported or returned, so
        /// the caller cannot tell whether the statement ran.
        /// </summary>
        public static void ExecuteQuery_ErrorLog(String sqlQuery)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }
            try
            {
                _sqldb.ExecSQL(sqlQuery);
            }
            catch (Exception ex2)
            {
                // The message is read into a local and not used further.
                var x = ex2.Message;
            }
        }

        /// <summary>
        /// Inserts all rows of the list into Web_SanadDetail_Temporary in one transaction,
        /// compiling the statement once and re-binding it for each row. If any row fails, no row of
        /// the batch is kept and false is returned. A null list throws from ToList before any
        /// handler is reached.
        /// </summary>
        public static bool SaveSanadDetTemps(IEnumerable<ClsSanadDetTemp> list)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            bool ret = false;
            // ToList gives the Count check and the indexed loop below one fixed snapshot of the
            // sequence.
            var lst = list.ToList();

            // An empty list counts as success: true is returned without compiling a statement or
            // opening a transaction.
            if (lst.Count <= 0)
            {
                return true;
            }

            // Thirty placeholders match the thirty listed columns. The first argument of each Bind
            // call below is the 1-based position of its ?. Adding a column at the end means one
            // more ? and Bind call; inserting one in the middle means renumbering every later
            // Bind.
            var cstmt = _sqldb.CompileStatement("INSERT into Web_SanadDetail_Temporary (HType,HID,DATE,DESCRIPTION,ASID,ASType,Debit,Credit,Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial,discount,Price,QT,QT2,ID2,Bazaryab,VID,DPTID,PrdID,RDesc,TypeID,SanadDesc,DateMoaser) values(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)");

            // The lock makes the Save* batches wait for each other, so two of them never run
            // overlapping transactions on the shared connection. It does not cover the
            // single-statement helpers.
            lock (_dbLock)
            {
                try
                {
                    _sqldb.BeginTransaction();

                    for (int i = 0; i < lst.Count; i++)
                    {
                        // ClearBindings resets all positions before each row, so nothing carries
                        // over from the previous row.
                        cstmt.ClearBindings();
                        cstmt.BindLong(1, lst[i].HType);
                        cstmt.BindLong(2, lst[i].HId);
                        // Values bound with ToString() are stored as whatever their type's
                        // ToString returns; for culture-sensitive types that text follows the
                        // device culture.
                        cstmt.BindString(3, lst[i].Date.ToString());
                        cstmt.BindString(4, lst[i].Description);
                        cstmt.BindLong(5, lst[i].AsId);
                        // AsType is cast to int before binding, so its numeric value is stored.
                        cstmt.BindLong(6, (int)lst[i].AsType);
                        cstmt.BindString(7, lst[i].Debit.ToString());
                        cstmt.BindString(8, lst[i].Credit.ToString());
                        cstmt.BindString(9, lst[i].Rem.ToString());
                        cstmt.BindString(10, lst[i].UId.ToString());
                        cstmt.BindLong(11, lst[i].SanadNo);
                        cstmt.BindLong(12, lst[i].SanadSt);
                        cstmt.BindLong(13, lst[i].KolId);
                        cstmt.BindLong(14, lst[i].MoeinId);
                        cstmt.BindLong(15, lst[i].TafsilId);
                        cstmt.BindString(16, lst[i].Modified.ToString());
                        cstmt.BindString(17, lst[i].Serial);
                        cstmt.BindString(18, lst[i].Discount.ToString());
                        cstmt.BindString(19, lst[i].Price.ToString());
                        cstmt.BindString(20, lst[i].Qt.ToString());
                        cstmt.BindString(21, lst[i].Qt2.ToString());
                        cstmt.BindLong(22, lst[i].Id2);
                        cstmt.BindString(23, lst[i].Bazaryab.ToString());
                        cstmt.BindString(24, lst[i].VId.ToString());
                        cstmt.BindString(25, lst[i].DptId.ToString());
                        cstmt.BindLong(26, lst[i].PrdId);
                        cstmt.BindString(27, lst[i].RDesc);
                        cstmt.BindString(28, lst[i].TypeId.ToString());
                        cstmt.BindString(29, lst[i].SanadDesc);
                        cstmt.BindString(30, lst[i].DateMoaser.ToString());

                        // ExecuteInsert runs the compiled INSERT for the current bindings and
                        // returns the new rowid, which is not used here.
                        cstmt.ExecuteInsert();
                    }
                    // Marks the transaction to commit. Without this call, EndTransaction in the
                    // finally block rolls back every row of the batch.
                    _sqldb.SetTransactionSuccessful();
                    ret = true;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "Error saving gardesh to db");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    ret = false;
                }
                finally
                {
                    // Runs on both paths: it commits if SetTransactionSuccessful was reached and
                    // rolls back otherwise. Because it sits inside the lock, the lock is released
                    // only after the transaction has ended.
                    _sqldb.EndTransaction();
                }
            }

            return ret;
        }
         

        /// <summary>
        /// Upserts name/value pairs into Setting in one transaction. A list that names the same
        /// setting twice keeps the later value: ("Lang","fa") followed by ("Lang","en") leaves one
        /// row, Lang=en. An empty list returns true, and any failure rolls back the whole list and
        /// returns false.
        /// </summary>
        public static bool SaveAppSettings(IEnumerable<ClsSetting> settings)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            bool ret = false;
            var lst = settings.ToList();

            if (lst.Count <= 0)
            {
                return true;
            }

            // The compiled statement is reused for every pair, so the SQL is parsed once per call.
            var cstmt = _sqldb.CompileStatement("INSERT OR REPLACE INTO Setting(Name, Value) values(?,?)");

            lock (_dbLock)
            {
                try
                {
                    _sqldb.BeginTransaction();

                    for (int i = 0; i < lst.Count; i++)
                    {
                        cstmt.ClearBindings();
                        cstmt.BindString(1, lst[i].Name);
                        cstmt.BindString(2, lst[i].Value);
                        cstmt.ExecuteInsert();
                    }
                    _sqldb.SetTransactionSuccessful();
                    ret = true;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "Error saving app settings to db");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    ret = false;
                }
                finally
                {
                    _sqldb.EndTransaction();
                }
            }

            return ret;
        }

        /// <summary>
        /// Upserts customers into CusDetail by ID in one transaction, with the same empty-list,
        /// rollback and return rules as SaveSanadDetTemps. OR REPLACE deletes the old row before
        /// inserting, so any column not in this statement, such as TafsilLevel, is NULL on every
        /// row written here, even if it held a value before.
        /// </summary>
        public static bool SaveCustomerDetails(IEnumerable<ClsCustomerDetail> customers)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            bool ret = false;
            var lst = customers.ToList();

            if (lst.Count <= 0)
            {
                return true;
            }

            // Thirty-two placeholders match the thirty-two listed columns; each Bind index below
            // is the position of its ?.
            var cstmt = _sqldb.CompileStatement("INSERT OR REPLACE INTO CusDetail(ID, Name,Family,Tel1,Tel2,Fax,Mob1,Mob2,Add1,Add2,Description,Zip,Account_First,Account,Id_Group,Status,Title,EtebarCheck,EghtesadiNO,CodeMeli,Company,Job,Etebar,Code,VisitorId,PicFace,PicSign,GUID,DefPrice,DepId,Location,IsSpecial) values(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)");

            lock (_dbLock)
            {
                try
                {
                    _sqldb.BeginTransaction();

                    for (int i = 0; i < lst.Count; i++)
                    {
                        cstmt.ClearBindings();
                        cstmt.BindLong(1, lst[i].Id);
                        cstmt.BindString(2, lst[i].Name);
                        cstmt.BindString(3, lst[i].Family);
                        cstmt.BindString(4, lst[i].Tel1);
                        cstmt.BindString(5, lst[i].Tel2);
                        cstmt.BindString(6, lst[i].Fax);
                        cstmt.BindString(7, lst[i].Mob1);
                        cstmt.BindString(8, lst[i].Mob2);
                        cstmt.BindString(9, lst[i].Address1);
                        cstmt.BindString(10, lst[i].Address2);
                        cstmt.BindString(11, lst[i].Description);
                        cstmt.BindString(12, lst[i].Zip);
                        // These values are bound as text and land in VARCHAR columns, so they are
                        // stored as exactly that text.
                        cstmt.BindString(13, lst[i].AccountFirst.ToString());
                        cstmt.BindString(14, lst[i].Account.ToString());
                        cstmt.BindString(15, lst[i].IdGroup.ToString());
                        cstmt.BindString(16, lst[i].Status.ToString());
                        cstmt.BindString(17, lst[i].Title.ToString());
                        cstmt.BindString(18, lst[i].EtebarCheck.ToString());
                        cstmt.BindString(19, lst[i].EghtesadiNo);
                        cstmt.BindString(20, lst[i].CodeMeli);
                        cstmt.BindString(21, lst[i].Company);
                        cstmt.BindString(22, lst[i].Job);
                        cstmt.BindString(23, lst[i].Etebar.ToString());
                        cstmt.BindString(24, lst[i].Code);
                        cstmt.BindLong(25, lst[i].VisitorId);
                        cstmt.BindString(26, lst[i].PicFace);
                        cstmt.BindString(27, lst[i].PicSign);
                        cstmt.BindString(28, lst[i].GUID.ToString());
                        cstmt.BindLong(29, lst[i].DefPrice);
                        cstmt.BindLong(30, lst[i].DepID);
                        cstmt.BindString(31, lst[i].Location);
                        cstmt.BindString(32, lst[i].IsSpecial.ToString());
                        cstmt.ExecuteInsert();
                    }
                    _sqldb.SetTransactionSuccessful();
                    ret = true;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "Error saving customer details to db");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    ret = false;
                }
                finally
                {
                    _sqldb.EndTransaction();
                }
            }

            return ret;
        }

        /// <summary>
        /// Upserts customer groups into WebCusGroup by ID, with the same transaction, empty-list
        /// and failure rules as the other Save* methods.
        /// </summary>
        public static bool SaveCustomerGroups(IEnumerable<ClsCusGroup> groups)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            bool ret = false;
            var lst = groups.ToList();

            if (lst.Count == 0)
            {
                return true;
            }

            // Five placeholders match five columns; Status and IsSpecial are stored as their
            // ToString() text.
            var cstmt = _sqldb.CompileStatement("INSERT OR REPLACE INTO WebCusGroup (ID,name,description,statuse,IsSpecial) values(?,?,?,?,?)");

            lock (_dbLock)
            {
                try
                {
                    _sqldb.BeginTransaction();

                    for (int i = 0; i < lst.Count; i++)
                    {
                        cstmt.ClearBindings();
                        cstmt.BindLong(1, lst[i].Id);
                        cstmt.BindString(2, lst[i].Name);
                        cstmt.BindString(3, lst[i].Description);
                        cstmt.BindString(4, lst[i].Status.ToString());
                        cstmt.BindString(5, lst[i].IsSpecial.ToString());

                        cstmt.ExecuteInsert();
                    }
                    _sqldb.SetTransactionSuccessful();
                    ret = true;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "Error saving customer groups to db");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    ret = false;
                }
                finally
                {
                    _sqldb.EndTransaction();
                }
            }

            return ret;
        }

        /// <summary>
        /// Upserts products into webProducts by ID in one transaction. The Amount column is not in
        /// the column list, so after a replace it is NULL for every product written here.
        /// </summary>
        public static bool SaveProducts(IEnumerable<ClsProducts> products)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            bool ret = false;
            var lst = products.ToList();

            if (lst.Count == 0)
            {
                return true;
            }

            // Forty placeholders match forty listed columns, in the same order as the Bind calls
            // below.
            var cstmt = _sqldb.CompileStatement(
                "INSERT OR REPLACE INTO webProducts (ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,V2ID,V2Name,V2QT,IsSpecial) values(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)");
            lock (_dbLock)
            {
                try
                {
                    _sqldb.BeginTransaction();

                    for (int i = 0; i < lst.Count; i++)
                    {
                        cstmt.ClearBindings();
                        cstmt.BindLong(1, lst[i].Id);
                        // IdProducts is bound as text although ID_PRODUCTS is INTEGER. SQLite's
                        // INTEGER affinity stores numeric text such as "1024" as the integer 1024;
                        // non-numeric text stays text.
                        cstmt.BindString(2, lst[i].IdProducts);
                        cstmt.BindLong(3, lst[i].Vahed);
                        cstmt.BindString(4, lst[i].Name);
                        cstmt.BindString(5, lst[i].Description);
                        cstmt.BindString(6, lst[i].IdGroup.ToString());
                        cstmt.BindString(7, lst[i].Status.ToString());
                        cstmt.BindString(8, lst[i].Buy1.ToString());
                        cstmt.BindString(9, lst[i].Buy2.ToString());
                        cstmt.BindString(10, lst[i].Buy3.ToString());
                        cstmt.BindString(11, lst[i].Sell1.ToString());
                        cstmt.BindString(12, lst[i].Sell2.ToString());
                        cstmt.BindString(13, lst[i].Sell3.ToString());
                        cstmt.BindString(14, lst[i].Sell4.ToString());
                        cstmt.BindString(15, lst[i].Sell5.ToString());
                        cstmt.BindString(16, lst[i].Sell6.ToString());
                        cstmt.BindString(17, lst[i].Sell7.ToString());
                        cstmt.BindString(18, lst[i].Sell8.ToString());
                        cstmt.BindString(19, lst[i].Pic);
                        cstmt.BindString(20, lst[i].Modified.ToString());
                        cstmt.BindString(21, lst[i].H.ToString());
                        cstmt.BindString(22, lst[i].W.ToString());
                        cstmt.BindString(23, lst[i].Weight.ToString());
                        cstmt.BindString(24, lst[i].T1);
                        cstmt.BindString(25, lst[i].T2);
                        cstmt.BindString(26, lst[i].T3);
                        cstmt.BindString(27, lst[i].T4);
                        cstmt.BindString(28, lst[i].T5);
                        cstmt.BindString(29, lst[i].T6);
                        cstmt.BindString(30, lst[i].T7);
                        cstmt.BindString(31, lst[i].T8);
                        cstmt.BindString(32, lst[i].Mojodi.ToString());
                        cstmt.BindString(33, lst[i].BazaryabPercent.ToString());
                        cstmt.BindString(34, lst[i].DiscountPercent.ToString());
                        cstmt.BindString(35, lst[i].VahedName);
                        cstmt.BindString(36, lst[i].GroupName);
                        cstmt.BindLong(37, lst[i].V2Id);
                        cstmt.BindString(38, lst[i].V2Name);
                        cstmt.BindString(39, lst[i].V2Qt.ToString());
                        cstmt.BindString(40, lst[i].IsSpecial.ToString());

                        cstmt.ExecuteInsert();
                    }
                    _sqldb.SetTransactionSuccessful();
                    ret = true;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "Error saving products to db");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    ret = false;
                }
                finally
                {
                    _sqldb.EndTransaction();
                }
            }

            return ret;
        }

        /// <summary>
        /// Upserts product groups into WebPrdGroup2 by ID, with the same transaction, empty-list
        /// and failure rules as the other Save* methods.
        /// </summary>
        public static bool SaveProductGroups(IEnumerable<ClsPrdGroup> groups)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            bool ret = false;
            var lst = groups.ToList();

            if (lst.Count == 0)
            {
                return true;
            }

            // Nine placeholders match nine columns. ParentId is bound as a number into the INTEGER
            // parentID column.
            var cstmt = _sqldb.CompileStatement("INSERT OR REPLACE INTO WebPrdGroup2 (ID,name,description,statuse,parentID,code,fullCode,pic,IsSpecial) values(?,?,?,?,?,?,?,?,?)");

            lock (_dbLock)
            {
                try
                {
                    _sqldb.BeginTransaction();

                    for (int i = 0; i < lst.Count; i++)
                    {
                        cstmt.ClearBindings();
                        cstmt.BindLong(1, lst[i].Id);
                        cstmt.BindString(2, lst[i].Name);
                        cstmt.BindString(3, lst[i].Description);
                        cstmt.BindString(4, lst[i].Status.ToString());
                        cstmt.BindLong(5, lst[i].ParentId);
                        cstmt.BindString(6, lst[i].Code);
                        cstmt.BindString(7, lst[i].FullCode.ToString());
                        cstmt.BindString(8, lst[i].Pic.ToString());
                        cstmt.BindString(9, lst[i].IsSpecial.ToString());
                        cstmt.ExecuteInsert();
                    }
                    _sqldb.SetTransactionSuccessful();
                    ret = true;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "Error saving product groups to db");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    ret = false;
                }
                finally
                {
                    _sqldb.EndTransaction();
                }
            }

            return ret;
        }

        /// <summary>
        /// Upserts the account tree into Web_HesabTree by ID in one transaction, with the same
        /// empty-list and failure rules.
        /// </summary>
        public static bool SaveHesabTree(IEnumerable<ClsHesabTree> hesabs)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            bool ret = false;
            var lst = hesabs.ToList();

            if (lst.Count == 0)
            {
                return true;
            }

            // Twenty-four placeholders match the twenty-four listed columns, in the order of the
            // Bind calls below.
            var query = "INSERT OR REPLACE INTO Web_HesabTree (ID,HesabType,HesabID,Level,Parent,Code,FullCode,Updated,KolID,MoeinID,TafsilID,Name,ParentName,ST,KolName,MoeinName,Mahieat,MahiatName,CodeKol,CodeMoein,Account,Modified,Sync2Server,TafsilLevel)" +
                        "values(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?) ";

            var cstmt = _sqldb.CompileStatement(query);

            lock (_dbLock)
            {
                try
                {
                    _sqldb.BeginTransaction();

                    for (int i = 0; i < lst.Count; i++)
                    {
                        cstmt.ClearBindings();
                        cstmt.BindLong(1, lst[i].Id);
                        // HesabType is cast to int and then turned into text, so the column gets
                        // its numeric value, never a name. For example, a value of 2 is bound as
                        // "2" and stored as the integer 2 through the column's INTEGER affinity.
                        cstmt.BindString(2, ((int)lst[i].HesabType).ToString());
                        cstmt.BindLong(3, lst[i].HesabId);
                        cstmt.BindString(4, lst[i].Level.ToString());
                        cstmt.BindLong(5, lst[i].Parent);
                        cstmt.BindString(6, lst[i].Code);
                        cstmt.BindString(7, lst[i].FullCode);
                        cstmt.BindString(8, lst[i].Updated.ToString());
                        cstmt.BindLong(9, lst[i].KolId);
                        cstmt.BindLong(10, lst[i].MoeinId);
                        cstmt.BindLong(11, lst[i].TafsilId);
                        cstmt.BindString(12, lst[i].Name);
                        cstmt.BindString(13, lst[i].ParentName);
                        cstmt.BindString(14, lst[i].St.ToString());
                        cstmt.BindString(15, lst[i].KolName);
                        cstmt.BindString(16, lst[i].MoeinName);
                        cstmt.BindString(17, lst[i].Mahiat.ToString());
                        cstmt.BindString(18, lst[i].MahiatName);
                        cstmt.BindString(19, lst[i].CodeKol);
                        cstmt.BindString(20, lst[i].CodeMoein);
                        cstmt.BindString(21, lst[i].Account.ToString());
                        cstmt.BindString(22, lst[i].Modified.ToString());
                        cstmt.BindString(23, lst[i].Sync2Server.ToString());
                        cstmt.BindLong(24, lst[i].TafsilLevel);

                        cstmt.ExecuteInsert();
                    }
                    _sqldb.SetTransactionSuccessful();
                    ret = true;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "Error saving hesabs to db");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    ret = false;
                }
                finally
                {
                    _sqldb.EndTransaction();
                }
            }

            return ret;
        }

        /// <summary>
        /// Upserts stock rows into WebProducts_anbar_relation2 keyed by the (ID_anbar, ID_Products)
        /// pair, in one transaction with the same empty-list and failure rules.
        /// </summary>
        public static bool SavePrdAnbarRelation(IEnumerable<ClsPrdAnbarRelation> rels)
        {
            if (_sqldb == null)
            {
                CreateDatabase(DbName);
            }

            bool ret = false;
            var lst = rels.ToList();

            if (lst.Count == 0)
            {
                return true;
            }

            var query = "INSERT OR REPLACE INTO WebProducts_anbar_relation2(ID_anbar, ID_Products, amount_first, amount, statuse, Price, Min, Modified) values(?,?,?,?,?,?,?,?)";
            var cstmt = _sqldb.CompileStatement(query);

            lock (_dbLock)
            {
                try
                {
                    _sqldb.BeginTransaction();

                    for (int i = 0; i < lst.Count; i++)
                    {
                        cstmt.ClearBindings();
                        cstmt.BindLong(1, lst[i].IdAnbar);
                        cstmt.BindLong(2, lst[i].IdProducts);
                        cstmt.BindString(3, lst[i].AmountFirst.ToString());
                        // Amount is the only value here formatted with the invariant culture, so
                        // its text does not depend on the device's locale; the other values use
                        // their default ToString().
                        cstmt.BindString(4, lst[i].Amount.ToString(CultureInfo.InvariantCulture));
                        cstmt.BindString(5, lst[i].Status.ToString());
                        cstmt.BindString(6, lst[i].Price.ToString());
                        cstmt.BindString(7, lst[i].Min.ToString());
                        cstmt.BindString(8, lst[i].Modified.ToString());

                        cstmt.ExecuteInsert();
                    }
                    _sqldb.SetTransactionSuccessful();
                    ret = true;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "Error saving PrdAnbarRelations to db");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    ret = false;
                }
                finally
                {
                    _sqldb.EndTransaction();
                }
            }

            return ret;
        }
    }       
}
