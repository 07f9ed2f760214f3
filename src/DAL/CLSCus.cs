/*
 * Maps one row of the WebCus table in the local SQLite store to an object with typed properties,
 * and builds display strings from it. A customer is loaded either by ID, through a query of its
 * own, or from a cursor row that GetAll hands to the cursor constructor in row order. Save writes
 * every field back with INSERT OR REPLACE. The contact and address properties use labels from
 * IXRIVAN.Info.Settings when field renaming is on, and fixed literal labels when it is off.
 */
using System;
using System.Collections.Generic;
using Android.Database;

namespace IXRIVAN.DAL
{
    public class CLSCus
    {
        #region Fields
        /// <summary>
        /// Every column except ID and VisitorID is VARCHAR, so numbers and the status flag are
        /// stored as text and parsed back in LoadData. SQLite matches table and column names
        /// without regard to case, so WebCUS and ACCOUNT_FIRST in the queries refer to WebCus and
        /// Account_First here.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebCus (ID INTEGER PRIMARY KEY," +
"Name VARCHAR,Family VARCHAR,Tell1 VARCHAR,Tell2 VARCHAR,FAX VARCHAR,MOB1 VARCHAR,Mob2 VARCHAR," +
"ADD1 VARCHAR,ADD2 VARCHAR,DESCRIPTION VARCHAR,ZIP VARCHAR," +
"Account_First VARCHAR,Account VARCHAR, ID_Group VARCHAR,STATUS VARCHAR,Title VARCHAR,EtebarCheck VARCHAR," +
"EghtesadiNO VARCHAR,CodeMeli VARCHAR, Company VARCHAR, Job VARCHAR,Etebar VARCHAR,code VARCHAR,VisitorID int);";
        /// <summary>
        /// Has no setter on its property, so it is set only by the constructors and LoadData. It is
        /// the key that Save's INSERT OR REPLACE matches on.
        /// </summary>
        private int _ID;
        private decimal _ACCOUNT_FIRST;
        private decimal _Account;
        private short _ID_GROUP;
        private short _Title;
        private decimal _EtebarCheck;
        private decimal _Etebar;
        private int _VisitorID;
        /// <summary>
        /// String fields start as "" rather than null, so the display properties' comparisons with
        /// "" hold for an object that was never loaded.
        /// </summary>
        private string _Name = "";
        private string _Family = "";
        private string _Tell1 = "";
        private string _Tell2 = "";
        private string _FAX = "";
        private string _MOB1 = "";
        private string _Mob2 = "";
        private string _ADD1 = "";
        private string _ADD2 = "";
        private string _DESCRIPTION = "";
        private string _ZIP = "";
        /// <summary>
        /// Defaults to true, so a new customer counts as active for the STATUS filter in GetAll
        /// once it is saved.
        /// </summary>
        private bool _STATUS = true;
        private string _EghtesadiNO = "";
        private string _CodeMeli = "";
        private string _Company = "";
        private string _Job = "";
        private string _code = "";
        #endregion

        #region Constructors
        /// <summary>
        /// Reads row number index from a cursor that the caller owns and closes. Indexes above zero
        /// assume the cursor already sits on the row before, as it does when GetAll passes 0, 1, 2
        /// in turn.
        /// </summary>
        public CLSCus(ICursor cr, int index)
        {            
            LoadData(cr, index);
        }
        /// <summary>
        /// Looks the customer up by primary key. If no row matches, the object keeps its default
        /// values and ID stays 0.
        /// </summary>
        public CLSCus(int ID)
        {
            LoadData(ID);
        }
        /// <summary>
        /// Builds a customer only in memory and touches no database; nothing is stored until Save
        /// is called.
        /// </summary>
        public CLSCus(int ID,string Name,string Family,
            string Tell1,string Tell2,string FAX,string MOB1,string Mob2,
            string ADD1,string ADD2,string DESCRIPTION,string ZIP,
            decimal ACCOUNT_FIRST,decimal Account,short ID_GROUP,bool STATUS,short Title,decimal EtebarCheck,
            string EghtesadiNO,string CodeMeli, string Company, string Job,decimal Etebar, string Code,int VisitorID)
        {
            this._ID=ID;
	        this.Name=Name;
	        this.Family=Family;
	        this.Tell1=Tell1;
	        this.Tell2=Tell2;
	        this.FAX=FAX;
	        this.MOB1=MOB1;
	        this.Mob2=Mob2;
	        this.ADD1=ADD1;
	        this.ADD2=ADD2;
	        this.DESCRIPTION=DESCRIPTION;
	        this.ZIP=ZIP;
	        this.ACCOUNT_FIRST=ACCOUNT_FIRST;
	        this.Account=Account;
	        this.ID_GROUP=ID_GROUP;
	        this.STATUS=STATUS;
	        this.Title=Title;
	        this.EtebarCheck=EtebarCheck;
	        this.EghtesadiNO=EghtesadiNO;
	        this.CodeMeli=CodeMeli;
	        this.Company=Company;
	        this.Job=Job;
	        this.Etebar=Etebar;
	        this.Code=Code;
            this.VisitorID= VisitorID;
        }
        #endregion

        #region Functions
        private void LoadData(int ID)
        {
            // The column order in this list is the order of the indexes that LoadData(ICursor,
            // int) reads, from 0 to 24. ID is an int, so building the query by concatenation puts
            // only digits into the SQL.
            string query = "Select ID,Name,Family,Tell1,Tell2,FAX,MOB1,Mob2,ADD1,ADD2,DESCRIPTION,ZIP,ACCOUNT_FIRST,Account,ID_GROUP,STATUS,Title,EtebarCheck,EghtesadiNO,CodeMeli,Company,Job,Etebar,Code,VisitorID from WebCUS where ID=" + ID.ToString();
            ICursor cr = Database.GetRecordCursor(query);

            // Index 0 moves the cursor to the first row of the result. The cursor is closed here,
            // because this method opened it.
            LoadData(cr, 0);
            if (cr != null) cr.Close();
        }
        /// <summary>
        /// Fills the fields from the current cursor row. It returns without change if the cursor is
        /// null or empty, if it has no columns, or if index is at or past the row count.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            // Any parse or read error is swallowed. Fields assigned before the failing column keep
            // their new values and the rest keep what they had. For example, text that is not a
            // number in ACCOUNT_FIRST leaves everything from that field on at its defaults.
            try
            {
                if(cr==null)return;
                if(cr.Count==0)return;
                if(cr.ColumnCount==0)return;
                if (index >= cr.Count) return;
                // Zero or a negative index goes to the first row; any other index moves exactly
                // one row forward from wherever the cursor is. The index is therefore not an
                // absolute position, and skipping values would read the wrong row.
                if(index<=0)
                cr.MoveToFirst();
                else
                    cr.MoveToNext();
                this._ID = cr.GetInt(0);
                this.Name= cr.GetString(1);
                this.Family=cr.GetString(2);
                this.Tell1=cr.GetString(3);
                this.Tell2=cr.GetString(4);
                this.FAX=cr.GetString(5);
                this.MOB1=cr.GetString(6);
                this.Mob2=cr.GetString(7);
                this.ADD1=cr.GetString(8);
                this.ADD2=cr.GetString(9);
                this.DESCRIPTION=cr.GetString(10);
                this.ZIP=cr.GetString(11);
                // These columns are text in the table, so they are parsed with decimal.Parse,
                // short.Parse and bool.Parse. They must hold what Save wrote, such as "True" or
                // "False" for STATUS.
                this.ACCOUNT_FIRST=decimal.Parse(cr.GetString(12));
                this.Account=decimal.Parse(cr.GetString(13));
                this.ID_GROUP=short.Parse(cr.GetString(14));
                this.STATUS=bool.Parse(cr.GetString(15));
                this.Title=short.Parse(cr.GetString(16));
                this.EtebarCheck=decimal.Parse(cr.GetString(17));
                this.EghtesadiNO=cr.GetString(18);
                this.CodeMeli=cr.GetString(19);
                this.Company=cr.GetString(20);
                this.Job=cr.GetString(21);
                this.Etebar=decimal.Parse(cr.GetString(22));
                this.Code=cr.GetString(23);
                this.VisitorID=cr.GetInt(24);
            }
            catch (Exception)
            {
                
            }
        }
        //GET ALL ACTIVE CUSTOMERS
        public static List<CLSCus> GetAll()
        {
            List<CLSCus> List=new List<CLSCus>();
            // true.ToString() gives "True", which is the text Save writes for an active customer,
            // so only rows saved with STATUS true are returned.
            string query="Select ID,Name,Family,Tell1,Tell2,FAX,MOB1,Mob2,ADD1,ADD2,DESCRIPTION,ZIP,ACCOUNT_FIRST,Account,ID_GROUP,STATUS,Title,EtebarCheck,EghtesadiNO,CodeMeli,Company,Job,Etebar,Code,VisitorID from WebCUS where STATUS='"+true.ToString()+"'";
            // A null cursor gives an empty list.
            ICursor cr=Database.GetRecordCursor(query);
            if(cr==null)return List;
            // Each pass builds one customer from row i. Because LoadData steps with MoveToNext
            // after row 0, the loop must run in order from 0 and the cursor must stay open until
            // it ends.
            for (int i = 0; i < cr.Count; i++)
            {
                List.Add(new CLSCus(cr, i));
            }
            cr.Close();

            
            return List;
        }
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, so O'Neil becomes
        /// O''Neil. Null becomes an empty string.
        /// </summary>
        private static string Escape(string value)
        {
            if (value == null) return "";
            return value.Replace("'", "''");
        }
        public bool Save()
        {
            try
            {
                string query;
                // INSERT OR REPLACE makes SQLite replace the row that has the same primary key ID,
                // or add a new one. Numbers and STATUS go through ToString without Escape, and the
                // string fields go through Escape.
                query="INSERT OR REPLACE INTO WebCUS (ID,Name,Family,Tell1,Tell2,FAX,MOB1,Mob2,ADD1,ADD2,DESCRIPTION,ZIP,ACCOUNT_FIRST,Account,ID_GROUP,STATUS,Title,EtebarCheck,EghtesadiNO,CodeMeli,Company,Job,Etebar,Code,VisitorID) values('" + ID.ToString() + "','" + Escape(Name) + "','" + Escape(Family) + "','" + Escape(Tell1) + "','" + Escape(Tell2) + "','" + Escape(FAX) + "','" + Escape(MOB1) + "','" + Escape(Mob2) + "','" + Escape(ADD1) + "','" + Escape(ADD2) + "','" + Escape(DESCRIPTION) + "','" + Escape(ZIP) + "','" + ACCOUNT_FIRST.ToString() + "','" + Account.ToString() + "','" + ID_GROUP.ToString() + "','" + STATUS.ToString() + "','" + Title.ToString() + "','" + EtebarCheck.ToString() + "','" + Escape(EghtesadiNO) + "','" + Escape(CodeMeli) + "','" + Escape(Company) + "','" + Escape(Job) + "','" + Etebar.ToString() + "','" + Escape(Code) + "','" + VisitorID.ToString() + "')";
                Database.ExecuteQuery(query);
                return true;
            }
            catch (Exception)
            {
                // Any exception from building or running the statement becomes false; the caller
                // gets no detail about what failed.
                return false;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read-only, so after construction an object can only be saved under the ID it was given
        /// or loaded with.
        /// </summary>
        public int ID
        {
            get { return _ID; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        
        public string Family
        {
            get { return _Family; }
            set { _Family = value; }
        }
        public string Tell1
        {
            get { return _Tell1; }
            set { _Tell1 = value; }
        }
        public string Tell2
        {
            get { return _Tell2; }
            set { _Tell2 = value; }
        }
        public string FAX
        {
            get { return _FAX; }
            set { _FAX = value; }
        }
        public string MOB1
        {
            get { return _MOB1; }
            set { _MOB1 = value; }
        }
        public string Mob2
        {
            get { return _Mob2; }
            set { _Mob2 = value; }
        }
        public string ADD1
        {
            get { return _ADD1; }
            set { _ADD1 = value; }
        }
        public string ADD2
        {
            get { return _ADD2; }
            set { _ADD2 = value; }
        }
        public string DESCRIPTION
        {
            get { return _DESCRIPTION; }
            set { _DESCRIPTION = value; }
        }
        public string ZIP
        {
            get { return _ZIP; }
            set { _ZIP = value; }
        }
        public decimal ACCOUNT_FIRST
        {
            get { return _ACCOUNT_FIRST; }
            set { _ACCOUNT_FIRST = value; }
        }
        public decimal Account
        {
            get { return _Account; }
            set { _Account = value; }
        }
        public short ID_GROUP
        {
            get { return _ID_GROUP; }
            set { _ID_GROUP = value; }
        }
        public bool STATUS
        {
            get { return _STATUS; }
            set { _STATUS = value; }
        }
        public short Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public decimal EtebarCheck
        {
            get { return _EtebarCheck; }
            set { _EtebarCheck = value; }
        }
        public string EghtesadiNO
        {
            get { return _EghtesadiNO; }
            set { _EghtesadiNO = value; }
        }
        public string CodeMeli
        {
            get { return _CodeMeli; }
            set { _CodeMeli = value; }
        }
        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }
        public string Job
        {
            get { return _Job; }
            set { _Job = value; }
        }
        public decimal Etebar
        {
            get { return _Etebar; }
            set { _Etebar = value; }
        }
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }    

        public int VisitorID
        {
            get { return _VisitorID; }
            set { _VisitorID = value; }
        }
        /// <summary>
        /// Joins Tel, a fax line, a ZIP line and Mob with CRLF, skipping any that are empty and
        /// adding a separator only after text that is not empty. With only FAX and ZIP set, the
        /// result is the fax label and number, a CRLF, then the ZIP label and code. The fax and ZIP
        /// labels come from Settings whatever the renaming switch is set to.
        /// </summary>
        public string TelInfo
        {
            get
            {
                string txt = "";
                txt = this.Tel;
                if (this.FAX!="")
                {
                    if (txt!="") txt += "\r\n";
                    txt += IXRIVAN.Info.Settings.Customers_Field7Name_Fax + @": " + this.FAX;
                }
                if (this.ZIP != "")
                {
                    if (txt != "") txt += "\r\n";
                    txt += IXRIVAN.Info.Settings.Customers_Field8Name_Zip + @": " + this.ZIP;
                }
                if (this.Mob != "")
                {
                    if (txt != "") txt += "\r\n";
                    txt += this.Mob;
                }
                return txt;
            }
        }

        /// <summary>
        /// With renaming on, each non-empty mobile number gets its configured label, and two of
        /// them are joined by three spaces. With renaming off, a single number gets one fixed
        /// label, and when both are set MOB1 and Mob2 each get a numbered fixed label.
        /// </summary>
        public string Mob
        {
            get
            {
                if (IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                {
                    string tell = "";
                    if (this.MOB1 != "")
                    {
                        tell = IXRIVAN.Info.Settings.Customers_Field3Name_Mob1 + @": " + this.MOB1;
                    }
                    if (this.Mob2 != "")
                    {
                        if (tell != "") tell += "   ";
                        tell += IXRIVAN.Info.Settings.Customers_Field4Name_Mob2 + @": " + this.Mob2;
                    }
                    return tell;
                }
                else
                {
                    string tell = "";
                    if (this.MOB1 != "")
                    {
                        tell = @"همراه:" + this.MOB1;
                    }
                    if (this.Mob2 != "")
                    {
                        if (tell == "")
                        {
                            tell = @"همراه:" + this.Mob2;
                        }
                        else
                        {
                            tell = @"همراه1: " + this.MOB1 +
                                   @"  همراه2: " + this.Mob2;
                        }
                    }
                    return tell;
                }
            }
        }

        /// <summary>
        /// Zero gives a fixed word. Otherwise the absolute balance is formatted with N0, meaning
        /// group separators and no decimals in the current culture, followed by one of two fixed
        /// suffixes: one for a positive balance, another for a negative one. For example, 1234567
        /// gives "1,234,567" plus the positive suffix, and -2500 gives "2,500" plus the negative
        /// suffix.
        /// </summary>
        public string Account_Horofi
        {
            get
            {
                if (this.Account == 0) return "بی حساب";
                else if (this.Account > 0) return ((decimal)this.Account).ToString("N0") + "بس";
                else return (-this.Account).ToString("N0") + "بد";
            }
        }
        /// <summary>
        /// Follows the same pattern as Mob: configured labels joined by two spaces when renaming is
        /// on; otherwise one fixed label for a single number, or two distinct fixed labels when
        /// Tell1 and Tell2 are both set.
        /// </summary>
        public string Tel
        {
            get
            {
                if (IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                {
                    string tell = "";
                    if (this.Tell1 != "")
                    {
                        tell = IXRIVAN.Info.Settings.Customers_Field1Name_Tell1 + @": " + this.Tell1;
                    }
                    if (this.Tell2 != "")
                    {
                        if (tell != "") tell += "  ";
                        tell += IXRIVAN.Info.Settings.Customers_Field1Name_Tell1 + @": " + this.Tell2;
                    }
                    return tell;
                }
                else
                {
                    string tell = "";
                    if (this.Tell1 != "")
                    {
                        tell = @"تلفن:" + this.Tell1;
                    }
                    if (this.Tell2 != "")
                    {
                        if (tell == "")
                        {
                            tell = @"تلفن:" + this.Tell2;
                        }
                        else
                        {
                            tell = @"تلفن منزل:" + this.Tell1 +
                                   @"  تلفن محل کار:" + this.Tell2;
                        }
                    }
                    return tell;
                }
            }
        }
        /// <summary>
        /// An empty Name gives just Family, so no leading space appears. Otherwise the result is
        /// Name, a space, then Family.
        /// </summary>
        public string FullName
        {
            get
            {
                if (this.Name == "") return this.Family;
                else 
                    return this.Name + " " + this.Family;
                
            }
        }

        /// <summary>
        /// With renaming on, each non-empty address gets its configured label, and the second goes
        /// on a new line after CRLF. With renaming off, a single address gets one fixed label, and
        /// both together get two distinct fixed labels separated by CRLF.
        /// </summary>
        public string ADD
        {
            get
            {
                if (IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                {
                    string tell = "";
                    if (this.ADD1 != "")
                    {
                        tell = IXRIVAN.Info.Settings.Customers_Field5Name_Address1 + @": " + this.ADD1;
                    }
                    if (this.ADD2 != "")
                    {
                        if (tell.Trim() != "") tell += "\r\n";
                        tell += IXRIVAN.Info.Settings.Customers_Field6Name_Address2 + @": " + this.ADD2;
                    }
                    return tell;
                }
                else
                {
                    string tell = "";
                    if (this.ADD1 != "")
                    {
                        tell = @"آدرس:" + this.ADD1;
                    }
                    if (this.ADD2 != "")
                    {
                        if (tell == "")
                        {
                            tell = @"آدرس:" + this.ADD2;
                        }
                        else
                        {
                            tell = @"آدرس منزل:" + this.ADD1 +
                                   "\r\nآدرس محل کار:" + this.ADD2;
                        }
                    }
                    return tell;
                }
            }
           
        }
        #endregion
    }

}
