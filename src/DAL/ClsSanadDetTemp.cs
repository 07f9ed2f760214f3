/*
 * Maps rows of the SQLite table Web_SanadDetail_Temporary to objects and back, and turns account
 * movements into printable text. Rows are read by column position from a cursor, so every SELECT
 * here lists the 30 columns in one fixed order, and each new object takes the next row of a shared
 * cursor. Save inserts a row by building the SQL text by hand, and Delete removes rows by HID and
 * HType. The display properties build descriptions from AsType, Id2, Serial and dates. The static
 * print methods fetch a template from settings and fill its placeholders, using ROW or OUTERROW
 * blocks as repeating row patterns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Database;
using Firebase.Crash;
using Newtonsoft.Json;
using IXRIVAN.Classes;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// OptOut serializes every public property unless it is marked JsonIgnore; the computed display
    /// properties are marked, so the JSON carries only the stored fields.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ClsSanadDetTemp
    {
        #region Shared

        /// <summary>
        /// The queries below spell the table name out literally instead of using this constant, so
        /// renaming the table means editing each query as well.
        /// </summary>
        public const string TableName = "Web_SanadDetail_Temporary";

        /// <summary>
        /// Amounts, quantities, dates and the UID, VID, DPTID and TypeID columns are VARCHAR, so
        /// LoadData converts them back with Parse; the table has no primary key or unique
        /// constraint, so identical rows can exist side by side.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS Web_SanadDetail_Temporary" + " (HType int, HID int," + "DATE VARCHAR,DESCRIPTION NVARCHAR,ASID int ,ASType int,Debit VARCHAR,"
                                              + "Credit VARCHAR, Rem VARCHAR,UID VARCHAR,SanadNO int,SanadST int,KolID int,MoeinID int,TafsilID int,Modified VARCHAR,Serial NVARCHAR,Discount VARCHAR,Price VARCHAR,QT VARCHAR,QT2 VARCHAR,ID2 int,Bazaryab VARCHAR,VID VARCHAR,DPTID VARCHAR,PrdID int,RDesc nVARCHAR,TypeID VARCHAR,SanadDesc NVARCHAR,DateMoaser VARCHAR);";

        /// <summary>
        /// Indexes HID, the column that the single-row load, the filtered GetAll and Delete all
        /// test in their WHERE clauses.
        /// </summary>
        public const string SadandDetHIdIndex =
            @"CREATE INDEX IF NOT EXISTS sanadDetail_HId_idx ON Web_SanadDetail_Temporary(HID)";

        #endregion

        #region Constructors

        /// <summary>
        /// GetAll calls this once per row, in order, on one shared cursor; each call advances that
        /// cursor by one row.
        /// </summary>
        private ClsSanadDetTemp(ICursor cr, int index)
        {
            LoadData(cr, index);
        }

        public ClsSanadDetTemp()
        {
        }

        /// <summary>
        /// Loads the first row that matches both keys; if there is none, every property keeps its
        /// initializer default.
        /// </summary>
        public ClsSanadDetTemp(short hType, int hid)
        {
            LoadData(hType, hid);
        }

        /// <summary>
        /// Copies the arguments field for field; Serial, RDesc and SanadDesc pass through
        /// Text.FixString in their setters, so the stored value can differ from the argument.
        /// </summary>
        public ClsSanadDetTemp(short hType, int hid, DateTime date, string description, int asid,
            SanadType asType, decimal debit, decimal credit, decimal rem, short uid, int sanadNo, int sanadSt, int kolId,
            int moeinId, int tafsilId, DateTime modified, string serial, decimal discount, decimal price, float qt,
            float qt2, int id2, decimal bazaryab, short vid, short dptid, int prdId, string rDesc, short typeId,
            string sanadDesc, DateTime dateMoaser)
        {
            HId = hid;
            HType = hType;
            Date = date;
            Description = description;
            AsId = asid;
            AsType = asType;
            Debit = debit;
            Credit = credit;
            Rem = rem;
            UId = uid;
            SanadNo = sanadNo;
            SanadSt = sanadSt;
            KolId = kolId;
            MoeinId = moeinId;
            TafsilId = tafsilId;
            Modified = modified;
            Serial = serial;
            Discount = discount;
            Price = price;
            Qt = qt;
            Qt2 = qt2;
            Id2 = id2;
            Bazaryab = bazaryab;
            VId = vid;
            DptId = dptid;
            PrdId = prdId;
            RDesc = rDesc;
            TypeId = typeId;
            SanadDesc = sanadDesc;
            DateMoaser = dateMoaser;
        }

        #endregion

        #region Load Data

        /// <summary>
        /// Selects the same 30 columns in the order LoadData reads them, then reads only the first
        /// row and closes the cursor.
        /// </summary>
        private void LoadData(short hType, int hid)
        {
            var cr =
                Database.GetRecordCursor(
                    @"Select HType, HID ,DATE,DESCRIPTION,ASID,ASType,Debit,Credit, Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial,discount,Price,QT,QT2,ID2,Bazaryab,VID,DPTID,PrdID,RDesc,TypeID,SanadDesc,DateMoaser " +
                    " from Web_SanadDetail_Temporary where HType='" + hType + @"' and HID='" + hid + "'");
            LoadData(cr, 0);
            cr.Close();
            cr?.Dispose();
        }

        /// <summary>
        /// The index only guards the row count and chooses between MoveToFirst and MoveToNext, so
        /// callers must pass 0, 1, 2 and so on in order on the same cursor; with 3 rows, index 0
        /// moves to the first row and indexes 1 and 2 each step once.
        /// </summary>
        private void LoadData(ICursor cr, int index)
        {
            if (cr == null) return;
            // An empty cursor or one with no columns leaves the object at its defaults.
            if (cr.Count == 0) return;
            if (cr.ColumnCount == 0) return;
            if (index >= cr.Count) return;
            if (index <= 0) cr.MoveToFirst();
            else cr.MoveToNext();

            // Columns are read by position, so changing the column order in any SELECT above
            // changes which property gets which value.
            HType = (short)cr.GetInt(0);
            HId = cr.GetInt(1);
            // Text columns are parsed with the current culture, so they must have been written in
            // the same culture's format, as Save does with default ToString; empty or malformed
            // text throws FormatException, and nothing in this method catches it.
            Date = DateTime.Parse(cr.GetString(2));
            Description = cr.GetString(3);
            AsId = cr.GetInt(4);
            // The stored integer is cast to the enum without a range check; a value with no enum
            // member reaches the default branch of the description switches.
            var tmp = cr.GetInt(5);
            AsType = (SanadType)tmp;
            Debit = decimal.Parse(cr.GetString(6));
            Credit = decimal.Parse(cr.GetString(7));
            Rem = decimal.Parse(cr.GetString(8));
            // UID, VID, DPTID and TypeID are stored as text and parsed to short, so a value above
            // 32767 throws OverflowException.
            UId = short.Parse(cr.GetString(9));
            SanadNo = cr.GetInt(10);
            SanadSt = cr.GetInt(11);
            KolId = cr.GetInt(12);
            MoeinId = cr.GetInt(13);
            TafsilId = cr.GetInt(14);
            Modified = DateTime.Parse(cr.GetString(15));
            Serial = cr.GetString(16);
            Discount = decimal.Parse(cr.GetString(17));
            Price = decimal.Parse(cr.GetString(18));
            Qt = float.Parse(cr.GetString(19));
            Qt2 = float.Parse(cr.GetString(20));
            Id2 = cr.GetInt(21);
            Bazaryab = decimal.Parse(cr.GetString(22));
            VId = short.Parse(cr.GetString(23));
            DptId = short.Parse(cr.GetString(24));
            PrdId = cr.GetInt(25);
            RDesc = cr.GetString(26);
            TypeId = short.Parse(cr.GetString(27));
            SanadDesc = cr.GetString(28);
            DateMoaser = DateTime.Parse(cr.GetString(29));
        }

        #endregion

        #region Load All

        /// <summary>
        /// Returns every row in the table; returns an empty list when the cursor is null or the
        /// table has no rows.
        /// </summary>
        public static List<ClsSanadDetTemp> GetAll()
        {
            var items = new List<ClsSanadDetTemp>();
            var cr =
                Database.GetRecordCursor(
                                      @"Select HType,HID,DATE,DESCRIPTION,ASID,ASType,Debit,Credit, Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial, discount, Price, QT, QT2, ID2, Bazaryab, VID, DPTID, PrdID, RDesc,TypeID,SanadDesc,DateMoaser " +
                                      " from Web_SanadDetail_Temporary");
            if (cr == null) return items;
            // Each constructor call moves the shared cursor forward one row, so the loop must run
            // in ascending order and must not skip an index.
            for (var i = 0; i < cr.Count; i++)
                items.Add(new ClsSanadDetTemp(cr, i));
            cr.Close();
            cr?.Dispose();
            return items;
        }

        /// <summary>
        /// Filters on both keys; note the parameter order here is (hid, hType), the reverse of the
        /// loading constructor.
        /// </summary>
        public static List<ClsSanadDetTemp> GetAll(int hid, short hType)
        {
            var items = new List<ClsSanadDetTemp>();
            var cr =
                Database.GetRecordCursor(
                    @"Select HType,HID,DATE,DESCRIPTION,ASID,ASType,Debit,Credit, Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial,discount,Price,QT,QT2,ID2,Bazaryab,VID,DPTID,PrdID,RDesc,TypeID,SanadDesc,DateMoaser " +
                    @" from Web_SanadDetail_Temporary where HID='" + hid + @"' and HType='" + hType + "'");
            if (cr == null) return items;
            for (var i = 0; i < cr.Count; i++)
                items.Add(new ClsSanadDetTemp(cr, i));
            cr.Close();
            cr?.Dispose();
            return items;
        }

        /// <summary>
        /// Runs the synchronous GetAll on the thread pool and gives back the same list.
        /// </summary>
        public static async Task<List<ClsSanadDetTemp>> GetAllAsync(int hid, short hType)
        {
            return await Task.Run(() => GetAll(hid, hType));
        }

        #endregion

        #region Delete

        /// <summary>
        /// Returns true whenever the statement runs without an exception, including when no row
        /// matched; the enum is cast to int to compare with the stored HType.
        /// </summary>
        public static bool Delete(int hid, HesabTypes hType)
        {
            try
            {
                Database.ExecuteQuery(@"DELETE FROM Web_SanadDetail_Temporary WHERE [HID]='" + hid + "' and [HType]='" + (int)hType + "'");
                return true;
            }
            catch (Exception ex)
            {
                // The error is logged locally and reported to Firebase Crash, and the method then
                // returns false.
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
            }
            return false;
        }

        #endregion

        #region Save

        /// <summary>
        /// Doubles each single quote so the text fits inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null comes back as null, and concatenating null adds nothing, so a null
        /// field is stored as an empty string.
        /// </summary>
        private static string Escape(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Always inserts a new row; because the table has no key, saving the same object twice
        /// stores two rows, so replacing a document's rows takes a Delete for its HID and HType
        /// first.
        /// </summary>
        public bool Save()
        {
            try
            {
                // Every value, numbers included, is written as a quoted literal; dates, decimals
                // and floats use the current culture's ToString, which LoadData later parses, and
                // only Description, Serial, RDesc and SanadDesc are escaped.
                Database.ExecuteQuery(
                                      @"INSERT into Web_SanadDetail_Temporary (HType,HID,DATE,DESCRIPTION,ASID,ASType,Debit,Credit,Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial,discount,Price,QT,QT2,ID2,Bazaryab,VID,DPTID,PrdID,RDesc,TypeID,SanadDesc,DateMoaser) values('" + HType + @"','" + HId + @"','" + Date + "','" + Escape(Description) + "','" + AsId + "','" + (int)AsType + "','" +
                                      @"" + Debit + "','" + Credit + "','" + Rem + "','" + UId + "','" + SanadNo + "','" + SanadSt + "','" +
                                      @"" + KolId + "','" + MoeinId + "','" + TafsilId + "','" + Modified + "','" + Escape(Serial) + "','" + Discount +
                                      "','" +
                                      Price + "','" + Qt + "','" + Qt2 + "','" + Id2 + "','" + Bazaryab + "','" + VId + "','" + DptId + "','" + PrdId + "','" +
                                      Escape(RDesc) + "','" + TypeId + "','" + Escape(SanadDesc) + "','" + DateMoaser + "')");
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                FirebaseCrash.Report(ex);
                return false;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// These initializers are what the parameterless constructor yields, and what a load
        /// finding no row leaves in place.
        /// </summary>
        public short HType { get; set; } = 0;
        public int HId { get; set; } = 0;
        [JsonIgnore]
        public string DateSh => new PersianCalendar(Date).DateSH;
        public int AsId { get; set; } = 0;
        public SanadType AsType { get; set; }
        public decimal Credit { get; set; } = decimal.Zero;
        public decimal Debit { get; set; } = decimal.Zero;
        public decimal Rem { get; set; } = decimal.Zero;
        /// <summary>
        /// Defaults to 1, unlike the other numeric fields, which start at 0.
        /// </summary>
        public short UId { get; set; } = 1;
        public int SanadNo { get; set; }
        public int SanadSt { get; set; } = 0;
        public int MoeinId { get; set; } = 0;
        public int KolId { get; set; } = 0;
        public int TafsilId { get; set; } = 0;
        /// <summary>
        /// Modified and DateMoaser default to the moment the object is constructed.
        /// </summary>
        public DateTime Modified { get; set; } = DateTime.Now;
        private string _serial = "";
        /// <summary>
        /// The backing field starts as an empty string, and every assignment goes through
        /// Text.FixString.
        /// </summary>
        public string Serial { get { return _serial; } set { _serial = Text.FixString(value); } }
        public decimal Price { get; set; } = decimal.Zero;
        public int Id2 { get; set; } = 0;
        public float Qt { get; set; } = 0f;
        public float Qt2 { get; set; } = 0f;
        public decimal Bazaryab { get; set; } = decimal.Zero;
        public short VId { get; set; } = 0;
        public short DptId { get; set; } = 0;
        public int PrdId { get; set; } = 0;
        private string _rDesc = "";
        public string RDesc { get { return _rDesc; } set { _rDesc = Text.FixString(value); } }
        public short TypeId { get; set; } = 0;
        private string _sanadDesc = "";
        public string SanadDesc { get { return _sanadDesc; } set { _sanadDesc = Text.FixString(value); } }
        /// <summary>
        /// Defaults to DateTime.MaxValue rather than the current time, unlike Modified and
        /// DateMoaser.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.MaxValue;
        [JsonIgnore]
        public string DateMoaserSh => " " + new PersianCalendar(DateMoaser).DateSH;
        public string Description { get; set; } = "";
        public DateTime DateMoaser { get; set; } = DateTime.Now;
        public decimal Discount
        {
            get;
            set;
        } = decimal.Zero;

        [JsonIgnore]
        public float DiscountPercent => (float)Discount / (Qt * (float)Price);

        [JsonIgnore]
        public string AutoDescription
        {
            get
            {
                switch (AsType)
                {
                    case SanadType.DaryaftN:
                        return "دریافت نقدی (" + Id2 + ")" + Description;
                    case SanadType.DaryaftCh:
                        return "دریافت(" + Id2 + ") چک ش(" + Serial + ") سررسید(" + DateMoaserSh + ")" + Description;
                    case SanadType.DaryaftH:
                        return "دریافت(" + Id2 + ") حواله ش(" + Serial + ") تاریخ(" + DateMoaserSh + ")" + Description;
                    case SanadType.PardakhtN:
                        return "پرداخت نقدی (" + Id2 + ")" + Description;
                    case SanadType.PardakhtChSh:
                        return "پرداخت(" + Id2 + ") چک شخصی ش(" + Serial + ") سررسید(" + DateMoaserSh + ")" +
                               Description;
                    case SanadType.PardakhtChAshkhas:
                        return "پرداخت(" + Id2 + ") چک اشخاص ش(" + Serial + ") سررسید(" + DateMoaserSh + ")" +
                               Description;
                    case SanadType.PardakhtBank:
                        return "پرداخت(" + Id2 + ") حواله ش(" + Serial + ") تاریخ(" + DateMoaserSh + ")" +
                               Description;
                    // Product rows of sale, purchase, returns, production and waste append
                    // FactorDesc, which builds a product and unit line on every read.
                    case SanadType.SellPrd:
                        return "فروش(" + Id2 + ")" + FactorDesc;
                    case SanadType.SellService:
                        return "فروش(" + Id2 + ")خدمات";
                    case SanadType.SellDiscount:
                        return "فروش(" + Id2 + ")تخفیف";
                    case SanadType.SellKeraye:
                        return "فروش(" + Id2 + ")کرایه";
                    case SanadType.SellBazaryab:
                        return "بازاریابی فروش(" + Id2 + ")";
                    case SanadType.SellMaliyat:
                        return "فروش(" + Id2 + ")مالیات";
                    case SanadType.SellTax:
                        return "فروش(" + Id2 + ")مالیات";
                    case SanadType.SellAvarez:
                        return "فروش(" + Id2 + ")عوارض";
                    case SanadType.BuyPrd:
                        return "خرید(" + Id2 + ")" + FactorDesc;
                    case SanadType.BuyDiscount:
                        return "خرید(" + Id2 + ")تخفیف";
                    case SanadType.BuyKeraye:
                        return "خرید(" + Id2 + ")کرایه";
                    case SanadType.BuyMaliyat:
                        return "خرید(" + Id2 + ")مالیات";
                    case SanadType.BuyHFactorBuy:
                        return "خرید(" + Id2 + ")هزینه";
                    case SanadType.BuyTax:
                        return "خرید(" + Id2 + ")مالیات";
                    case SanadType.BuyAvarez:
                        return "خرید(" + Id2 + ")عوارض";
                    case SanadType.HDarAval2Re:
                        return "حسابهای دریافتنی ابتدای دوره";
                    case SanadType.HParAval2Re:
                        return "حسابهای پرداختنی ابتدای دوره";
                    case SanadType.Aval2ReBank:
                        return "موجودی ابتدای دوره";
                    case SanadType.Aval2ReSandogh:
                        return "موجودی ابتدای دوره";
                    case SanadType.ChParAval2Re:
                        return "چک پرداختنی ابتدای دوره" + Serial + ") سررسید(" + DateMoaserSh + ")" + Description;
                    case SanadType.ChDarAval2Re:
                        return "چک دریافتنی ابتدای دوره(" + Serial + ") سررسید(" + DateMoaserSh + ")" + Description;
                    case SanadType.MojodiAval2Re:
                        return "موجودی ابتدای دوره";
                    case SanadType.BargashtChDarAval2Re:
                        return "برگشت چک دریافتنی ابتدای دوره(" + Serial + ")" + DateMoaserSh;
                    case SanadType.BargashtChdarTol2Re:
                        return "برگشت چک دریافتنی ش(" + Serial + ")" + DateMoaserSh;
                    case SanadType.BargashtBuyPrd:
                        return "برگشت از خرید(" + Id2 + ")" + FactorDesc;
                    case SanadType.BargashtBuyDiscount:
                        return "برگشت از خرید(" + Id2 + ")تخفیف";
                    case SanadType.BargashtBuyKeraye:
                        return "برگشت از خرید(" + Id2 + ")کرایه";
                    case SanadType.BargashtBuyTax:
                        return "برگشت از خرید(" + Id2 + ")مالیات";
                    case SanadType.BargashtBuyAvarez:
                        return "برگشت از خرید(" + Id2 + ")عوارض";
                    case SanadType.BargashtSellPrd:
                        return "برگشت از فروش(" + Id2 + ")" + FactorDesc;
                    case SanadType.BargashtSellDiscount:
                        return "برگشت از فروش(" + Id2 + ")تخفیف";
                    case SanadType.BargashtSellKeraye:
                        return "برگشت از فروش(" + Id2 + ")کرایه";
                    case SanadType.BargashtSellBazaryab:
                        return "کسر بازاریابی برگشت از فروش(" + Id2 + ")";
                    case SanadType.BargashtSellAvarez:
                        return "برگشت از فروش(" + Id2 + ")عوارض";
                    case SanadType.BargashtSellTax:
                        return "برگشت از فروش(" + Id2 + ")مالیات";
                    case SanadType.ChShBargashtiAval2Re:
                        return "برگشت چک پرداختنی ش" + Serial + DateMoaserSh;
                    case SanadType.ChShBargashtiTol2Re:
                        return "برگشت چک پرداختنی ش" + Serial + DateMoaserSh;
                    case SanadType.PardakhtCheckSh:
                        return "اعلام پرداخت چک ش" + Serial + DateMoaserSh;
                    case SanadType.VajheCheckN:
                        return "نقد کردن چک ش به صندوق" + Serial;
                    case SanadType.EnteghalVajhBeinBank:
                        return "انتقال وجه نقد بین بانک ها";
                    case SanadType.EnteghalVajhBeinSandogh:
                        return "انتقال وجه نقد بین صندوق ها";
                    case SanadType.KasrKarmozdAzBank:
                        return "کسر کارمزد بانک";
                    case SanadType.VarizVajheNBeBank:
                        return "واریز وجه نقد به بانک";
                    case SanadType.VarizSoodBeBank:
                        return "واریز سود به بانک";
                    case SanadType.BardasshtNAzBank:
                        return "برداشت وجه نقد از بانک ش" + Id2 + DateMoaserSh;
                    case SanadType.ElamVosolCh:
                        return "اعلام وصول چک ش(" + Serial + ")" + DateMoaser;
                    case SanadType.SanadHesabdari:
                        return "سند حسابداری(" + Id2 + ")" + Description;
                    case SanadType.Tolid:
                        return "تولید(" + Id2 + ")" + FactorDesc;
                    case SanadType.Zayeat:
                        return "ضایعات(" + Id2 + ")" + FactorDesc;
                    case SanadType.None:
                        return "مانده از قبل";
                    // Values with no case, including integers outside the enum, give a fixed label
                    // followed by the number, e.g. 999 is appended as "999".
                    default:
                        return "نامشخص" + (int)AsType;
                }
            }
        }

        [JsonIgnore]
        public string AutoDescriptionShort
        {
            get
            {
                switch (AsType)
                {
                    case SanadType.DaryaftN:
                        return "دریافت نقدی (" + Id2 + ")";
                    case SanadType.DaryaftCh:
                        return "دریافت(" + Id2 + ")";
                    case SanadType.DaryaftH:
                        return "دریافت(" + Id2 + ")";
                    case SanadType.PardakhtN:
                        return "پرداخت نقدی (" + Id2 + ")";
                    case SanadType.PardakhtChSh:
                        return "پرداخت(" + Id2 + ")";
                    case SanadType.PardakhtChAshkhas:
                        return "پرداخت(" + Id2 + ")";
                    case SanadType.PardakhtBank:
                        return "پرداخت(" + Id2 + ")";
                    case SanadType.SellPrd:
                        return "فروش(" + Id2 + ")";
                    case SanadType.SellService:
                        return "فروش(" + Id2 + ")";
                    case SanadType.SellDiscount:
                        return "فروش(" + Id2 + ")";
                    case SanadType.SellKeraye:
                        return "فروش(" + Id2 + ")";
                    case SanadType.SellBazaryab:
                        return "بازاریابی فروش(" + Id2 + ")";
                    case SanadType.SellMaliyat:
                        return "فروش(" + Id2 + ")";
                    case SanadType.SellTax:
                        return "فروش(" + Id2 + ")";
                    case SanadType.SellAvarez:
                        return "فروش(" + Id2 + ")";
                    case SanadType.BuyPrd:
                        return "خرید(" + Id2 + ")";
                    case SanadType.BuyDiscount:
                        return "خرید(" + Id2 + ")";
                    case SanadType.BuyKeraye:
                        return "خرید(" + Id2 + ")";
                    case SanadType.BuyMaliyat:
                        return "خرید(" + Id2 + ")";
                    case SanadType.BuyHFactorBuy:
                        return "خرید(" + Id2 + ")";
                    case SanadType.BuyTax:
                        return "خرید(" + Id2 + ")";
                    case SanadType.BuyAvarez:
                        return "خرید(" + Id2 + ")";
                    case SanadType.HDarAval2Re:
                        return "حساب ابتدای دوره";
                    case SanadType.HParAval2Re:
                        return "حسابی پر ابتدای دوره";
                    case SanadType.Aval2ReBank:
                        return "موجودی ابتدای دوره";
                    case SanadType.Aval2ReSandogh:
                        return "موجودی ابتدای دوره";
                    case SanadType.ChParAval2Re:
                        return "چک پر ابتدای دوره";
                    case SanadType.ChDarAval2Re:
                        return "چک ابتدای دوره";
                    case SanadType.MojodiAval2Re:
                        return "موجودی ابتدای دوره";
                    case SanadType.BargashtChDarAval2Re:
                        return "برگشت چک ابتدای دوره";
                    case SanadType.BargashtChdarTol2Re:
                        return "برگشت چک دریافتنی";
                    case SanadType.BargashtBuyPrd:
                        return "برگشت از خرید";
                    case SanadType.BargashtBuyDiscount:
                        return "برگشت از خرید";
                    case SanadType.BargashtBuyKeraye:
                        return "برگشت از خرید";
                    case SanadType.BargashtBuyTax:
                        return "برگشت از خرید";
                    case SanadType.BargashtBuyAvarez:
                        return "برگشت از خرید";
                    case SanadType.BargashtSellPrd:
                        return "برگشت از فروش";
                    case SanadType.BargashtSellDiscount:
                        return "برگشت از فروش";
                    case SanadType.BargashtSellKeraye:
                        return "برگشت از فروش";
                    case SanadType.BargashtSellBazaryab:
                        return "کسر باز برگشت فروش";
                    case SanadType.BargashtSellAvarez:
                        return "برگشت از فروش";
                    case SanadType.BargashtSellTax:
                        return "برگشت از فروش";
                    case SanadType.ChShBargashtiAval2Re:
                        return "برگشت چک پر";
                    case SanadType.ChShBargashtiTol2Re:
                        return "برگشت چک پر";
                    case SanadType.PardakhtCheckSh:
                        return "اعلام پر چک";
                    case SanadType.VajheCheckN:
                        return "چک به صندوق";
                    case SanadType.EnteghalVajhBeinBank:
                        return "انتقال بین بانک";
                    case SanadType.EnteghalVajhBeinSandogh:
                        return "انتقال بین صندوق";
                    case SanadType.KasrKarmozdAzBank:
                        return "کارمزد بانک";
                    case SanadType.VarizVajheNBeBank:
                        return "واریز نقد به بانک";
                    case SanadType.VarizSoodBeBank:
                        return "واریز سود به بانک";
                    case SanadType.BardasshtNAzBank:
                        return "برداشت از بانک";
                    case SanadType.ElamVosolCh:
                        return "اعلام وصول چک";
                    case SanadType.SanadHesabdari:
                        return "سند حسابداری";
                    case SanadType.Tolid:
                        return "تولید";
                    case SanadType.Zayeat:
                        return "ضایعات";
                    case SanadType.None:
                        return "مانده از قبل";
                    default:
                        return "نامشخص" + (int)AsType;
                }
            }
        }

        [JsonIgnore]
        private string FactorDesc
        {
            get
            {
                var product = new ClsProducts(PrdId);
                var des = product.Name + @" " + Qt.ToString(@"N0").Replace(@".", @"/")
                          + @"*" + Price.ToString(@"N0");
                // A second quantity is shown in brackets together with the name of the unit loaded
                // for VId.
                if (Qt2 > 0)
                    des += @"(" + Qt2.ToString(@"N0").Replace(@".", @"/") + new ClsprdVahed(VId).Name + @")";
                if (Discount > decimal.Zero)
                    des += " تخفیف" + Discount.ToString("N0");
                // Description is appended with no separator, and the result is then trimmed at
                // both ends.
                des += Description;
                des = des.Trim().TrimEnd().TrimStart();
                return des;
            }
        }

        [JsonIgnore]
        public string FactorDescription
        {
            get
            {
                var product = new ClsProducts(PrdId);
                string des;
                // A blank product name falls back to AutoDescription, which for product-type rows
                // again builds FactorDesc.
                if (!string.IsNullOrEmpty(product.Name.Trim()))
                    des = product.Name;
                else
                    des = AutoDescription;
                // Shows DiscountPercent times 100, e.g. 0.1 becomes "10%"; the float is formatted
                // with its default ToString, so fractions can show many digits.
                if (Discount > decimal.Zero)
                    des += " تخفیف " + (DiscountPercent * 100) + "%";
                return des;
            }
        }

        /// <summary>
        /// Fills the detailed statement template: header fields first, then one outer block per
        /// movement with its detail lines nested inside.
        /// </summary>
        public static string GetTafsilPrintStyle(IEnumerable<ClsGardeshHesab> sanads, int debit, int credit, string hesabName)
        {
            // The whole template, literal text included, is uppercased before any placeholder is
            // replaced.
            var genPrintTxt = (TafsilPrintStyle).ToUpper();
            try
            {
                genPrintTxt = Printer.SetParameter_String("CusName", hesabName, genPrintTxt);
                // The earliest and latest movements give the date range; with an empty sequence,
                // First throws, the catch below runs, and the partly filled text is returned.
                genPrintTxt = Printer.SetParameter_String("StartDate", sanads.OrderBy((x) => x.Date).First().DateSh, genPrintTxt);
                genPrintTxt = Printer.SetParameter_String("EndDate", sanads.OrderByDescending((x) => x.Date).First().DateSh, genPrintTxt);
                // Total is the plain difference of the arguments, e.g. debit 1500 and credit 400
                // give 1100.
                genPrintTxt = Printer.SetParameter_Decimal("TotalSum", debit - credit,
                    genPrintTxt);
                genPrintTxt = Printer.SetParameter_Decimal("GardeshCount", sanads.Count(),
                    genPrintTxt);
                // Rows are filled last, so header placeholders are already replaced when the row
                // blocks are expanded.
                genPrintTxt = SetTafsilParameters_Aghlam(genPrintTxt, sanads);
            }
            catch (Exception ex)
            {
                // Errors are logged with the current text and reported to Firebase Crash, and the
                // text is returned as filled so far.
                Loger.StartLog(ex, "GeneratePrintText/Line:" + genPrintTxt);
                FirebaseCrash.Report(ex);
            }

            return genPrintTxt;
        }

        private static string TafsilPrintStyle
        {
            get
            {
                var style = new ClsSetting("Host_RPTTafsil_Android_UT" + LoginInfo.Department_UserID).Value;
                if (style.Trim() == "")
                    style = new ClsSetting("Host_RPTTafsil_Android").Value;
                if (style.Trim() != "")
                    return style;
                return
                    "________________________________\nچاپ فاکتور فروش برای شما طراحی نشده است\nلطفا با واحد پشتیبانی تماس حاصل فرمایید\nwww.vendor.example\n00000000000\n__________\n  ";
            }
        }

        /// <summary>
        /// Fills the summary statement template: the same header fields, then one flat row per
        /// movement.
        /// </summary>
        public static string GetAggregatedPrintStyle(IEnumerable<ClsGardeshHesab> sanads, int debit, int credit, string hesabName)
        {
            var genPrintTxt = (AggrtegatedPrintStyle).ToUpper();
            try
            {
                genPrintTxt = Printer.SetParameter_String("CusName", hesabName, genPrintTxt);
                genPrintTxt = Printer.SetParameter_String("StartDate", sanads.OrderBy((x) => x.Date).First().DateSh, genPrintTxt);
                genPrintTxt = Printer.SetParameter_String("EndDate", sanads.OrderByDescending((x) => x.Date).First().DateSh, genPrintTxt);
                genPrintTxt = Printer.SetParameter_Decimal("GardeshCount", sanads.Count(),
                    genPrintTxt);
                genPrintTxt = Printer.SetParameter_Decimal("TotalSum", debit - credit,
                   genPrintTxt);
                genPrintTxt = SetAggregatedParameters_Aghlam(genPrintTxt, sanads);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "GeneratePrintText/Line:" + genPrintTxt);
                FirebaseCrash.Report(ex);
            }

            return genPrintTxt;
        }

        private static string AggrtegatedPrintStyle
        {
            get
            {
                var style = new ClsSetting("Host_RPTTajmi_Android_UT" + LoginInfo.Department_UserID).Value;
                if (style.Trim() == "")
                    style = new ClsSetting("Host_RPTTajmi_Android").Value;
                if (style.Trim() != "")
                    return style;
                return
                    "________________________________\nچاپ فاکتور فروش برای شما طراحی نشده است\nلطفا با واحد پشتیبانی تماس حاصل فرمایید\nwww.vendor.example\n00000000000\n__________\n  ";
            }
        }

        /// <summary>
        /// Expands the OUTERROW block once per movement; inside each copy, the ROW block is
        /// expanded once per detail item, and the joined result replaces the original OUTERROW
        /// block.
        /// </summary>
        private static string SetTafsilParameters_Aghlam(string data, IEnumerable<ClsGardeshHesab> sanads)
        {
            var outerRowRegex =
                new CLSRegex(data, "<OUTERROW>[░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></\r\n ضصثقفغعهخحجچپشسیبلاتنمکگظطزرذدئوژءآ:]*</OUTERROW>");
            // The outer template is kept without its tags, while the full tagged match is kept so
            // the final Replace can find the block in the data.
            var outerRow = outerRowRegex.SuccessfullMatch.Replace(@"<OUTERROW>", "").Replace(@"</OUTERROW>", "");
            var outerRowSuccessfullMatch =
                outerRowRegex.SuccessfullMatch;

            var innerRows = "";
            var rowRegex = new CLSRegex(data,
                "<ROW>[[░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></\r\n ضصثقفغعهخحجچپشسیبلاتنمکگظطزرذدئوژءآ:]*</ROW>");
            // The row match keeps its tags so it can be found inside the untagged outer template
            // and swapped for the joined detail lines.
            var row = rowRegex.SuccessfullMatch.Replace(@"<ROW>", "").Replace(@"</ROW>", "");
            var rowSuccessfullMatch = rowRegex.SuccessfullMatch;
            // One counter numbers the movements; it advances once per movement, not once per
            // detail line.
            var counter = (short)1;
            if (sanads != null && sanads.Any())
                foreach (var item in sanads)
                {
                    var newOuterRow = outerRow;
                    // A movement without detail items adds the outer template with its
                    // placeholders still unfilled.
                    if (item.TafsiliItems.Count > 0)
                    {
                        var newRow = "";
                        foreach (var detTemp in item.TafsiliItems)
                        {
                            var currRow = row.ToString();
                            // Each detail line takes the number of its parent movement, so all
                            // lines of one movement share a number.
                            currRow = Printer.SetParameter_String("Radif", counter.ToString(), currRow);
                            currRow = Printer.SetParameter_String("RowDesc", detTemp.FactorDesc, currRow);
                            currRow = Printer.SetParameter_String("Date", detTemp.DateSh, currRow);
                            // Detail and outer rows show Credit minus Debit, e.g. credit 2000 and
                            // debit 0 give 2000.
                            currRow = Printer.SetParameter_Decimal("RowSum", detTemp.Credit - detTemp.Debit, currRow);


                            // Detail lines are joined with newlines, with no leading newline
                            // before the first one.
                            if (String.IsNullOrEmpty(newRow))
                                newRow = currRow.ToString();
                            else
                                newRow += "\n" + currRow.ToString();
                        }
                        // The details are inserted before the outer placeholders are filled, so
                        // the outer calls only touch placeholders still left in the text.
                        if (newOuterRow.Trim() != "")
                            newOuterRow = newOuterRow.Replace(rowSuccessfullMatch, newRow);
                        newOuterRow = Printer.SetParameter_String("Radif", counter.ToString(), newOuterRow);
                        newOuterRow =
                            Printer.SetParameter_String("RowDesc", item.AutoDescriptionShort, newOuterRow);
                        newOuterRow = Printer.SetParameter_String("Date", item.DateSh, newOuterRow);
                        newOuterRow = Printer.SetParameter_String("Time", ClsPishFactor.TimeForPrint(item.Date), newOuterRow);
                        newOuterRow = Printer.SetParameter_Decimal("RowSum", item.Credit - item.Debit,
                            newOuterRow);
                    }

                    // Outer blocks are joined with newlines in the order the sequence yields them.
                    if (innerRows.Trim() == "")
                        innerRows = newOuterRow.ToString();
                    else
                        innerRows += "\n" + newOuterRow.ToString();
                    counter++;
                }
            // Without an OUTERROW block the data comes back unchanged, and the rows built above
            // are dropped.
            if (outerRowSuccessfullMatch == null || outerRowSuccessfullMatch.Trim() == "")
                return data;
            return data.Replace(outerRowSuccessfullMatch, innerRows);
        }

        /// <summary>
        /// Repeats the single ROW block once per movement, with no nested details.
        /// </summary>
        private static string SetAggregatedParameters_Aghlam(string data, IEnumerable<ClsGardeshHesab> sanads)
        {
            var outerRows = "";
            var outerRowRegex = new CLSRegex(data,
                "<ROW>[[░▒▓│┤╡╢╖╕╣║╗╝╜╛┐└┴┬├─┼╞╟╚╔╩╦╠═╬╧╨╤╥╙╘╒╓╫╪┘┌█▄▌▐▀a-zA-Z|,*0-9-></\r\n ضصثقفغعهخحجچپشسیبلاتنمکگظطزرذدئوژءآ:]*</ROW>");
            var outerRow = outerRowRegex.SuccessfullMatch.Replace(@"<ROW>", "").Replace(@"</ROW>", "");
            var outerRowSuccessfullMatch =
                outerRowRegex.SuccessfullMatch;
            var counter = (short)1;
            if (sanads != null && sanads.Any())
                foreach (var item in sanads)
                {
                    var newOuterRow = outerRow.ToString();
                    newOuterRow = Printer.SetParameter_String("Radif", counter.ToString(), newOuterRow);
                    newOuterRow =
                            Printer.SetParameter_String("RowDesc", item.AutoDescriptionShort, newOuterRow);
                    newOuterRow = Printer.SetParameter_String("Date", item.DateSh, newOuterRow);
                    newOuterRow = Printer.SetParameter_String("Time", ClsPishFactor.TimeForPrint(item.Date), newOuterRow);
                    // Here the sign is Debit minus Credit, the opposite of the detailed report:
                    // debit 0 and credit 2000 give -2000.
                    newOuterRow = Printer.SetParameter_Decimal("RowSum", item.Debit - item.Credit,
                            newOuterRow);
                    if (outerRows.Trim() == "")
                        outerRows = newOuterRow.ToString();
                    else
                        outerRows += "\n" + newOuterRow.ToString();
                    counter++;
                }
            // Without a ROW block the data is returned unchanged.
            if (outerRowSuccessfullMatch == null || outerRowSuccessfullMatch.Trim() == "")
                return data;
            return data.Replace(outerRowSuccessfullMatch, outerRows);
        }
        #endregion
    }
}
