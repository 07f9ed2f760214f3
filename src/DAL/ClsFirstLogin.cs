/*
 * Records in the FirstLogin table whether a login has happened: SetLoggedIn adds a row and
 * HasLoggedIn reports whether any row exists, and CreateTableQuery must run before either is used.
 */
using Android.Database;
using Firebase.Crash;
using System;

namespace IXRIVAN.DAL
{
    class ClsFirstLogin
    {
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS FirstLogin (LoggedIn Integer );";
        /// <summary>
        /// True when the table holds any row; a database error is logged and gives false.
        /// </summary>
        public bool HasLoggedIn
        {
            get
            {
                try
                {
                    ICursor cr = Database.GetRecordCursor("Select LoggedIn from FirstLogin");
                    var result = false;
                    if (cr != null && cr.Count > 0)
                    {
                        result = true;
                    }
                    else
                        result = false;

                    if (cr != null)
                    {
                        cr.Close();
                        cr.Dispose();
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return false;
                }
            }
        }

        public void SetLoggedIn()
        {
            // The table has no key, so the REPLACE part never conflicts and each call adds another
            // row; HasLoggedIn only checks for at least one.
            var query = "INSERT OR REPLACE INTO FirstLogin(LoggedIn) values(1)";
            try
            {
                Database.ExecuteQuery(query);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
    }
}
