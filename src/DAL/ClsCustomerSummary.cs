/*
 * Reads customer rows from the CusDetail table into summary objects, returns permission-filtered
 * lists of them, and writes or reads single customers as JSON. Every SELECT lists the same twelve
 * columns in the same order, because LoadData(ICursor) reads them by position. GetAll, GetAllAsync
 * and GetAllByFilter each open a cursor, build one object per row, close the cursor and then pass
 * the list through ApplyPermissions. ApplyPermissions narrows the list using the special-access
 * flag, the visitor id and the allowed tafsil levels held in Information and Cache. GetAllByFilter
 * turns a search string into a WHERE clause through BuildFilterQueryForSingleWord, and ToJson
 * leaves out default values while SetCustomerProperty sets only the properties that appear.
 */
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using IXRIVAN.Info;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// OptOut serializes every public member by default, so the computed display properties below
    /// carry JsonIgnore to stay out of the output.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ClsCustomerSummary
    {
        public const string TableName = "CusDetail";
        /// <summary>
        /// The {0} slot receives a complete condition, with its own parentheses, from
        /// GetAllByFilter; the column order here is the index order LoadData(ICursor) reads.
        /// </summary>
        const string getAllByFilter = "SELECT ID,Name,Family,Account_First,Account,Id_Group,Status,Title,Code,VisitorId,TafsilLevel,IsSpecial FROM " + TableName + " WHERE {0}";
        /// <summary>
        /// The id is written unquoted, so an id of 42 gives ...WHERE ID=42.
        /// </summary>
        const string GetById = "SELECT ID,Name,Family,Account_First,Account,Id_Group,Status,Title,Code,VisitorId,TafsilLevel,IsSpecial FROM " + TableName + " WHERE ID={0}";
        /// <summary>
        /// Status is compared as text; with true.ToString() the condition becomes Status='True'.
        /// </summary>
        const string GetByStatus = "SELECT ID,Name,Family,Account_First,Account,Id_Group,Status,Title,Code,VisitorId,TafsilLevel,IsSpecial FROM " + TableName + " WHERE Status='{0}'";

        public int Id { get; set; }
        /// <summary>
        /// Filled from Id_Group and joined against Cache.CustomerGroups by ApplyPermissions.
        /// </summary>
        public short GroupId { get; set; }
        public int VisitorId { get; set; }
        public short Title { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Filled from the Family column.
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// Stored as text in the table; LoadData turns any text that is not a boolean word into
        /// false.
        /// </summary>
        public bool Status { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Its sign chooses which suffix AccountHorofi and AccountHorofiLong append.
        /// </summary>
        public decimal Account { get; set; }
        public decimal AccountFirst { get; set; }
        /// <summary>
        /// ApplyPermissions keeps a customer only when this level is among the allowed levels, if
        /// any are configured.
        /// </summary>
        public int TafsilLevel { get; set; }
        /// <summary>
        /// When the special-access flag is off, ApplyPermissions drops customers with this set.
        /// </summary>
        public bool IsSpecial { get; set; }

        [JsonIgnore]
        public string AccountHorofi
        {
            get
            {
                try
                {
                    // Zero gives a fixed label; a positive balance is formatted with N0 (grouped,
                    // no decimals) plus one suffix, and a negative one is negated first so no
                    // minus sign shows, then gets the other suffix. For example -1500 prints as
                    // 1,500 under a culture that groups with commas.
                    if (Account == 0)
                        return "بی حساب";
                    else if (Account > 0)
                        return Account.ToString("N0") + "بس";
                    else
                        return (Account * -1).ToString("N0") + "بد";
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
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
                    // Same three cases as AccountHorofi, but a space separates the number from a
                    // longer word.
                    if (Account == 0)
                        return "بی حساب";
                    else if (Account > 0)
                        return Account.ToString("N0") + " بستانکار";
                    else
                        return (Account * -1).ToString("N0") + " بدهکار";
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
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
                    // Only an exactly empty Name skips the separator; a null Name still
                    // concatenates as empty, giving a leading space before LastName.
                    if (Name == "") return this.LastName;
                    return this.Name + " " + this.LastName;
                }
                catch (Exception ex)
                {
                    Loger.StartLog(ex);
                    FirebaseCrash.Report(ex);
                    return "";
                }
            }
        }

        /// <summary>
        /// Starting the text fields at empty keeps FullName and ToJson working on a new object.
        /// </summary>
        public ClsCustomerSummary()
        {
            this.Name = this.LastName = this.Code = "";
        }
        /// <summary>
        /// Reads whichever row the cursor is on, so callers must position it first; a failed read
        /// keeps the fields assigned before the failure.
        /// </summary>
        private ClsCustomerSummary(ICursor cr)
        {
            try
            {
                LoadData(cr);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
        /// <summary>
        /// When no row matches, every property keeps its type default, and Name, LastName and Code
        /// stay null because this constructor does not set them to empty.
        /// </summary>
        public ClsCustomerSummary(int id)
        {
            try
            {
                LoadData(id);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
        /// <summary>
        /// TafsilLevel and IsSpecial are not parameters here, so they stay 0 and false.
        /// </summary>
        public ClsCustomerSummary(int id, string name, string family, decimal accountFirst, decimal account, short groupId, bool status, short title, string code, int visitorId)
        {
            try
            {
                this.Id = id;
                this.Name = name;
                this.LastName = family;
                this.AccountFirst = accountFirst;
                this.Account = account;
                this.GroupId = groupId;
                this.Status = status;
                this.Title = title;
                this.Code = code;
                this.VisitorId = visitorId;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        private void LoadData(int id)
        {
            try
            {
                Android.Database.ICursor cr = Database.GetRecordCursor(string.Format(GetById, id));
                if (cr != null && cr.Count > 0)
                {
                    // Android cursors start before the first row, so MoveToFirst is needed before
                    // reading.
                    cr.MoveToFirst();
                    LoadData(cr);
                }
                // The cursor is closed whether or not a row was found.
                if (cr != null)
                {
                    cr.Close();
                    cr.Dispose();
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }
        /// <summary>
        /// Fills the fields from column indexes 0 to 11 of the current row. Numeric columns are
        /// read as strings and parsed with the current culture; a value that fails to parse stops
        /// the assignments there, and the catch leaves the later fields at their defaults.
        /// </summary>
        private void LoadData(ICursor cr)
        {
            try
            {
                if (cr == null)
                    return;
                this.Id = cr.GetInt(0);
                this.Name = cr.GetString(1);
                this.LastName = cr.GetString(2);
                this.AccountFirst = decimal.Parse(cr.GetString(3));
                this.Account = decimal.Parse(cr.GetString(4));
                this.GroupId = short.Parse(cr.GetString(5));
                bool outB;
                // TryParse accepts only True or False in any letter case; anything else, such as
                // 1, sets Status false without throwing.
                Boolean.TryParse(cr.GetString(6), out outB);
                this.Status = outB;
                this.Title = short.Parse(cr.GetString(7));
                this.Code = cr.GetString(8);
                this.VisitorId = cr.GetInt(9);
                this.TafsilLevel = cr.GetInt(10);
                // Boolean.Parse throws on text other than True or False; being the last step, a
                // failure here loses only IsSpecial.
                this.IsSpecial = Boolean.Parse(cr.GetString(11));
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Returns active customers after permission filtering, an empty list when none match, and
        /// null when an exception is caught, so callers need a null check.
        /// </summary>
        public static List<ClsCustomerSummary> GetAll()
        {
            try
            {
                List<ClsCustomerSummary> lstCus;
                Android.Database.ICursor cr = Database.GetRecordCursor(string.Format(GetByStatus, true.ToString()));
                if (cr != null && cr.Count > 0)
                {
                    cr.MoveToFirst();
                    // Capacity is preset to the row count, the largest size the list can reach.
                    lstCus = new List<ClsCustomerSummary>(cr.Count);

                    // A do-while because MoveToFirst already placed the cursor on the first row.
                    do
                    {
                        lstCus.Add(new ClsCustomerSummary(cr));
                    } while (cr.MoveToNext());

                    // With a visitor id set, only that visitor's customers are kept;
                    // ApplyPermissions applies the same test again.
                    if (Information.VisitorID > 0)
                        lstCus = lstCus.Where(x => x.VisitorId == Information.VisitorID).ToList();
                }
                else
                    lstCus = new List<ClsCustomerSummary>();

                // The objects are fully built by now, so the cursor can be released before
                // filtering.
                if (cr != null)
                {
                    cr.Close();
                    cr.Dispose();
                }

                return ApplyPermissions(lstCus);

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return null;
            }
        }
        /// <summary>
        /// Same query and result as GetAll, with the cursor obtained asynchronously; the visitor
        /// test is left to ApplyPermissions, and rows are read in the continuation after the await.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<ClsCustomerSummary>> GetAllAsync()
        {
            try
            {
                List<ClsCustomerSummary> lstCus;
                Android.Database.ICursor cr = await Database.GetRecordCursorAsync(string.Format(GetByStatus, true.ToString()));
                if (cr != null && cr.Count > 0)
                {
                    lstCus = new List<ClsCustomerSummary>(cr.Count);
                    cr.MoveToFirst();

                    // Times only the row-to-object loop and writes the TimeSpan to the console;
                    // the returned list is not affected.
                    var timer = new System.Diagnostics.Stopwatch();
                    timer.Start();
                    do
                    {
                        lstCus.Add(new ClsCustomerSummary(cr));
                    } while (cr.MoveToNext());
                    timer.Stop();

                    System.Console.WriteLine("In CLSCusSummary.GetAllAsync: took {0} seconds to add to list", timer.Elapsed);
                }
                else
                    lstCus = new List<ClsCustomerSummary>();

                if (cr != null)
                {
                    cr.Close();
                    cr.Dispose();
                }

                return ApplyPermissions(lstCus);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
                return null;
            }
        }
        /// <summary>
        /// Every distinct whitespace-separated word must match at least one selected column, words
        /// are joined with AND, and only active customers, optionally of one group, are kept. For
        /// query "ali 0912" with only flags 0 and 1 set the condition is ((Code like '%0912%' OR
        /// Name like '%0912%') AND (Code like '%ali%' OR Name like '%ali%') AND [Status]='True').
        /// There is no catch here, so a null query or a database error reaches the caller.
        /// </summary>
        public static List<ClsCustomerSummary> GetAllByFilter(string query, bool[] filters, int groupId)
        {
            List<ClsCustomerSummary> lstCus;
            // Split() breaks on whitespace, Distinct drops repeated words and the longest word
            // goes first. A double space yields an empty word whose pattern '%%' matches any
            // non-null value; an empty query still gives one element, so keywords[0] exists.
            var keywords = query.Split().Distinct().OrderByDescending(x => x.Length).ToList();
            var allKeyQuery = "";
            // This parenthesis opens the whole condition and is closed after the status and group
            // tests.
            allKeyQuery += "(" + BuildFilterQueryForSingleWord(keywords[0], filters);
            if (keywords.Count() > 1)
            {
                for (int i = 1; i < keywords.Count(); i++)
                {
                    allKeyQuery += " AND " + BuildFilterQueryForSingleWord(keywords[i], filters);
                }
            }

            allKeyQuery += " AND [Status]='" + (true).ToString() + "'";
            // A groupId of 0 or less applies no group restriction; otherwise the id is compared as
            // a quoted value.
            if (groupId > 0)
                allKeyQuery += " AND [Id_Group]='" + groupId + "'";
            allKeyQuery += ")";

            var finalQuery = string.Format(getAllByFilter, allKeyQuery);

            Android.Database.ICursor cr = Database.GetRecordCursor(finalQuery);

            if (cr != null && cr.Count > 0)
            {
                lstCus = new List<ClsCustomerSummary>(cr.Count);
                cr.MoveToFirst();
                do
                {
                    lstCus.Add(new ClsCustomerSummary(cr));
                } while (cr.MoveToNext());
            }
            else
                lstCus = new List<ClsCustomerSummary>();

            if (cr != null)
            {
                cr.Close();
                cr.Dispose();
            }
            return ApplyPermissions(lstCus);
        }
        /// <summary>
        /// Returns one parenthesized OR group testing the word against each column whose flag is
        /// set; flag indexes 0 to 11 map to Code, Name, Family, Tel1, Tel2, Mob1, Mob2, Add1, Add2,
        /// Fax, Zip and Description, and other indexes add nothing.
        /// </summary>
        static string BuildFilterQueryForSingleWord(string query, bool[] filters)
        {
            // Doubling single quotes keeps a word such as it's inside the SQL string literal as
            // it''s.
            query = query.Replace("'", "''");
            var checkfirst = false;
            var singleQuerry = "(";
            for (int i = 0; i < filters.Length; i++)
            {
                // The first selected column is written without a connector; checkfirst then makes
                // every later one start with OR.
                if (checkfirst == false && filters[i])
                {
                    if (i == 0)
                        singleQuerry += "Code like '%" + query + "%'";
                    else if (i == 1)
                        singleQuerry += "Name like '%" + query + "%'";
                    else if (i == 2)
                        singleQuerry += "Family like '%" + query + "%'";
                    else if (i == 3)
                        singleQuerry += "Tel1 like '%" + query + "%'";
                    else if (i == 4)
                        singleQuerry += "Tel2 like '%" + query + "%'";
                    else if (i == 5)
                        singleQuerry += "Mob1 like '%" + query + "%'";
                    else if (i == 6)
                        singleQuerry += "Mob2 like '%" + query + "%'";
                    else if (i == 7)
                        singleQuerry += "Add1 like '%" + query + "%'";
                    else if (i == 8)
                        singleQuerry += "Add2 like '%" + query + "%'";
                    else if (i == 9)
                        singleQuerry += "Fax like '%" + query + "%'";
                    else if (i == 10)
                        singleQuerry += "Zip like '%" + query + "%'";
                    else if (i == 11)
                        singleQuerry += "Description like '%" + query + "%'";
                    checkfirst = true;
                }
                else if (checkfirst == true && filters[i])
                {
                    if (i == 0)
                        singleQuerry += " OR Code like '%" + query + "%'";
                    else if (i == 1)
                        singleQuerry += " OR Name like '%" + query + "%'";
                    else if (i == 2)
                        singleQuerry += " OR Family like '%" + query + "%'";
                    else if (i == 3)
                        singleQuerry += " OR Tel1 like '%" + query + "%'";
                    else if (i == 4)
                        singleQuerry += " OR Tel2 like '%" + query + "%'";
                    else if (i == 5)
                        singleQuerry += " OR Mob1 like '%" + query + "%'";
                    else if (i == 6)
                        singleQuerry += " OR Mob2 like '%" + query + "%'";
                    else if (i == 7)
                        singleQuerry += " OR Add1 like '%" + query + "%'";
                    else if (i == 8)
                        singleQuerry += " OR Add2 like '%" + query + "%'";
                    else if (i == 9)
                        singleQuerry += " OR Fax like '%" + query + "%'";
                    else if (i == 10)
                        singleQuerry += " OR Zip like '%" + query + "%'";
                    else if (i == 11)
                        singleQuerry += " OR Description like '%" + query + "%'";
                }
            }
            // With flags {true, false, true} and the word x the result is (Code like '%x%' OR
            // Family like '%x%').
            singleQuerry += ")";
            return singleQuerry;
        }

        /// <summary>
        /// Apply user permission to customer
        /// </summary>
        /// <param name="cus"> List of customer</param>
        private static List<ClsCustomerSummary> ApplyPermissions(List<ClsCustomerSummary> cus)
        {
            // Without the special-access flag, customers are inner-joined with
            // Cache.CustomerGroups on GroupId and kept only when neither the group nor the
            // customer is special; a customer whose group is not in the cache is dropped by the
            // join.
            if (!Information.Dastrasi_AshkhasBekhosos)
                cus = cus.Join(Cache.CustomerGroups, e => (int)e.GroupId, grp => grp.Id, (e, grp) => new { e, grp }).Where(a => a.grp.IsSpecial == false && a.e.IsSpecial == false).Select(a => a.e).ToList();

            var visitorId = Information.VisitorID;
            if (visitorId > 0)
                cus = cus.Where(x => x.VisitorId == visitorId).ToList();

            // An empty level list means no level restriction; otherwise the join keeps only
            // customers whose TafsilLevel appears in it.
            var tafsilsAccess = Information.GetHesabAccess();
            if (tafsilsAccess.Count > 0)
            {
                cus = cus.Join(tafsilsAccess, x => x.TafsilLevel, y => y, (x, y) => x).ToList();
            }
            return cus;
        }

        /// <summary>
        /// Writes one JSON object, always with Id, GroupId and Code (null when Code is null), and
        /// leaves out empty names, zero balances, false Status, zero VisitorId, Title and
        /// TafsilLevel, and false IsSpecial. A reader must treat a missing property as its default,
        /// which SetCustomerProperty does by leaving it untouched. For Id 7, GroupId 2 and Code 15
        /// with all else default the output is {"Id":7,"GroupId":2,"Code":"15"}.
        /// </summary>
        public void ToJson(ref JsonWriter writer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("Id");
            writer.WriteValue(this.Id);
            if (!string.IsNullOrEmpty(this.Name))
            {
                writer.WritePropertyName("Name");
                writer.WriteValue(this.Name);
            }
            if (!string.IsNullOrEmpty(this.LastName))
            {
                writer.WritePropertyName("LastName");
                writer.WriteValue(this.LastName);
            }
            if (this.AccountFirst != 0)
            {
                writer.WritePropertyName("AccountFirst");
                writer.WriteValue(this.AccountFirst);
            }
            if (this.Account != 0)
            {
                writer.WritePropertyName("Account");
                writer.WriteValue(this.Account);
            }
            writer.WritePropertyName("GroupId");
            writer.WriteValue(this.GroupId);
            if (this.Status == true)
            {
                writer.WritePropertyName("Status");
                writer.WriteValue(this.Status);
            }
            writer.WritePropertyName("Code");
            writer.WriteValue(this.Code);
            if (this.VisitorId != 0)
            {
                writer.WritePropertyName("VisitorId");
                writer.WriteValue(this.VisitorId);
            }
            if (this.Title != 0)
            {
                writer.WritePropertyName("Title");
                writer.WriteValue(this.Title);
            }

            if (this.TafsilLevel != 0)
            {
                writer.WritePropertyName("TafsilLevel");
                writer.WriteValue(this.TafsilLevel);
            }

            if (this.IsSpecial)
            {
                writer.WritePropertyName("IsSpecial");
                writer.WriteValue(this.IsSpecial);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Expects the reader on a property-name token, reads the name, then advances to its value
        /// and copies it into model; the caller's loop continues from that value token. Unknown
        /// names set nothing.
        /// </summary>
        public static void SetCustomerProperty(JsonReader reader, ClsCustomerSummary model)
        {
            var propName = (string)reader.Value;
            reader.Read();
            try
            {
                switch (propName)
                {
                    case "Id":
                        // Json.NET reports integers as long, so Convert is used instead of a cast
                        // for the numeric fields.
                        model.Id = Convert.ToInt32(reader.Value);
                        break;
                    case "Name":
                        model.Name = (string)reader.Value;
                        break;
                    case "LastName":
                        model.LastName = (string)reader.Value;
                        break;
                    case "AccountFirst":
                        model.AccountFirst = Convert.ToDecimal(reader.Value);
                        break;
                    case "Account":
                        model.Account = Convert.ToDecimal(reader.Value);
                        break;
                    case "GroupId":
                        model.GroupId = Convert.ToInt16(reader.Value);
                        break;
                    case "Status":
                        // A direct cast, so a Status that is not a JSON boolean throws and is only
                        // logged, leaving the previous value.
                        model.Status = (bool)reader.Value;
                        break;
                    case "Code":
                        model.Code = (string)reader.Value;
                        break;
                    case "VisitorId":
                        model.VisitorId = Convert.ToInt32(reader.Value);
                        break;
                    case "Title":
                        model.Title = Convert.ToInt16(reader.Value);
                        break;
                    case "TafsilLevel":
                        model.TafsilLevel = Convert.ToInt32(reader.Value);
                        break;
                    case "IsSpecial":
                        model.IsSpecial = (bool)reader.Value;
                        break;
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Returns Code as an integer, or 0 when it is null, empty, not numeric or out of int
        /// range; for example 00123 gives 123 and A12 gives 0.
        /// </summary>
        public int GetCode()
        {
            try
            {
                if (!string.IsNullOrEmpty(Code))
                    return int.Parse(Code);

                return 0;
            }
            catch
            {
                return 0;
            }
        }
    }
}
