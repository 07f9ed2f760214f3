/*
 * Maps rows of the User_ table to CLSUser objects and writes them back. Users are loaded by code
 * and password, by ID, or as the whole active list, and each load goes through the cursor reader.
 * That reader also copies every row it reads into a static cache, which the ID constructor checks
 * before it queries. Two permission properties read per-user settings through CLSSetting and keep
 * the last key and value in static fields.
 */
using System;
using Android.Database;
using System.Collections.Generic;
namespace IXRIVAN.DAL
{
    internal class CLSUser
    {
        #region Constructors
        /// <summary>
        /// Finds the user by code and checks the password; if no row matches, ID ends up as 0.
        /// </summary>
        public CLSUser(String Code, string Pass)
        {
            LoadData(Code, Pass);
        }
        /// <summary>
        /// Only stores the given values, with no database access; LoadData uses it to fill the
        /// static cache.
        /// </summary>
        public CLSUser(int _ID, string _Name, string _Pass, string _Description, bool _Statuse,
            int _DepotID, string _Code, int _IDBank1, int _IDBank2, int _IDBank3, int _IDBank4, int _SandoghID)
        {
            this._ID = _ID;
            this._Name = _Name;
            this._Pass = _Pass;
            this._Description = _Description;
            this._Statuse = _Statuse;
            this._DepotID = _DepotID;
            this._Code = _Code;
            this._IDBank1 = _IDBank1;
            this._IDBank2 = _IDBank2;
            this._IDBank3 = _IDBank3;
            this._IDBank4 = _IDBank4;
            this._SandoghID = _SandoghID;
        }

        /// <summary>
        /// Reads the row at index from an open cursor; the caller owns the cursor and closes it.
        /// </summary>
        public CLSUser(ICursor cr, int index)
        {
            LoadData(cr, index);
        }

        /// <summary>
        /// Reuses the cached user when its ID matches, so no query runs; otherwise loads from the
        /// database, and a missing row leaves ID at 0.
        /// </summary>
        public CLSUser(int ID)
        {
            if (_CLS != null && _CLS.ID == ID)
            {
                this.Code = _CLS.Code;
                this.DepotID = _CLS.DepotID;
                this.Description = _CLS.Description;
                _ID = _CLS.ID;
                this.IDBank1 = _CLS.IDBank1;
                this.IDBank2 = _CLS.IDBank2;
                this.IDBank3 = _CLS.IDBank3;
                this.IDBank4 = _CLS.IDBank4;
                this.Name = _CLS.Name;
                this.Pass = _CLS.Pass;
                this.SandoghID = _CLS.SandoghID;
                this.Statuse = _CLS.Statuse;
                return;
            }
            LoadData(ID);
        }

        #endregion
        #region public variable
        /// <summary>
        /// IF NOT EXISTS leaves an existing table as it is. Statuse is a VARCHAR holding the text
        /// of bool.ToString(), "True" or "False".
        /// </summary>
        public const string CreateTableQuery =
            "CREATE TABLE IF NOT EXISTS User_ " +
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
                "SandoghID Integer);";

        public int ID
        {
            get
            {
                return _ID;
            }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Pass
        {
            get
            {
                return _Pass;
            }
            set { _Pass = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public bool Statuse
        {
            get { return _Statuse; }
            set { _Statuse = value; }
        }

        public int DepotID
        {
            get { return _DepotID; }
            set { _DepotID = value; }
        }

        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        public int IDBank1
        {
            get { return _IDBank1; }
            set { _IDBank1 = value; }
        }
        public int IDBank2
        {
            get { return _IDBank2; }
            set { _IDBank2 = value; }
        }
        public int IDBank3
        {
            get { return _IDBank3; }
            set { _IDBank3 = value; }
        }
        public int IDBank4
        {
            get { return _IDBank4; }
            set { _IDBank4 = value; }
        }


        public int SandoghID
        {
            get { return _SandoghID; }
            set { _SandoghID = value; }
        }

        #endregion

        #region private variable
        private int _ID;
        private int _DepotID;
        private int _IDBank1;
        private int _IDBank2;
        private int _IDBank3;
        private int _IDBank4;
        private int _SandoghID;
        /// <summary>
        /// The last user read by LoadData(ICursor, int), shared by all instances and read by the ID
        /// constructor.
        /// </summary>
        private static CLSUser _CLS = null;

        /// <summary>
        /// Static one-entry cache for AccessAllSandoghs: the setting key last read and its raw
        /// value.
        /// </summary>
        private static string _AccessAllSandoghs_Name = "";
        private static string _AccessAllSandoghs_Val = "";
        public bool AccessAllSandoghs
        {
            // The key is "US" plus the ID, so user 5 reads setting "US5". A cached value is reused
            // only for the same key and only when non-empty, so an empty setting is fetched again
            // on every read. A missing or unparsable value gives true.
            get
            {
                bool val = true;
                if (_AccessAllSandoghs_Name == ("US" + ID.ToString()) && _AccessAllSandoghs_Val != "")
                {
                    if (!bool.TryParse(_AccessAllSandoghs_Val, out val)) val = true;
                }
                else
                {
                    _AccessAllSandoghs_Name = ("US" + ID.ToString());
                    _AccessAllSandoghs_Val = new CLSSetting(_AccessAllSandoghs_Name).Value;
                    if (!bool.TryParse(_AccessAllSandoghs_Val, out val)) val = true;
                }
                return val;
            }
        }

        private static string _AccessAllBanks_Name = "";
        private static string _AccessAllBanks_Val = "";
        public bool AccessAllBanks
        {
            // Works like AccessAllSandoghs, but with the prefix "UK": user 5 reads setting "UK5".
            // A missing or unparsable value also gives true.
            get
            {
                bool val = true;
                if (_AccessAllBanks_Name == ("UK" + ID.ToString()) && _AccessAllBanks_Val != "")
                {
                    if (!bool.TryParse(_AccessAllBanks_Val, out val)) val = true;
                }
                else
                {
                    _AccessAllBanks_Name = ("UK" + ID.ToString());
                    _AccessAllBanks_Val = new CLSSetting(_AccessAllBanks_Name).Value;
                    if (!bool.TryParse(_AccessAllBanks_Val, out val)) val = true;
                }
                return val;
            }
        }

        private string _Name = "";
        private string _Pass = "";
        private string _Description = "";
        private bool _Statuse = true;
        private string _Code = "";
        #endregion

        #region private function
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, for example O'Neil
        /// becomes O''Neil. A null value returns null, which concatenates as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void LoadData(String Code, string Pass)
        {
            // The password is stored salted and hashed, so it is checked here, not in the query.
            string myQuery = @"Select ID,Name,Pass,Description,Statuse,DepotID,Code,IDBank1,IDBank2,IDBank3,IDBank4,SandoghID  from User_ where Code=?";


            Database myDb = new Database();
            // The code is bound as a parameter; a null code becomes an empty string.
            ICursor records = myDb.GetRecordCursor(myQuery, Code ?? "");

            // Several users may share a code, so each row is tried in turn until one password
            // matches. Indexes go up in order because the cursor reader moves forward one row at a
            // time.
            for (int i = 0; records != null && i < records.Count; i++)
            {
                LoadData(records, i);
                // The stored hash is passed in, and the result is compared with it, so the check
                // succeeds only if the given password hashes to the same value.
                if (ClsUser.HashPass(Pass, this.Pass) == this.Pass)
                    break;
                // Clears the ID after a mismatch, so if no row matches, ID stays 0.
                _ID = 0;
            }
            records?.Close();
        }
        private void LoadData(int ID)
        {
            string myQuery = @"Select ID,Name,Pass,Description,Statuse,DepotID,Code,IDBank1,IDBank2,IDBank3,IDBank4,SandoghID  from User_ where ID=" + ID.ToString();


            Database myDb = new Database();
            ICursor records = myDb.GetRecordCursor(myQuery);

            LoadData(records, 0);
            records.Close();
        }
        /// <summary>
        /// Fills this instance from the cursor row at index and returns silently on a null, empty
        /// or unreadable cursor or an index past the end. Index 0 or below moves to the first row;
        /// anything else moves one row forward, so callers must ask for rows 0, 1, 2 and so on in
        /// order.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            if (cr == null)
                return;
            try
            {
                if (cr.Count == 0)
                    return;
            }
            catch (Exception) { return; }

            if (cr.ColumnCount == 0)
                return;
            if (index >= cr.Count)
                return;

            if (index <= 0)
            {
                cr.MoveToFirst();
            }
            else
            {
                cr.MoveToNext();
            }


            this._ID = cr.GetInt(0);
            this.Name = cr.GetString(1);
            this.Pass = cr.GetString(2);
            this.Description = cr.GetString(3);
            // bool.Parse accepts only true or false text, ignoring case, and throws on anything
            // else.
            this.Statuse = bool.Parse(cr.GetString(4));
            this.DepotID = cr.GetInt(5);
            this.Code = cr.GetString(6);

            // TryParse writes 0 into the field when the text is not a whole number.
            int.TryParse(cr.GetString(7), out this._IDBank1);
            int.TryParse(cr.GetString(8), out this._IDBank2);
            int.TryParse(cr.GetString(9), out this._IDBank3);
            int.TryParse(cr.GetString(10), out this._IDBank4);
            int.TryParse(cr.GetString(11), out this._SandoghID);
            // Copies every row read into the static cache, including rows that then fail the
            // password check.
            _CLS = new CLSUser(_ID, _Name, _Pass, _Description, _Statuse, _DepotID, _Code, _IDBank1, _IDBank2, _IDBank3, _IDBank4, _SandoghID);
        }

        #endregion

        #region public function
        public static List<CLSUser> GetAll()
        {
            List<CLSUser> lstReturn = new List<CLSUser>();
            // true.ToString() is "True", matching how Save writes Statuse, so only active users
            // are returned.
            string myQuery = @"Select ID,Name,Pass,Description,Statuse,DepotID,Code,IDBank1,IDBank2,IDBank3,IDBank4,SandoghID  from User_ where Statuse='" + true.ToString() + "'";

            Database myDb = new Database();
            ICursor records = myDb.GetRecordCursor(myQuery);
            // A null cursor gives an empty list instead of an exception.
            if (records == null)
            {
                return lstReturn;
            }
            for (int i = 0; i < records.Count; i++)
            {
                lstReturn.Add(new CLSUser(records, i));
            }
            records.Close();

            return lstReturn;

        }

        public bool Save()
        {
            // INSERT OR REPLACE keyed on the primary key ID overwrites an existing row with the
            // same ID. Every value is quoted text, and SQLite converts numeric text in the INTEGER
            // columns. The password is hashed with a null second argument before it is stored.
            string myQuery = "INSERT OR REPLACE INTO User_ (ID,Name,Pass,Description,Statuse,DepotID,code,IDBank1,IDBank2,IDBank3,IDBank4,SandoghID ) " +
                  "values" +
                  "('" + this.ID.ToString() + "'," +
                  "'" + EscapeSql(this.Name) + "'," +
                  "'" + ClsUser.HashPass(this.Pass, null) + "'," +
                  "'" + EscapeSql(this.Description) + "'," +
                  "'" + this.Statuse.ToString() + "'," +
                  "'" + this.DepotID.ToString() + "'," +
                  "'" + EscapeSql(this.Code) + "'," +
                  "'" + this.IDBank1 + "'," +
                  "'" + this.IDBank2 + "'," +
                  "'" + this.IDBank3 + "'," +
                  "'" + this.IDBank4 + "'," +
                  "'" + this.SandoghID + "')";


            Database myDB = new Database();
            myDB.ExecuteQuery(myQuery);

            // Returns true whether or not the query changes a row.
            return true;
        }
        #endregion

    }
}
