/*
 * Maps customer records between the local SQLite table CusDetail, Android cursors, JSON and
 * display text. The int-id constructor and GetCust query one row, and the two picture queries walk
 * many rows; both hand a positioned cursor to LoadData(ICursor), which reads columns by position,
 * while Save writes the same columns back with ContentValues. ToJson and SetCustomerProperty use
 * the same property names, so one reads what the other writes. The report properties build
 * labelled phone, mobile, address and balance strings from settings, and the static title
 * properties cache one setting each in static fields on first read. ClscusTitle does the same load
 * and save work for the WebCusTitle table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using IXRIVAN.galtemex.Hesab;
using Android.Graphics;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// With OptOut every public member is serialized unless it is marked JsonIgnore. The report
    /// strings carry JsonIgnore, but WebFace and WebSignature do not, so a serializer-driven write
    /// includes them; the hand-written ToJson does not.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ClsCustomerDetail : WebCus
    {
        /// <summary>
        /// Stored as the text of bool.ToString(). It is written to JSON only when true, so a
        /// missing key means false.
        /// </summary>
        public bool IsSpecial { get; set; } = false;

        #region Constructors
        public ClsCustomerDetail()
        {
            // Empty strings matter because TelInfo, Tel, Mob and Add test fields against "". A
            // null field would pass that test and be printed with an empty value.
            Tel1 = Tel2 = Mob1 = Mob2 = Fax = Zip = Address1 = Address2 = Location = "";
            RSTR1 = RSTR2 = RSTR10 = RSTR3 = RSTR4 = RSTR5 = RSTR6 = RSTR7 = RSTR8 = RSTR9 = Code =
                CodeMeli = Company = Description = EghtesadiNo = Job = PicFace = PicSign = "";
        }

        /// <summary>
        /// Reads whatever row the cursor is on now and never moves it, so the caller positions it
        /// first. A read error is logged and leaves the object partly filled rather than throwing.
        /// </summary>
        private ClsCustomerDetail(ICursor cr)
        {
            try
            {
                LoadData(cr);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so its empty-string defaults are not
        /// applied here. If no row has this ID, the object keeps only its property initialisers.
        /// </summary>
        public ClsCustomerDetail(int id)
        {
            try
            {
                LoadData(id);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Sets only the summary fields and Location; the other strings are not initialised by this
        /// constructor.
        /// </summary>
        public ClsCustomerDetail(int id, string name, string family, decimal accountFirst, decimal account, short idGroup,
            bool status, short title, string code)
        {
            try
            {
                Id = id;
                Name = name;
                Family = family;
                AccountFirst = accountFirst;
                Account = account;
                IdGroup = idGroup;
                Status = status;
                Title = title;
                Code = code;
                Location = "";
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }
        #endregion

        private void LoadData(int id)
        {
            try
            {
                // The column list must stay in the same order as the indexes in LoadData(ICursor);
                // adding a column means changing both. The int ID is appended unquoted.
                ICursor cr =
                    Database.GetRecordCursor(
                        "Select ID,Name,Family,Tel1,Tel2,Fax,Mob1,Mob2,Add1,Add2,Description,Zip,Account_First,Account,Id_Group,Status,Title,EtebarCheck,EghtesadiNO,CodeMeli,Company,Job,Etebar,Code,VisitorId,PicFace,PicSign,GUID,DefPrice,DepId,Location,TafsilLevel,IsSpecial from CusDetail where ID=" +
                        id);
                // A missing ID is not an error: the object simply stays unloaded.
                if (cr != null && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    LoadData(cr);
                }
                if (cr != null)
                    cr.Close();
                if (cr != null)
                    cr.Dispose();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }
        /// <summary>
        /// Reads columns 0 to 32 by position, matching both the select list above and the column
        /// order of CreateTableQuery, which the SELECT * picture queries rely on. Any exception
        /// stops the read at that column, so every field after it keeps its earlier value.
        /// </summary>
        private void LoadData(ICursor cr)
        {
            try
            {
                if (cr == null)
                    return;
                Id = cr.GetInt(0);
                Name = cr.GetString(1);
                Family = cr.GetString(2);
                Tel1 = cr.GetString(3);
                Tel2 = cr.GetString(4);
                Fax = cr.GetString(5);
                Mob1 = cr.GetString(6);
                Mob2 = cr.GetString(7);
                Address1 = cr.GetString(8);
                Address2 = cr.GetString(9);
                Description = cr.GetString(10);
                Zip = cr.GetString(11);
                decimal d;
                // TryParse sets d to 0 on failure, so reusing d carries nothing over; for example,
                // "abc" gives 0. Parsing uses the current culture, the same one Save uses with
                // ToString().
                decimal.TryParse(cr.GetString(12), out d);
                AccountFirst = d;
                decimal.TryParse(cr.GetString(13), out d);
                Account = d;
                // short.Parse throws on empty, null or non-numeric text. For example, an empty
                // Id_Group ends the load here, and Status through IsSpecial are not read.
                IdGroup = short.Parse(cr.GetString(14));
                bool result;
                // Accepts "True" or "False" in any case, which is what Save writes; any other text
                // gives false.
                bool.TryParse(cr.GetString(15), out result);
                Status = result;
                Title = short.Parse(cr.GetString(16));
                // Unlike Etebar, this uses Parse, so non-numeric text ends the load at this
                // column.
                EtebarCheck = decimal.Parse(cr.GetString(17));
                EghtesadiNo = cr.GetString(18);
                CodeMeli = cr.GetString(19);
                Company = cr.GetString(20);
                Job = cr.GetString(21);
                decimal.TryParse(cr.GetString(22), out d);
                Etebar = d;
                Code = cr.GetString(23);
                VisitorId = cr.GetInt(24);
                PicFace = cr.GetString(25);
                PicSign = cr.GetString(26);
                Guid guid;
                // Text that is not a valid GUID leaves Guid.Empty.
                Guid.TryParse(cr.GetString(27), out guid);
                GUID = guid;
                DefPrice = cr.GetShort(28);
                DepID = cr.GetShort(29);
                Location = cr.GetString(30);
                TafsilLevel = cr.GetInt(31);
                // The last column: bool.Parse throws on anything other than true/false text, but
                // because nothing follows, only IsSpecial keeps its default.
                IsSpecial = bool.Parse(cr.GetString(32));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }
        /// <summary>
        /// Builds the full row with the same column names LoadData reads, and passes it to
        /// Database.InsertOrReplace; ID is the table's INTEGER PRIMARY KEY. Decimals, shorts and
        /// bools are stored as ToString() text in the current culture, which the parsing in
        /// LoadData expects. Returns false only when an exception was caught and logged.
        /// </summary>
        public bool Save()
        {
            try
            {
                ContentValues values = new ContentValues();
                values.Put("ID", Id);
                values.Put("Name", Name);
                values.Put("Family", Family);
                values.Put("Tel1", Tel1);
                values.Put("Tel2", Tel2);
                values.Put("Fax", Fax);
                values.Put("Mob1", Mob1);
                values.Put("Mob2", Mob2);
                values.Put("Add1", Address1);
                values.Put("Add2", Address2);
                values.Put("Description", Description);
                values.Put("Zip", Zip);
                values.Put("Account_First", AccountFirst.ToString());
                values.Put("Account", Account.ToString());
                values.Put("Id_Group", IdGroup.ToString());
                values.Put("Status", Status.ToString());
                values.Put("Title", Title.ToString());
                values.Put("EtebarCheck", EtebarCheck.ToString());
                values.Put("EghtesadiNO", EghtesadiNo);
                values.Put("CodeMeli", CodeMeli);
                values.Put("Company", Company);
                values.Put("Job", Job);
                values.Put("Etebar", Etebar.ToString());
                values.Put("Code", Code);
                values.Put("VisitorId", VisitorId);
                values.Put("PicFace", PicFace);
                values.Put("PicSign", PicSign);
                values.Put("GUID", GUID.ToString());
                values.Put("DefPrice", DefPrice);
                values.Put("DepId", DepID);
                values.Put("Location", Location);
                values.Put("TafsilLevel", TafsilLevel);
                // Stored as bool.ToString() text, as BulkSave does; LoadData reads it back with bool.Parse.
                values.Put("IsSpecial", IsSpecial.ToString());
                Database.InsertOrReplace(TableName, values);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
                return false;
            }
        }

        /// <summary>
        /// All the work, including error handling, is done by Database.SaveCustomerDetails; this
        /// returns its result unchanged.
        /// </summary>
        public static bool BulkSave(IEnumerable<ClsCustomerDetail> customers)
        {
            return Database.SaveCustomerDetails(customers);
        }

        /// <summary>
        /// Writes one JSON object. ID, NAME, Family, ACCOUNT_FIRST, Account, ID_GROUP, STATUS,
        /// Code, VisitorID and GUID are always written. String fields are written only when
        /// non-empty, DefPrice, DepID and TafsilLevel only when non-zero, and IsSpecial only when
        /// true, so a reader must treat a missing key as the default. Title, Zip, EtebarCheck,
        /// Etebar, EghtesadiNo, CodeMeli, Company and Job are not written. The key spellings and
        /// casing must stay identical to the cases in SetCustomerProperty.
        /// </summary>
        public void ToJson(ref JsonWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("ID");
            writer.WriteValue(Id);
            writer.WritePropertyName("NAME");
            writer.WriteValue(Name);
            writer.WritePropertyName("Family");
            writer.WriteValue(Family);
            if(!String.IsNullOrEmpty(Tel1))
            {
                writer.WritePropertyName("Tel1");
                writer.WriteValue(Tel1);
            }
            if (!String.IsNullOrEmpty(Tel2))
            {
                writer.WritePropertyName("Tel2");
                writer.WriteValue(Tel2);
            }
            if (!String.IsNullOrEmpty(Fax))
            {
                writer.WritePropertyName("FAX");
                writer.WriteValue(Fax);
            }
            if (!String.IsNullOrEmpty(Mob1))
            {
                writer.WritePropertyName("MOB1");
                writer.WriteValue(Mob1);
            }
            if (!String.IsNullOrEmpty(Mob2))
            {
                writer.WritePropertyName("Mob2");
                writer.WriteValue(Mob2);
            }
            if (!String.IsNullOrEmpty(Address1))
            {
                writer.WritePropertyName("ADD1");
                writer.WriteValue(Address1);
            }
            if (!String.IsNullOrEmpty(Address2))
            {
                writer.WritePropertyName("ADD2");
                writer.WriteValue(Address2);
            }
            if (!String.IsNullOrEmpty(Description))
            {
                writer.WritePropertyName("DESCRIPTION");
                writer.WriteValue(Description);
            }
            writer.WritePropertyName("ACCOUNT_FIRST");
            writer.WriteValue(AccountFirst);
            writer.WritePropertyName("Account");
            writer.WriteValue(Account);
            writer.WritePropertyName("ID_GROUP");
            writer.WriteValue(IdGroup);
            writer.WritePropertyName("STATUS");
            writer.WriteValue(Status);
            writer.WritePropertyName("Code");
            writer.WriteValue(Code);
            writer.WritePropertyName("VisitorID");
            writer.WriteValue(VisitorId);
            if(!String.IsNullOrEmpty(PicFace))
            {
                writer.WritePropertyName("PicFace");
                writer.WriteValue(PicFace);
            }
            if (!String.IsNullOrEmpty(PicSign))
            {
                writer.WritePropertyName("PicSign");
                writer.WriteValue(PicSign);
            }
            writer.WritePropertyName("GUID");
            // Written even when unset, as the text form of the Guid.
            writer.WriteValue(GUID.ToString());
            if (DefPrice != 0)
            {
                writer.WritePropertyName("DefPrice");
                // Written as text; SetCustomerProperty reads it back with Convert.ToInt16, which
                // accepts either text or a number.
                writer.WriteValue(DefPrice.ToString());
            }
            if (DepID != 0)
            {
                writer.WritePropertyName("DepID");
                writer.WriteValue(DepID.ToString());
            }
            if (!String.IsNullOrEmpty(Location))
            {
                writer.WritePropertyName("Location");
                writer.WriteValue(Location);
            }
            if (TafsilLevel != 0)
            {
                writer.WritePropertyName("TafsilLevel");
                writer.WriteValue(TafsilLevel);
            }
            if (IsSpecial)
            {
                writer.WritePropertyName("IsSpecial");
                writer.WriteValue(IsSpecial);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Runs GetAllByFacePic, a SELECT * whose column order must match the positions in
        /// LoadData(ICursor). Never returns null: no rows, a null cursor or an exception all give
        /// an empty list. Each row is built by the cursor constructor, which catches its own
        /// errors, so one bad row gives a partly filled item without stopping the loop.
        /// </summary>
        public static List<ClsCustomerDetail> GetAllWithFacePics()
        {
            List<ClsCustomerDetail> model;
            string sql = GetAllByFacePic;
            try
            {
                var cur = Database.GetRecordCursor(sql);

                if (cur != null && cur.Count > 0)
                {
                    // Sized to the row count, since every row produces one item.
                    model = new List<ClsCustomerDetail>(cur.Count);
                    cur.MoveToFirst();
                    // MoveToFirst has already placed the cursor on row 0; MoveToNext returns false
                    // after the last row, which ends the loop.
                    do
                    {
                        model.Add(new ClsCustomerDetail(cur));
                    } while (cur.MoveToNext());
                }
                else
                {
                    model = new List<ClsCustomerDetail>();
                }
                if (cur != null)
                    cur.Close();
                if (cur != null)
                    cur.Dispose();
            }
            catch (Exception ec)
            {
                model = new List<ClsCustomerDetail>();
                Loger.StartLog(ec, "");
                Firebase.Crash.FirebaseCrash.Report(ec);
            }
            return model;
        }

        /// <summary>
        /// Works like GetAllWithFacePics, but uses GetAllBySigPic, so it selects customers with a
        /// non-empty signature picture name.
        /// </summary>
        public static List<ClsCustomerDetail> GetAllWithSignaturePics()
        {
            List<ClsCustomerDetail> model;
            string sql = GetAllBySigPic;
            try
            {
                var cur = Database.GetRecordCursor(sql);

                if (cur != null && cur.Count > 0)
                {
                    model = new List<ClsCustomerDetail>(cur.Count);
                    cur.MoveToFirst();
                    do
                    {
                        model.Add(new ClsCustomerDetail(cur));
                    } while (cur.MoveToNext());
                }
                else
                {
                    model = new List<ClsCustomerDetail>();
                }
                if (cur != null)
                    cur.Close();
                if (cur != null)
                    cur.Dispose();
            }
            catch (Exception ec)
            {
                model = new List<ClsCustomerDetail>();
                Loger.StartLog(ec, "");
                Firebase.Crash.FirebaseCrash.Report(ec);
            }
            return model;
        }


        #region Json
        /// <summary>
        /// The reader must be on a PropertyName token. The name is taken, then Read moves onto its
        /// value. Matching is case-sensitive against the keys ToJson writes, and unknown names are
        /// ignored. The caller drives the loop over the object's properties.
        /// </summary>
        public static void SetCustomerProperty(JsonReader reader, ClsCustomerDetail model)
        {
            var pr = (string)reader.Value;
            reader.Read();
            switch (pr)
            {
                case "ID":
                    // Convert handles the Int64 that Json.NET gives for JSON integers, as well as
                    // numeric text.
                    model.Id = Convert.ToInt32(reader.Value);
                    break;
                case "NAME":
                    model.Name = (string)reader.Value;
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
                    model.Fax = (string)reader.Value;
                    break;
                case "MOB1":
                    model.Mob1 = (string)reader.Value;
                    break;
                case "Mob2":
                    model.Mob2 = (string)reader.Value;
                    break;
                case "ADD1":
                    model.Address1 = (string)reader.Value;
                    break;
                case "ADD2":
                    model.Address2 = (string)reader.Value;
                    break;
                case "DESCRIPTION":
                    model.Description = (string)reader.Value;
                    break;
                case "ACCOUNT_FIRST":
                    // Json.NET reads JSON floats as double by default; Convert.ToDecimal also
                    // accepts numeric text.
                    model.AccountFirst = Convert.ToDecimal(reader.Value);
                    break;
                case "Account":
                    model.Account = Convert.ToDecimal(reader.Value);
                    break;
                case "ID_GROUP":
                    model.IdGroup = Convert.ToInt16(reader.Value);
                    break;
                case "STATUS":
                    // The direct cast requires a JSON boolean token. A quoted "true" would throw
                    // InvalidCastException here, and this method does not catch it.
                    model.Status = (bool)reader.Value;
                    break;
                case "Code":
                    model.Code = (string)reader.Value;
                    break;
                case "VisitorID":
                    model.VisitorId = Convert.ToInt32(reader.Value);
                    break;
                case "PicFace":
                    model.PicFace = (string)reader.Value;
                    break;
                case "PicSign":
                    model.PicSign = (string)reader.Value;
                    break;
                case "GUID":
                    Guid guid;
                    // A null or malformed value leaves Guid.Empty.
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
                case "TafsilLevel":
                    model.TafsilLevel = Convert.ToInt32(reader.Value);
                    break;
                case "IsSpecial":
                    // Same rule as STATUS: the value must be a JSON boolean.
                    model.IsSpecial = (bool)reader.Value;
                    break;
            }
        }
        #endregion


        #region ReportMembers
        /// <summary>
        /// Combines the login's RelativePath with the customers folder and the file name; for
        /// example, RelativePath "x" and PicFace "a.jpg" give "x/customers/a.jpg". Returns "" when
        /// there is no picture or no login path.
        /// </summary>
        public string WebFace
        {
            get
            {
                if (!String.IsNullOrEmpty(PicFace) && LoginInfo.Info != null && LoginInfo.Info.RelativePath != null)
                {
                    return LoginInfo.Info.RelativePath + "/customers" + "/" + PicFace;
                }
                return "";
            }
        }

        /// <summary>
        /// Same as WebFace, but uses the customers_sign folder and PicSign.
        /// </summary>
        public string WebSignature
        {
            get
            {
                if (!String.IsNullOrEmpty(PicSign) && LoginInfo.Info != null && LoginInfo.Info.RelativePath != null)
                {
                    return LoginInfo.Info.RelativePath + "/customers_sign" + "/" + PicSign;
                }
                return "";
            }
        }

        [JsonIgnore]
        public string TelInfo
        {
            // Joins the non-empty parts in the order Tel, Fax, Zip, Mob, putting CRLF only between
            // parts. For example, an empty Tel, Fax "1" and Zip "2" give two lines: the fax label
            // with 1, then the zip label with 2.
            get
            {
                try
                {
                    string s = "";
                    s = Tel;
                    if (Fax != "")
                    {
                        if (s != "")
                            s += "\r\n";
                        s += IXRIVAN.Info.Settings.Customers_Field7Name_Fax + ": " + Fax;
                    }
                    if (Zip != "")
                    {
                        if (s != "")
                            s += "\r\n";
                        s += IXRIVAN.Info.Settings.Customers_Field8Name_Zip + ": " + Zip;
                    }
                    if (Mob != "")
                    {
                        if (s != "")
                            s += "\r\n";
                        s += Mob;
                    }
                    return s;

                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    return "";
                }
            }

        }
        [JsonIgnore]
        public string Mob
        {
            get
            {
                try
                {
                    // With renaming on, each number gets its label from settings, and the two are
                    // joined by three spaces. With renaming off, fixed built-in labels are used: a
                    // single number gets one shared label, and when both are present each gets a
                    // numbered label.
                    if (IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                    {
                        string str = "";
                        if (Mob1 != "")
                            str = IXRIVAN.Info.Settings.Customers_Field3Name_Mob1 + ": " + Mob1;
                        if (Mob2 != "")
                        {
                            if (str != "")
                                str += "   ";
                            str += IXRIVAN.Info.Settings.Customers_Field4Name_Mob2 + ": " + Mob2;
                        }
                        return str;
                    }
                    else
                    {
                        string str = "";
                        if (Mob1 != "")
                            str = "همراه:" + Mob1;
                        if (Mob2 != "")
                        {
                            if (str == "")
                                str = "همراه:" + Mob2;
                            else
                                str = "همراه1: " + Mob1 + "  همراه2: " + Mob2;
                        }
                        return str;
                    }
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    return "";
                }

            }
        }
        [JsonIgnore]
        public string AccountHorofi
        {
            get
            {
                try
                {
                    // Zero gives a fixed text. A positive balance is formatted with N0 plus one
                    // suffix, and a negative balance is made positive first and gets the other
                    // suffix; for example, -1500 shows 1,500 with the negative suffix, with
                    // separators from the current culture. N0 also rounds away the fraction.
                    if (Account == 0)
                        return "بی حساب";
                    else
                        return Account > 0 ? Account.ToString("N0") + "بس" : ((-1) * Account).ToString("N0") + "بد";
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    return "";
                }
            }
        }
        [JsonIgnore]
        public string AccountHorofiLong
        {
            get
            {
                try
                {
                    // Same sign rule as AccountHorofi, but with full-word suffixes after a space.
                    if (Account == 0)
                        return "بی حساب";
                    else
                        return Account > 0 ? Account.ToString("N0") + " بستانکار" : ((-1) * Account).ToString("N0") + " بدهکار";
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    return "";
                }
            }
        }
        [JsonIgnore]
        public string Tel
        {
            get
            {
                try
                {
                    // With renaming on, labels come from settings and the two numbers are joined
                    // by two spaces. With renaming off, a single number gets one shared label, and
                    // both together get separate fixed labels.
                    if (IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                    {
                        string str = "";
                        if (Tel1 != "")
                            str = IXRIVAN.Info.Settings.Customers_Field1Name_Tell1 + ": " + Tel1;
                        if (Tel2 != "")
                        {
                            if (str != "")
                                str += "  ";
                            str += IXRIVAN.Info.Settings.Customers_Field1Name_Tell1 + ": " + Tel2;
                        }
                        return str;
                    }
                    else
                    {
                        string str = "";
                        if (Tel1 != "")
                            str = "تلفن:" + Tel1;
                        if (Tel2 != "")
                        {
                            if (str == "")
                                str = "تلفن:" + Tel2;
                            else
                                str = "تلفن منزل:" + Tel1 + "  تلفن محل کار:" + Tel2;
                        }
                        return str;
                    }
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    return "";
                }
            }
        }
        [JsonIgnore]
        public string FullName
        {
            get
            {
                try
                {
                    // An empty Name gives the family alone; for example, "" and "Ahmadi" give
                    // "Ahmadi". Otherwise the two are joined by one space.
                    if (Name == "")
                        return Family;
                    else
                        return Name + " " + Family;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    return "";
                }
            }
        }
        [JsonIgnore]
        public string Add
        {
            get
            {
                try
                {
                    // With renaming on, the two addresses go on separate CRLF lines, with labels
                    // from settings. The trimmed test means a first part of only spaces gets no
                    // line break. With renaming off, two addresses get separate fixed labels on
                    // two lines.
                    if (IXRIVAN.Info.Settings.EnableCustomersFieldRenaming)
                    {
                        string str = "";
                        if (Address1 != "")
                            str = IXRIVAN.Info.Settings.Customers_Field5Name_Address1 + ": " + Address1;
                        if (Address2 != "")
                        {
                            if(str.Trim()!="")
                                str += "\r\n";
                            str += IXRIVAN.Info.Settings.Customers_Field6Name_Address2 + ": " + Address2;
                        }
                        return str;
                    }
                    else
                    {
                        string str = "";
                        if (Address1 != "")
                            str = "آدرس:" + Address1;
                        if (Address2 != "")
                        {
                            if (str == "")
                                str = "آدرس:" + Address2;
                            else
                                str = "آدرس منزل:" + Address1 + "\r\nآدرس محل کار:" + Address2;
                        }
                        return str;
                    }
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex, "");
                    Firebase.Crash.FirebaseCrash.Report(ex);
                    return "";
                }
            }
        }
        #endregion

        /// <summary>
        /// Never returns null; a missing ID gives an object whose row fields were not loaded.
        /// </summary>
        public static ClsCustomerDetail GetCust(int id)
        {
            return new ClsCustomerDetail(id);
        }

        /// <summary>
        /// Zero is omitted from ToJson output.
        /// </summary>
        public int TafsilLevel { get; set; } = 0;

        public const string TableName = "CusDetail";

        /// <summary>
        /// IF NOT EXISTS leaves an existing table unchanged. Most numeric and flag columns are
        /// VARCHAR, which is why LoadData parses strings and Save stores ToString() text. The
        /// column order here must match the positions in LoadData(ICursor) for the SELECT * queries
        /// below.
        /// </summary>
        public const string CreateTableQuery =
            @"CREATE TABLE IF NOT EXISTS CusDetail" +
            @"(ID INTEGER PRIMARY KEY," +
            @"Name VARCHAR," +
            @"Family VARCHAR," +
            @"Tel1 VARCHAR," +
            @"Tel2 VARCHAR," +
            @"Fax VARCHAR," +
            @"Mob1 VARCHAR," +
            @"Mob2 VARCHAR," +
            @"Add1 VARCHAR," +
            @"Add2 VARCHAR,"+
            @"Description VARCHAR,"+
            @"Zip VARCHAR," +
            @"Account_First VARCHAR," +
            @"Account VARCHAR, " +
            @"Id_Group VARCHAR," +
            @"Status VARCHAR," +
            @"Title VARCHAR," +
            @"EtebarCheck VARCHAR," +
            @"EghtesadiNO VARCHAR," +
            @"CodeMeli VARCHAR, " +
            @"Company VARCHAR, " +
            @"Job VARCHAR," +
            @"Etebar VARCHAR," +
            @"Code VARCHAR," +
            @"VisitorId int," +
            @"PicFace VARCHAR," +
            @"PicSign VARCHAR," +
            @"GUID VARCHAR," +
            @"DefPrice INTEGER," +
            @"DepId INTEGER," +
            @"Location VARCHAR," +
            @"TafsilLevel INTEGER," +
            @"IsSpecial VARCHAR);";

        /// <summary>
        /// NOT NULL used after a column is SQLite shorthand for IS NOT NULL; combined with the
        /// empty-string test, it keeps only rows that name a face picture.
        /// </summary>
        private const string GetAllByFacePic = "SELECT * FROM CusDetail WHERE PicFace NOT NULL AND PicFace<>''";
        private const string GetAllBySigPic = "SELECT * FROM CusDetail WHERE PicSign NOT NULL AND PicSign<>''";

        /// <summary>
        /// Holds the trimmed setting once it has been read. A blank setting is cached as "" and
        /// never re-read, since only null triggers a load, and nothing here clears the cache.
        /// </summary>
        private static string _homeTel;
        /// <summary>
        /// Loads setting Cust1 on first use and falls back to a built-in label when it is blank.
        /// </summary>
        public static string HomeTelTitle
        {
            get
            {
                if (_homeTel == null)
                {
                    var s = new ClsSetting("Cust1");
                    _homeTel = s.Value.Trim();
                }
                return _homeTel != "" ? _homeTel : "تلفن منزل";
            }
        }

        private static string _workTel;
        public static string WorkTelTitle
        {
            get
            {
                if (_workTel == null)
                {
                    // Same caching pattern, using setting Cust2.
                    var s = new ClsSetting("Cust2");
                    _workTel = s.Value.Trim();
                }
                return _workTel != "" ? _workTel : "تلفن محل کار";
            }
        }

        private static string _homeAdd;
        public static string HomeAddressTitle
        {
            get
            {
                if (_homeAdd == null)
                {
                    // Uses setting Cust5; the keys follow the field numbers used in settings, not
                    // the order of the properties in this file.
                    var s = new ClsSetting("Cust5");
                    _homeAdd = s.Value.Trim();
                }
                return _homeAdd != "" ? _homeAdd : "آدرس منزل";
            }
        }

        private static string _workAdd;
        public static string WorkAddressTitle
        {
            get
            {
                if (_workAdd == null)
                {
                    var s = new ClsSetting("Cust6");
                    _workAdd = s.Value.Trim();
                }
                return _workAdd != "" ? _workAdd : "آدرس محل کار";
            }
        }

        private static string _fax;
        public static string FaxTitle
        {
            get
            {
                if (_fax == null)
                {
                    // Uses setting Cust7, the fax field number.
                    var s = new ClsSetting("Cust7");
                    _fax = s.Value.Trim();
                }
                return _fax != "" ? _fax : "فاکس";
            }
        }

        private static string _zip;
        public static string ZipTitle
        {
            get
            {
                if (_zip == null)
                {
                    // Uses setting Cust8, the zip field number.
                    var s = new ClsSetting("Cust8");
                    _zip = s.Value.Trim();
                }
                return _zip != "" ? _zip : "کد پستی";
            }
        }

        private static string _description;
        public static string DescriptionTitle
        {
            get
            {
                if (_description == null)
                {
                    // Uses setting Cust9, the description field number.
                    var s = new ClsSetting("Cust9");
                    _description = s.Value.Trim();
                }
                return _description != "" ? _description : "توضیحات";
            }
        }

        private static string _mob1;
        public static string Mob1Title
        {
            get
            {
                if (_mob1 == null)
                {
                    // The mobile titles use Cust3 and Cust4, the field numbers that sit between
                    // the phone and address settings.
                    var s = new ClsSetting("Cust3");
                    _mob1 = s.Value.Trim();
                }
                return _mob1 != "" ? _mob1 : "همراه 1";
            }
        }

        private static string _mob2;
        public static string Mob2Title
        {
            get
            {
                if (_mob2 == null)
                {
                    var s = new ClsSetting("Cust4");
                    _mob2 = s.Value.Trim();
                }
                return _mob2 != "" ? _mob2 : "همراه 2";
            }
        }
    }

    /// <summary>
    /// A row of the WebCusTitle table: an ID, a name and an ST flag stored as bool text. GetAll
    /// returns only rows whose flag is set.
    /// </summary>
    class ClscusTitle
    {
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS WebCusTitle " +
                                               "(ID INTEGER PRIMARY KEY," +
                                               "name VARCHAR," +
                                               "ST VARCHAR " +
                                               ");";

        /// <summary>
        /// Id has no setter, so _id is set only by the constructors and LoadData.
        /// </summary>
        private int _id;
        private string _name = "";
        /// <summary>
        /// A new title is active until a loaded row or the constructor says otherwise.
        /// </summary>
        private bool _st = true;

        /// <summary>
        /// Used only by GetAll, which must pass indexes 0, 1, 2 and so on in order, because
        /// LoadData steps the cursor rather than seeking.
        /// </summary>
        private ClscusTitle(ICursor cr, int index)
        {
            LoadData(cr, index);
        }
        public ClscusTitle(int id)
        {
            LoadData(id);
        }
        public ClscusTitle(int id, string name, bool st)
        {
            _id = id;
            Name = name;
            St = st;
        }


        private void LoadData(int id)
        {
            // LoadData does nothing when no row matches, so the fields keep their defaults.
            ICursor cr = Database.GetRecordCursor("Select ID,name,ST from WebCusTitle where ID=" + id);
            LoadData(cr, 0);
            if (cr != null)
                cr.Close();
            if (cr != null)
                cr.Dispose();
        }
        /// <summary>
        /// Returns without changes on a null cursor, no rows, no columns, or an index past the end.
        /// Index 0 or below moves to the first row, and any other index advances by one. For
        /// example, with three rows, calls with 0, 1 and 2 land on rows 0, 1 and 2.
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
            if (index <= 0)
                cr.MoveToFirst();
            else
                cr.MoveToNext();

            _id = cr.GetInt(0);
            Name = cr.GetString(1);
            // Nothing here catches errors, so ST text other than true/false makes bool.Parse throw
            // to the caller.
            St = bool.Parse(cr.GetString(2));
        }

        public static List<ClscusTitle> GetAll()
        {
            List<ClscusTitle> mod = new List<ClscusTitle>();
            // Concatenating true gives the text True, so only rows whose ST is exactly that text
            // match; Save writes it that way.
            ICursor cr = Database.GetRecordCursor("Select ID,name,ST from WebCusTitle where ST='" + true + "'");
            if (cr == null)
                return mod;
            for (int i = 0; i < cr.Count; i++)
            {
                mod.Add(new ClscusTitle(cr, i));
            }
            cr.Close();
            return mod;
        }

        /// <summary>
        /// Always returns true; nothing here catches errors, so any exception from the insert
        /// reaches the caller.
        /// </summary>
        public bool Save()
        {
            ContentValues values = new ContentValues();
            values.Put("ID", Id);
            values.Put("name", Name);
            values.Put("ST", St.ToString());
            Database.InsertOrReplace("WebCusTitle", values);
            return true;
        }

        public int Id
        {
            get { return _id; }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
            }
        }
        public bool St
        {
            get { return _st; }
            set
            {
                _st = value;
            }
        }
    }
}
