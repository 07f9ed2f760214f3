/*
 * Moves customer records between a local database table, CLSCustomerDetail objects and JSON, and
 * builds display text from those records. Reading runs a SELECT with a fixed column order, and
 * LoadData copies each cursor row into fields by position. The list loaders call LoadData once per
 * row, in ascending order, on one shared cursor. Save writes the same columns back through
 * ContentValues, turning decimals, booleans and the GUID into text that LoadData parses again.
 * ToJson and SetCustomerProperty are a matching writer and reader pair, and CLSCUSTitle repeats
 * the load, list and save pattern for a smaller title table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IXRIVAN.Info;
using IXRIVAN.galtemex.Hesab;
using System.Diagnostics;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// With OptOut, Newtonsoft serializes every public member unless it is marked JsonIgnore, which
    /// is why the composed display properties below carry that attribute. WebFace and WebSignature
    /// are not marked, so a default serializer includes them.
    /// </summary>
    [JsonObjectAttribute(MemberSerialization.OptOut)]
    public class CLSCustomerDetail : WebCus
    {
        /// <summary>
        /// Column order here matches the SELECT lists and the positions LoadData reads, from ID at
        /// 0 to Location at 30. Most columns are VARCHAR, so amounts, flags and the group and title
        /// numbers are stored as text and parsed on load.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebCus4 (ID INTEGER PRIMARY KEY" +
            ",Name VARCHAR,Family VARCHAR,Tel1 VARCHAR,Tel2 VARCHAR,Fax VARCHAR,Mob1 VARCHAR,Mob2 VARCHAR" +
            ",Add1 VARCHAR,Add2 VARCHAR,Description VARCHAR,Zip VARCHAR" +
            ",Account_First VARCHAR,Account VARCHAR, Id_Group VARCHAR" +
            ",Status VARCHAR,Title VARCHAR,EtebarCheck VARCHAR,EghtesadiNO VARCHAR" +
            ",CodeMeli VARCHAR, Company VARCHAR, Job VARCHAR" +
            ",Etebar VARCHAR,Code VARCHAR,VisitorId int,PicFace VARCHAR,PicSign VARCHAR" +
            ",GUID VARCHAR,DefPrice INTEGER,DepId INTEGER,Location VARCHAR);";

        /// <summary>
        /// The display getters test contact fields against the empty string, so starting them at ""
        /// keeps an unset field out of the composed text. A null field would count as present.
        /// </summary>
        public CLSCustomerDetail()
        {
            this.Tel1 = this.Tel2 = this.MOB1 = this.Mob2 = this.FAX = this.ADD1
                = this.ADD2 = this.ZIP = this.Location = "";
            RSTR1 = RSTR2 = RSTR3 = RSTR4 = RSTR5 = RSTR6 = RSTR7 = RSTR8 = RSTR9 = RSTR10 = "";
            Code = CodeMeli = Company = DESCRIPTION = EghtesadiNO = Job = PicFace = PicSign = "";
        }

        /// <summary>
        /// Fills the object from the cursor row for index. Any exception is logged, and the object
        /// keeps whatever fields were set before the failure.
        /// </summary>
        public CLSCustomerDetail(Android.Database.ICursor cr, int index)
        {
            try
            {
                LoadData(cr, index);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// The second argument is not read; it only selects this overload, which loads the row
        /// whose ID matches.
        /// </summary>
        public CLSCustomerDetail(int ID, int xxxx)
        {
            try
            {
                LoadData(ID);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Sets only the listed fields plus an empty Location; the contact and text fields are not
        /// assigned here.
        /// </summary>
        public CLSCustomerDetail(int ID, string Name, string Family, Decimal ACCOUNT_FIRST, Decimal Account, short ID_GROUP, Boolean STATUS
            , short Title, string Code)
        {
            try
            {
                this.ID = ID;
                this.NAME = Name;
                this.Family = Family;
                this.ACCOUNT_FIRST = ACCOUNT_FIRST;
                this.Account = Account;
                this.ID_GROUP = ID_GROUP;
                this.STATUS = STATUS;
                this.Title = Title;
                this.Code = Code;
                this.Location = "";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Runs a single-row query by ID and reads it as row 0. If no row matches, the cursor is
        /// empty and LoadData returns without changing anything.
        /// </summary>
        private void LoadData(int ID)
        {
            try
            {
                string query = "Select ID,Name,Family,Tel1,Tel2,Fax,Mob1,Mob2,Add1,Add2,Description,Zip" +
                    ",Account_First,Account, Id_Group,Status,Title,EtebarCheck,EghtesadiNO,CodeMeli, Company, Job" +
                    ",Etebar,Code,VisitorId,PicFace,PicSign,GUID,DefPrice,DepId,Location" +
                    " from WebCus4 where ID=" + ID.ToString();
                Database dbase = new Database();
                Android.Database.ICursor cr = dbase.GetRecordCursor(query);
                LoadData(cr, 0);
                cr.Close();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Index 0 moves to the first row, and any larger index advances exactly one row from the
        /// cursor's current position. Callers must therefore pass 0, 1, 2 and so on in order on the
        /// same cursor, as GetAll does. For example, asking for index 3 straight after index 0
        /// would read row 1.
        /// </summary>
        private void LoadData(Android.Database.ICursor cr, int index)
        {
            bool St = false;
            try
            {
                // A missing or empty cursor, or an index past the end, leaves the object unchanged
                // instead of throwing.
                if (cr == null) { return; }
                if (cr.Count == 0) { return; }
                if (cr.ColumnCount == 0) { return; }
                if (index >= cr.Count) { return; }
                if (index <= 0)
                {
                    cr.MoveToFirst();
                }
                else
                {
                    cr.MoveToNext();
                }

                // Columns are read by position, so the SELECT column list must keep this order.
                // Inserting a column there shifts every later index.
                this.ID = cr.GetInt(0);
                this.NAME = cr.GetString(1);
                this.Family = cr.GetString(2);
                this.Tel1 = cr.GetString(3);
                this.Tel2 = cr.GetString(4);
                this.FAX = cr.GetString(5);
                this.MOB1 = cr.GetString(6);
                this.Mob2 = cr.GetString(7);
                this.ADD1 = cr.GetString(8);
                this.ADD2 = cr.GetString(9);
                this.DESCRIPTION = cr.GetString(10);
                this.ZIP = cr.GetString(11);

                Decimal Houtput;
                // TryParse leaves 0 when the text is not a valid decimal, so a blank or damaged
                // amount loads as zero instead of failing.
                Decimal.TryParse(cr.GetString(12), out Houtput);
                this.ACCOUNT_FIRST = Houtput;

                Decimal.TryParse(cr.GetString(13), out Houtput);
                this.Account = Houtput;

                // Unlike the amounts, short.Parse throws on bad text. The catch then logs it, and
                // every field from here on keeps its previous value.
                this.ID_GROUP = short.Parse(cr.GetString(14));

                // Save stores STATUS as bool.ToString(), that is "True" or "False", which TryParse
                // reads back; any other text gives false.
                Boolean.TryParse(cr.GetString(15), out St);
                this.STATUS = St;

                this.Title = short.Parse(cr.GetString(16));
                // Decimal.Parse also throws on blank or invalid text, which stops the row the same
                // way as the group parse above.
                this.EtebarCheck = Decimal.Parse(cr.GetString(17));
                this.EghtesadiNO = cr.GetString(18);
                this.CodeMeli = cr.GetString(19);
                this.Company = cr.GetString(20);
                this.Job = cr.GetString(21);

                Decimal.TryParse(cr.GetString(22), out Houtput);
                this.Etebar = Houtput;

                this.Code = cr.GetString(23);
                // VisitorId, DefPrice and DepId are numeric columns, so they are read with typed
                // getters instead of being parsed from text.
                this.VisitorID = cr.GetInt(24);
                this.PicFace = cr.GetString(25);
                this.PicSign = cr.GetString(26);

                Guid Guid;
                // An unparseable GUID string yields Guid.Empty.
                Guid.TryParse(cr.GetString(27), out Guid);
                this.GUID = Guid;
                this.DefPrice = cr.GetShort(28);
                this.DepID = cr.GetShort(29);
                this.Location = cr.GetString(30);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// Loads every row whose Status text equals true.ToString(), which is "True", the same form
        /// Save writes. A null cursor gives an empty list, but an exception gives null, so callers
        /// must handle both.
        /// </summary>
        public static List<CLSCustomerDetail> GetAll()
        {
            try
            {
                string query = "Select ID,Name,Family,Tel1,Tel2,Fax,Mob1,Mob2,Add1,Add2,Description,Zip" +
                    ",Account_First,Account, Id_Group,Status,Title,EtebarCheck,EghtesadiNO,CodeMeli, Company, Job" +
                    ",Etebar,Code,VisitorId,PicFace,PicSign,GUID,DefPrice,DepId,Location" +
                    " from WebCus4 where Status='" + true.ToString() + "'";
                Database dbase = new Database();
                Android.Database.ICursor cr = dbase.GetRecordCursor(query);
                if (cr == null)
                {
                    return new List<CLSCustomerDetail>();
                }

                // Capacity is preset to the row count, since exactly one object is added per row.
                List<CLSCustomerDetail> Customers = new List<CLSCustomerDetail>(cr.Count);
                // Each constructor call advances the shared cursor by one row, so objects are
                // added in cursor order.
                for (int i = 0; i < cr.Count; i++)
                {
                    Customers.Add(new CLSCustomerDetail(cr, i));
                }

                cr.Close();
                return Customers;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Uses the same filter and per-row loading as GetAll, but the cursor is obtained by
        /// awaiting the database. The row loop itself runs synchronously after the await.
        /// </summary>
        public static async Task<List<CLSCustomerDetail>> GetAllAsync()
        {
            try
            {
                List<CLSCustomerDetail> list = new List<CLSCustomerDetail>();

                string query = "Select ID,Name,Family,Tel1,Tel2,Fax,Mob1,Mob2,Add1,Add2,Description,Zip" +
                               ",Account_First,Account, Id_Group,Status,Title,EtebarCheck,EghtesadiNO,CodeMeli, Company, Job" +
                               ",Etebar,Code,VisitorId,PicFace,PicSign,GUID,DefPrice,DepId,Location" +
                               " from WebCus4 where Status='" + true.ToString() + "'";

                Database dbase = new Database();
                Android.Database.ICursor cr = await dbase.GetRecordCursorAsync(query);
                if (cr == null) return list;

                // The stopwatch times only the row-to-object loop, not the query, and the elapsed
                // time is written to the console.
                Stopwatch sw = new Stopwatch();
                sw.Start();

                for (int i = 0; i < cr.Count; i++)
                {
                    list.Add(new CLSCustomerDetail(cr, i));
                }

                sw.Stop();
                Console.WriteLine("In CLSCus.GetAllAsync: took {0} seconds to add to list", sw.Elapsed);
                cr.Close();
                return list;
            }
            catch (Exception We)
            {
                Loger.StartLog(We);
                return null;
            }
        }

        /// <summary>
        /// Writes all 31 columns under the table's own names. Numbers headed for VARCHAR columns
        /// are converted with ToString so LoadData can parse them back. Returns true unless
        /// building the values or the insert-or-replace call throws; in that case the exception is
        /// logged and false is returned.
        /// </summary>
        public Boolean Save()
        {
            try
            {
                string table = "WebCus4";
                Android.Content.ContentValues values = new Android.Content.ContentValues();
                Database dbase = new Database();
                values.Put("ID", ID);
                values.Put("Name", NAME);
                values.Put("Family", Family);
                values.Put("Tel1", Tel1);
                values.Put("Tel2", Tel2);
                values.Put("Fax", FAX);
                values.Put("Mob1", MOB1);
                values.Put("Mob2", Mob2);
                values.Put("Add1", ADD1);
                values.Put("Add2", ADD2);
                values.Put("Description", DESCRIPTION);
                values.Put("Zip", ZIP);
                values.Put("Account_First", ACCOUNT_FIRST.ToString());
                values.Put("Account", Account.ToString());
                values.Put("Id_Group", ID_GROUP.ToString());
                // Stored as "True" or "False". GetAll filters on exactly "True", so a customer
                // saved with STATUS false drops out of the lists.
                values.Put("Status", STATUS.ToString());
                values.Put("Title", Title.ToString());
                values.Put("EtebarCheck", EtebarCheck.ToString());
                values.Put("EghtesadiNO", EghtesadiNO);
                values.Put("CodeMeli", CodeMeli);
                values.Put("Company", Company);
                values.Put("Job", Job);
                values.Put("Etebar", Etebar.ToString());
                values.Put("Code", Code);
                values.Put("VisitorId", VisitorID);
                values.Put("PicFace", PicFace);
                values.Put("PicSign", PicSign);
                // Stored in the default Guid text form, which Guid.TryParse in LoadData accepts.
                values.Put("GUID", GUID.ToString());
                values.Put("DefPrice", DefPrice);
                values.Put("DepId", DepID);
                values.Put("Location", Location);
                dbase.InsertOrReplace(table, values);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Passes the whole collection to the database helper in one call. There is no try/catch
        /// here, so exceptions reach the caller.
        /// </summary>
        public static bool BulkSave(IEnumerable<CLSCustomerDetail> customers)
        {
            Database dbase = new Database();
            return dbase.SaveCustomerDetails(customers);
        }

        /// <summary>
        /// Writes one complete JSON object. ID, NAME, Family, the two amounts, group, status, Code,
        /// VisitorID and GUID are always written. The other strings are skipped when null or empty,
        /// and DefPrice and DepID are skipped when zero, so a reader must treat missing properties
        /// as unset. Title, EtebarCheck, Etebar, ZIP, CodeMeli, Company, Job and EghtesadiNO are
        /// never written.
        /// </summary>
        public void ToJson(ref JsonWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("ID");
            writer.WriteValue(this.ID);

            writer.WritePropertyName("NAME");
            writer.WriteValue(this.NAME);

            writer.WritePropertyName("Family");
            writer.WriteValue(this.Family);

            if (!string.IsNullOrEmpty(Tel1))
            {
                writer.WritePropertyName("Tel1");
                writer.WriteValue(this.Tel1);
            }

            if (!string.IsNullOrEmpty(Tel2))
            {
                writer.WritePropertyName("Tel2");
                writer.WriteValue(this.Tel2);
            }

            if (!string.IsNullOrEmpty(FAX))
            {
                writer.WritePropertyName("FAX");
                writer.WriteValue(FAX);
            }

            if (!string.IsNullOrEmpty(MOB1))
            {
                writer.WritePropertyName("MOB1");
                writer.WriteValue(MOB1);
            }

            if (!string.IsNullOrEmpty(Mob2))
            {
                writer.WritePropertyName("Mob2");
                writer.WriteValue(Mob2);
            }

            if (!string.IsNullOrEmpty(ADD1))
            {
                writer.WritePropertyName("ADD1");
                writer.WriteValue(ADD1);
            }

            if (!string.IsNullOrEmpty(ADD2))
            {
                writer.WritePropertyName("ADD2");
                writer.WriteValue(ADD2);
            }

            if (!string.IsNullOrEmpty(DESCRIPTION))
            {
                writer.WritePropertyName("DESCRIPTION");
                writer.WriteValue(DESCRIPTION);
            }

            writer.WritePropertyName("ACCOUNT_FIRST");
            writer.WriteValue(ACCOUNT_FIRST);

            writer.WritePropertyName("Account");
            writer.WriteValue(Account);

            writer.WritePropertyName("ID_GROUP");
            writer.WriteValue(ID_GROUP);

            writer.WritePropertyName("STATUS");
            writer.WriteValue(STATUS);

            writer.WritePropertyName("Code");
            writer.WriteValue(Code);

            writer.WritePropertyName("VisitorID");
            writer.WriteValue(VisitorID);

            if (!string.IsNullOrEmpty(PicFace))
            {
                writer.WritePropertyName("PicFace");
                writer.WriteValue(PicFace);
            }

            if (!string.IsNullOrEmpty(PicSign))
            {
                writer.WritePropertyName("PicSign");
                writer.WriteValue(PicSign);
            }

            writer.WritePropertyName("GUID");
            // Written as a string so SetCustomerProperty can read it back with Guid.TryParse.
            writer.WriteValue(GUID.ToString());

            // Written as text, so DefPrice 3 becomes "3". SetCustomerProperty converts it back
            // with Convert.ToInt16, which accepts both text and numeric tokens.
            if (DefPrice != 0)
            {
                writer.WritePropertyName("DefPrice");
                writer.WriteValue(this.DefPrice.ToString());
            }

            if (DepID != 0)
            {
                writer.WritePropertyName("DepID");
                writer.WriteValue(this.DepID.ToString());
            }

            if (!string.IsNullOrEmpty(Location))
            {
                writer.WritePropertyName("Location");
                writer.WriteValue(Location);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Expects the reader to sit on a property-name token. The name is taken, the reader
        /// advances one token to the value, and the matching field is set. Names must match
        /// ToJson's exactly, including case ("NAME", "Mob2", "DepID"); any other name sets nothing.
        /// </summary>
        public static void SetCustomerProperty(JsonReader reader, CLSCustomerDetail model)
        {
            string prop = (string)reader.Value;
            reader.Read();

            switch (prop)
            {
                case "ID":
                    // Convert copes with the 64-bit integer that Newtonsoft produces for integer
                    // tokens, which a direct int cast would reject.
                    model.ID = Convert.ToInt32(reader.Value);
                    break;
                case "NAME":
                    model.NAME = (string)reader.Value;
                    break;
                case "Family":
                    model.Family = (string)reader.Value;
                    break;
                case "Tel1":
                    model.Tel1 = (string)reader.Value;
                    break;
                case "Tel2":
                    model.Tel2 = (string)reader.Value;
                    break;
                case "FAX":
                    model.FAX = (string)reader.Value;
                    break;
                case "MOB1":
                    model.MOB1 = (string)reader.Value;
                    break;
                case "Mob2":
                    model.Mob2 = (string)reader.Value;
                    break;
                case "ADD1":
                    model.ADD1 = (string)reader.Value;
                    break;
                case "ADD2":
                    model.ADD2 = (string)reader.Value;
                    break;
                case "DESCRIPTION":
                    model.DESCRIPTION = (string)reader.Value;
                    break;

                case "ACCOUNT_FIRST":
                    model.ACCOUNT_FIRST = Convert.ToDecimal(reader.Value);
                    break;
                case "Account":
                    model.Account = Convert.ToDecimal(reader.Value);
                    break;
                case "ID_GROUP":
                    model.ID_GROUP = Convert.ToInt16(reader.Value);
                    break;
                case "STATUS":
                    // This is a direct cast, so the value token must be a JSON boolean; a string
                    // or number here throws.
                    model.STATUS = (bool)reader.Value;
                    break;

                case "Code":
                    model.Code = (string)reader.Value;
                    break;
                case "VisitorID":
                    model.VisitorID = Convert.ToInt32(reader.Value);
                    break;
                case "PicFace":
                    model.PicFace = (string)reader.Value;
                    break;
                case "PicSign":
                    model.PicSign = (string)reader.Value;
                    break;
                case "GUID":
                    Guid guid;
                    // An invalid or missing GUID string leaves Guid.Empty.
                    Guid.TryParse((string)reader.Value, out guid);
                    model.GUID = guid;
                    break;
                case "DefPrice":
                    model.DefPrice = Convert.ToInt16(reader.Value);
                    break;
                case "DepID":
                    model.DepID = Convert.ToInt16(reader.Value);
                    break;
                case "Location":
                    model.Location = (string)reader.Value;
                    break;
            }
        }

        /// <summary>
        /// Builds a relative picture path only when PicFace is set and login info with a
        /// RelativePath exists. For example, RelativePath "data" and PicFace "7.jpg" give
        /// "data/customers/7.jpg"; otherwise the result is "".
        /// </summary>
        public string WebFace
        {
            get
            {
                if (!string.IsNullOrEmpty(this.PicFace))
                {
                    if (LoginInfo.Info != null && LoginInfo.Info.RelativePath != null)
                    {
                        string path = LoginInfo.Info.RelativePath + @"/customers";
                        return path + "/" + this.PicFace;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Follows the same rule as WebFace but uses the customers_sign folder, so "data" and
        /// "7.png" give "data/customers_sign/7.png".
        /// </summary>
        public string WebSignature
        {
            get
            {
                if (!string.IsNullOrEmpty(this.PicSign))
                {
                    if (LoginInfo.Info != null && LoginInfo.Info.RelativePath != null)
                    {
                        string path = LoginInfo.Info.RelativePath + @"/customers_sign";
                        return path + "/" + this.PicSign;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Joins the phone text, labeled fax, labeled ZIP and mobile text, one per line with
        /// "\r\n". The separator is added only when something is already in the result. For
        /// example, Tel "" and FAX "123" with no ZIP or mobile give just the fax label, ": " and
        /// "123", with no leading line break.
        /// </summary>
        [JsonIgnoreAttribute]
        public string TelInfo
        {
            get
            {
                try
                {
                    string res = "";

                    res = this.Tel;

                    if (this.FAX != "")
                    {
                        if (res != "") { res = res + "\r\n"; }
                        res = res + global::IXRIVAN.Info.Settings.Customers_Field7Name_Fax + ": " + this.FAX;
                    }
                    if (this.ZIP != "")
                    {
                        if (res != "") { res = res + "\r\n"; }
                        res = res + global::IXRIVAN.Info.Settings.Customers_Field8Name_Zip + ": " + this.ZIP;
                    }
                    if (this.Mob != "")
                    {
                        if (res != "") { res = res + "\r\n"; }
                        res = res + this.Mob;
                    }
                    return res;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
        }

        [JsonIgnoreAttribute]
        public string Mob
        {
            get
            {
                try
                {
                    // With renaming enabled, each present mobile number gets its configured label,
                    // and the two are joined by three spaces. Otherwise a single number gets one
                    // fixed Persian label, and when both are present the text is rebuilt with a
                    // numbered label for each.
                    if (global::IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                    {

                        string Settlement = "";
                        if (this.MOB1 != "")
                        {
                            Settlement = global::IXRIVAN.Info.Settings.Customers_Field3Name_Mob1 + ": " + this.MOB1;
                        }
                        if (this.Mob2 != "")
                        {
                            if (Settlement != "") { Settlement = Settlement + "   "; }
                            Settlement = Settlement + global::IXRIVAN.Info.Settings.Customers_Field4Name_Mob2 + ": " + this.Mob2;
                        }
                        return Settlement;
                    }
                    else
                    {
                        string Settlement = "";
                        if (this.MOB1 != "")
                        {
                            Settlement = "همراه:" + this.MOB1;
                        }
                        if (this.Mob2 != "")
                        {
                            if (Settlement == "")
                            {
                                Settlement = "همراه:" + this.Mob2;
                            }
                            else
                            {
                                Settlement = "همراه1: " + this.MOB1 + "  همراه2: " + this.Mob2;
                            }
                        }
                        return Settlement;
                    }
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
        }

        /// <summary>
        /// Baste or Bedeh Text
        /// </summary>
        [JsonIgnoreAttribute]
        public string Account_Horofi
        {
            get
            {
                try
                {
                    // Zero returns a fixed no-balance label, and a positive amount is formatted
                    // with N0 plus a short suffix. A negative amount is flipped first, so -1500
                    // becomes "1,500" (the group separator comes from the current culture) plus
                    // the other suffix. The sign is carried only by the suffix.
                    if (this.Account == 0)
                    {
                        return "بی حساب";
                    }
                    else if (this.Account > 0)
                    {
                        return this.Account.ToString("N0") + "بس";
                    }
                    else
                    {
                        return ((this.Account) * -1).ToString("N0") + "بد";
                    }
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
        }

        /// <summary>
        /// Baste or Bedeh Text
        /// </summary>
        [JsonIgnoreAttribute]
        public string Account_Horofi_Long
        {
            get
            {
                try
                {
                    // Same three cases as Account_Horofi, but with a space and a full word instead
                    // of the short suffix; 2500 becomes "2,500" followed by the positive-balance
                    // word.
                    if (this.Account == 0)
                    {
                        return "بی حساب";
                    }
                    else if (this.Account > 0)
                    {
                        return this.Account.ToString("N0") + " بستانکار";
                    }
                    else
                    {
                        return ((this.Account) * -1).ToString("N0") + " بدهکار";
                    }
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
        }

        [JsonIgnoreAttribute]
        public string Tel
        {
            get
            {
                try
                {
                    // With renaming enabled, each present number gets a configured label, and the
                    // two are joined by two spaces. Without renaming, a single number gets one
                    // fixed label, and two numbers are relabeled as a first and second pair.
                    if (global::IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                    {
                        string Res = "";
                        if (this.Tel1 != "")
                        {
                            Res = global::IXRIVAN.Info.Settings.Customers_Field1Name_Tell1 + ": " + this.Tel1;
                        }
                        if (this.Tel2 != "")
                        {
                            if (Res != "") { Res = Res + "  "; }
                            Res = Res + global::IXRIVAN.Info.Settings.Customers_Field1Name_Tell1 + ": " + this.Tel2;
                        }
                        return Res;
                    }
                    else
                    {
                        string Res = "";
                        if (this.Tel1 != "")
                        {
                            Res = "تلفن:" + this.Tel1;
                        }
                        if (this.Tel2 != "")
                        {
                            if (Res == "")
                            {
                                Res = "تلفن:" + this.Tel2;
                            }
                            else
                            {
                                Res = "تلفن منزل:" + this.Tel1 + "  تلفن محل کار:" + this.Tel2;
                            }
                        }
                        return Res;
                    }
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
        }

        [JsonIgnoreAttribute]
        public string FullName
        {
            get
            {
                try
                {
                    // An empty NAME returns Family alone, so no leading space appears; otherwise
                    // the two are joined by one space.
                    if (this.NAME == "")
                    {
                        return this.Family;
                    }
                    return this.NAME + " " + this.Family;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
        }

        [JsonIgnoreAttribute]
        public string ADD
        {
            get
            {
                try
                {
                    // With renaming enabled, the two addresses get configured labels on separate
                    // lines. The line break is added only if the first part is not blank after
                    // trimming. Without renaming, a single address gets one fixed label, and two
                    // addresses are rebuilt as a labeled pair on two lines.
                    if (global::IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                    {
                        string ADD = "";
                        if (this.ADD1 != "")
                        {
                            ADD = global::IXRIVAN.Info.Settings.Customers_Field5Name_Address1 + ": " + this.ADD1;
                        }
                        if (this.ADD2 != "")
                        {
                            if (ADD.Trim() != "") { ADD = ADD + "\r\n"; }
                            ADD = ADD + global::IXRIVAN.Info.Settings.Customers_Field6Name_Address2 + ": " + this.ADD2;
                        }
                        return ADD;
                    }
                    else
                    {
                        string ADD = "";
                        if (this.ADD1 != "")
                        {
                            ADD = "آدرس:" + this.ADD1;
                        }
                        if (this.ADD2 != "")
                        {
                            if (ADD == "")
                            {
                                ADD = "آدرس:" + this.ADD2;
                            }
                            else
                            {
                                ADD = "آدرس منزل:" + this.ADD1 + "\r\nآدرس محل کار:" + this.ADD2;
                            }
                        }
                        return ADD;
                    }
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    return "";
                }
            }
        }

        /// <summary>
        /// شی مشتری مورد موردنظر را بر می گرداند
        /// </summary>
        public static CLSCustomerDetail GetCust(int ID)
        {
            // Loads by ID through the two-integer constructor. When no row matches, the result is
            // not null; it keeps its unloaded field values.
            return new CLSCustomerDetail(ID, 0);
        }
    }

    /// <summary>
    /// Holds one row of the WebCusTitle table: an ID, a name and an ST flag. It follows the same
    /// loading rules as CLSCustomerDetail, with a sequential cursor index and a fixed column order.
    /// Nothing here catches exceptions, so query, parse and save errors reach the caller.
    /// </summary>
    class CLSCUSTitle
    {
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebCusTitle (ID INTEGER PRIMARY KEY,name VARCHAR" +
            ",ST VARCHAR );";

        private int _ID;
        private string _name = "";
        /// <summary>
        /// _ST starts true and stays so only when no load or constructor argument sets it.
        /// </summary>
        private Boolean _ST = true;
        public CLSCUSTitle(Android.Database.ICursor cr, int index)
        {
            LoadData(cr, index);
        }

        public CLSCUSTitle(int ID)
        {
            LoadData(ID);
        }

        /// <summary>
        /// The ID is set only here or by loading, because the ID property has no setter.
        /// </summary>
        public CLSCUSTitle(int ID, string name, Boolean ST)
        {
            _ID = ID;
            this.name = name;
            this.ST = ST;
        }

        private void LoadData(int ID)
        {
            // Reads the title with this ID as row 0; an empty result leaves the defaults in place.
            string query = "Select ID,name,ST from WebCusTitle where ID=" + ID.ToString();
            Database dbase = new Database();
            Android.Database.ICursor cr = dbase.GetRecordCursor(query);
            LoadData(cr, 0);
            cr.Close();
        }

        private void LoadData(Android.Database.ICursor cr, int index)
        {
            if (cr == null) { return; }
            if (cr.Count == 0) { return; }
            if (cr.ColumnCount == 0) { return; }
            if (index >= cr.Count) { return; }
            if (index <= 0)
            {
                cr.MoveToFirst();
            }
            else
            {
                cr.MoveToNext();
            }
            this._ID = cr.GetInt(0);
            this.name = cr.GetString(1);
            // Boolean.Parse accepts only "True" or "False" (case-insensitive, with surrounding
            // whitespace allowed); anything else throws to the caller.
            this.ST = Boolean.Parse(cr.GetString(2));
        }

        /// <summary>
        /// Returns only titles whose ST text is "True", the form Save writes. A null cursor gives
        /// an empty list.
        /// </summary>
        public static List<CLSCUSTitle> GetAll()
        {
            List<CLSCUSTitle> List = new List<CLSCUSTitle>();
            string query = "Select ID,name,ST from WebCusTitle where ST='" + true.ToString() + "'";
            Database dbase = new Database();
            Android.Database.ICursor cr = dbase.GetRecordCursor(query);
            if (cr == null) { return List; }
            for (int i = 0; i < cr.Count; i++)
            {
                List.Add(new CLSCUSTitle(cr, i));
            }
            cr.Close();
            return List;
        }

        /// <summary>
        /// ID and ST are written as text. The method returns true whenever the insert-or-replace
        /// call does not throw.
        /// </summary>
        public Boolean Save()
        {
            Android.Content.ContentValues values = new Android.Content.ContentValues();
            values.Put("ID", this.ID.ToString());
            values.Put("name", this.name);
            values.Put("ST", this.ST.ToString());
            Database dbase = new Database();
            dbase.InsertOrReplace("WebCusTitle", values);
            return true;
        }

        public int ID
        {
            get
            {
                return this._ID;
            }
        }

        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        public Boolean ST
        {
            get
            {
                return this._ST;
            }
            set
            {
                this._ST = value;
            }
        }
    }

}
