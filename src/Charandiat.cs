/*
 * Wraps an SQLite database handle with methods that read and write a users table and a setup table
 * of Name/Value rows. No method throws on an SQLiteException. Instead each one records the SQL it
 * ran in _sqldb_query and its outcome in _sqldb_message, replacing whatever the previous call left
 * there. setSettingTable inserts the setup rows that saveTransferKey later updates and that
 * GetTransferKey and isSetTransferKey read. It must therefore run first on an empty setup table,
 * or those UPDATE statements match no rows and change nothing.
 */
using Android.Database;
using Android.Database.Sqlite;
using System;
using System.Linq;

namespace IXRIVAN
{
    class Charandiat

        
    {
        SQLiteDatabase _sqldb ;
        bool _sqldb_available = false;
        bool _sqldb_created = false;
        /// <summary>
        /// _sqldb_query and _sqldb_message are shared by every method and overwritten on each call,
        /// so they only ever describe the most recent operation.
        /// </summary>
        string _sqldb_query = "";
        string _sqldb_message = "";
        /// <summary>
        /// Returns a cursor over every users row, which the caller must close. An empty table still
        /// returns the cursor, with Count 0, and sets the not-found message. An SQLiteException
        /// leaves the result null.
        /// </summary>
        public ICursor GetRecordCursor()
        {
            ICursor icu = null;
            try
            {
                _sqldb_query = "SELECT * FROM users;";
                icu = _sqldb.RawQuery(_sqldb_query, null);
                if (icu.Count == 0)
                {
                    _sqldb_message = "کاربری یافت نشد";

                }


            }
            catch (SQLiteException SQLEx)
            {

                _sqldb_message = SQLEx.Message;
            }

            return icu;
        }
        /// <summary>
        /// The values are bound through ? placeholders rather than joined into the SQL text, and
        /// null arguments become empty strings. Success or failure is visible only in
        /// _sqldb_message, since nothing is returned.
        /// </summary>
        public void AddRecord(String name, String status, String password, String description)
        {
            try
            {
                _sqldb_query = "INSERT INTO users (Name, Status, Password , Description) VALUES (?,?,?,? );";

                _sqldb.ExecSQL(_sqldb_query, new Java.Lang.Object[] { name ?? "", status ?? "", password ?? "", description ?? "" });
                _sqldb_message = "کاربر با موفقیت ذخیره شد";
            }
            catch (SQLiteException SQLEx)
            {

                _sqldb_message = SQLEx.Message;
            }

        }
        /// <summary>
        /// Returns the two transfer-key rows, in whatever order SQLite yields them, or null after
        /// an SQLiteException.
        /// </summary>
        public ICursor GetTransferKey()
        {
            ICursor icu = null;
            try
            {
                _sqldb_query = "select * from setup where Name = 'transferKeyUsername' or Name = 'transferKeyPassword' ;";
                icu = _sqldb.RawQuery(_sqldb_query, null);
                int _iclumn_count = icu.ColumnCount;
                
                return icu;
            }
            catch (SQLiteException SQLEx)
            {

                _sqldb_message = SQLEx.Message;
                return null;
            }
        }
        /// <summary>
        /// The cursor holds only those transfer-key rows whose Value is still empty, so Count above
        /// zero means at least one key is unset. For example, a setup table fresh from
        /// setSettingTable gives 2 rows and the not-set message.
        /// </summary>
        public ICursor isSetTransferKey()
        {
           
            ICursor icu = null;
            try
            {
                 _sqldb_query = "SELECT * FROM setup where (Name = 'transferKeyUsername' and Value = '') or (Name = 'transferKeyPassword' and Value='') ;";
                icu = _sqldb.RawQuery(_sqldb_query, null);
                if (icu.Count != 0)
                {
                    _sqldb_message = "کلید تبادل ثبت نشده است";

                }


            }
            catch (SQLiteException SQLEx)
            {

                _sqldb_message = SQLEx.Message;
               
            }

            return icu;

        }
        /// <summary>
        /// The two updates are separate statements with no transaction. If the second throws, the
        /// username is already stored and false is returned. True is returned even when no row
        /// matched.
        /// </summary>
        public bool saveTransferKey(string transferKeyUsername ,string transferKeyPassword) 
        {
            
            try
            {
                
                _sqldb_query = "UPDATE setup SET Value = ? WHERE Name ='transferKeyUsername';";

                _sqldb.ExecSQL(_sqldb_query, new Java.Lang.Object[] { transferKeyUsername ?? "" });
                _sqldb_query = "UPDATE setup SET Value = ? WHERE Name = 'transferKeyPassword';";
                _sqldb.ExecSQL(_sqldb_query, new Java.Lang.Object[] { transferKeyPassword ?? "" });
                _sqldb_message = "Record updated";
                return true;
            }
            catch (SQLiteException SQLEx)
            {

                _sqldb_message = SQLEx.Message;
                return false;
            }
        }
        /// <summary>
        /// Seeds one version row and four rows with empty values. A failure midway keeps the rows
        /// already inserted, and a second run adds them again unless the table's schema rejects
        /// duplicates.
        /// </summary>
        public bool setSettingTable()
        {
            try
            {
                
                _sqldb_query = "INSERT INTO setup (Name , Value) VALUES ('db_version ' , '1.0')";

                _sqldb.ExecSQL(_sqldb_query);
                _sqldb_query = "INSERT INTO setup (Name , Value) VALUES ('transferKeyUsername' , '')";

                _sqldb.ExecSQL(_sqldb_query);
                _sqldb_query = "INSERT INTO setup (Name , Value) VALUES ('transferKeyPassword' , '') ";
                _sqldb.ExecSQL(_sqldb_query);
                _sqldb_query = "INSERT INTO setup (Name , Value) VALUES ('LastReceiveUpdate' , '') ";
                _sqldb.ExecSQL(_sqldb_query);
                _sqldb_query = "INSERT INTO setup (Name , Value) VALUES ('LastSendUpdate' , '')";
                _sqldb.ExecSQL(_sqldb_query);
                _sqldb_message = "جدول تنظیمات نرم افزار مقداردهی شد";
                return true;
            }
            catch (SQLiteException SQLEx)
            {

                _sqldb_message = SQLEx.Message;
                return false;
            }
        }
    }




    
}
