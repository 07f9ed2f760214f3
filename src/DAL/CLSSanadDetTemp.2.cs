/*
 * Maps rows of the Web_SanadDetail_Temporary table to objects and back, by way of an Android
 * cursor, JSON and SQL text. To read, GetAll or the (HType, HID) constructor runs a SELECT and
 * passes each cursor position to LoadData, which reads the 30 columns by position. Save writes the
 * same 30 columns back with an INSERT, and Delete removes every row for an HID/HType pair. Numbers
 * and dates are stored as text and parsed back with the current culture. The display strings are
 * rebuilt on each read from ASType, ID2, Serial, the dates and, for some entry types, product and
 * unit lookups.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Database;
using Newtonsoft.Json;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// OptOut serializes every public property unless it is marked JsonIgnore, so the derived
    /// display values below are kept out of the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class CLSSanadDetTemp
    {
        /// <summary>
        /// Reads row `index` of an already open cursor. LoadData only moves the cursor to the first
        /// row or one row forward, so the callers must build these in ascending index order from 0,
        /// as GetAll does.
        /// </summary>
        public CLSSanadDetTemp(ICursor cr, int index)
        {

            LoadData(cr, index);

        }
        /// <summary>
        /// Leaves every field at its initializer: Date = DateTime.MaxValue, Modified and DateMoaser
        /// = the construction time, UID = 1, text fields empty and numbers zero.
        /// </summary>
        public CLSSanadDetTemp() { }
        /// <summary>
        /// Queries the table for this HType/HID pair and loads only the first matching row. If no
        /// row matches, the object keeps its defaults, so the caller cannot tell "not found" from
        /// an empty row.
        /// </summary>
        public CLSSanadDetTemp(short HType, int HID)
        {
            LoadData(HType, HID);
        }
        /// <summary>
        /// Assigns through the property setters, so Serial, RDesc and SanadDesc go through
        /// FixString here just as they do when loaded from a cursor.
        /// </summary>
        public CLSSanadDetTemp(short HType, int HID, DateTime Date, string Description, int ASID, SanadType ASType, decimal Debit, decimal Credit, decimal Rem, short UID, int SanadNO, int SanadST, int KolID, int MoeinID, int TafsilID, DateTime Modified, string Serial, decimal Discount, decimal Price, float QT, float QT2, int ID2, decimal Bazaryab, short VID, short DPTID, int PrdID, string RDesc, short TypeID, string SanadDesc, DateTime DateMoaser)
        {
            this.HID = HID;
            this.HType = HType;
            this.Date = Date;
            this.Description = Description;
            this.ASID = ASID;
            this.ASType = ASType;
            this.Debit = Debit;
            this.Credit = Credit;
            this.Rem = Rem;
            this.UID = UID;
            this.SanadNO = SanadNO;
            this.SanadST = SanadST;
            this.KolID = KolID;
            this.MoeinID = MoeinID;
            this.TafsilID = TafsilID;
            this.Modified = Modified;
            this.Serial = Serial;
            this.Discount = Discount;
            this.Price = Price;
            this.QT = QT;
            this.QT2 = QT2;
            this.ID2 = ID2;
            this.Bazaryab = Bazaryab;
            this.VID = VID;
            this.DPTID = DPTID;
            this.PrdID = PrdID;
            this.RDesc = RDesc;
            this.TypeID = TypeID;
            this.SanadDesc = SanadDesc;
            this.DateMoaser = DateMoaser;
        }
        /// <summary>
        /// Amounts, quantities, dates, UID, VID, DPTID and TypeID are declared VARCHAR and hold
        /// culture-formatted text that LoadData parses back. The column order here matches the
        /// SELECT lists and the LoadData indices 0–29. IF NOT EXISTS means that rerunning this
        /// statement never alters an existing table's columns.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS Web_SanadDetail_Temporary (HType int, HID int,DATE VARCHAR,DESCRIPTION NVARCHAR,ASID int ,ASType int,Debit VARCHAR,Credit VARCHAR, Rem VARCHAR,UID VARCHAR,SanadNO int,SanadST int,KolID int,MoeinID int,TafsilID int,Modified VARCHAR,Serial NVARCHAR,Discount VARCHAR,Price VARCHAR,QT VARCHAR,QT2 VARCHAR,ID2 int,Bazaryab VARCHAR,VID VARCHAR,DPTID VARCHAR,PrdID int,RDesc nVARCHAR,TypeID VARCHAR,SanadDesc NVARCHAR,DateMoaser VARCHAR);";
        private short _HType;
        public short HType { get { return _HType; } set { _HType = value; } }

        private int _HID;
        public int HID { get { return _HID; } set { _HID = value; } }
        /// <summary>
        /// Converted from Date on every read through Classes.PersianCalendar. An object that was
        /// never loaded still carries Date = DateTime.MaxValue.
        /// </summary>
        [JsonIgnore]
        public string DateSH
        {
            get
            {
                return new Classes.PersianCalendar(Date).DateSH;

            }

        }

        /// <summary>
        /// MaxValue marks a Date that was never set. Both LoadData and the full constructor
        /// overwrite it.
        /// </summary>
        private DateTime _Date = DateTime.MaxValue;
        public DateTime Date { get { return _Date; } set { _Date = value; } }
        private string _DESCRIPTION = "";

        public string Description
        {
            get { return _DESCRIPTION; }
            set { _DESCRIPTION = value; }
        }

        private int _ASID;
        public int ASID { get { return _ASID; } set { _ASID = value; } }

        private SanadType _ASType;
        public SanadType ASType { get { return _ASType; } set { _ASType = value; } }
        private decimal _Credit;

        public decimal Credit
        {
            get { return _Credit; }
            set { _Credit = value; }
        }
        private decimal _Debit;

        public decimal Debit
        {
            get { return _Debit; }
            set { _Debit = value; }
        }
        private decimal _Rem;

        public decimal Rem
        {
            get { return _Rem; }
            set { _Rem = value; }
        }
        /// <summary>
        /// A default of 1 is kept by the parameterless and (HType, HID) constructors whenever
        /// nothing is loaded.
        /// </summary>
        private short _UID = 1;

        public short UID
        {
            get { return _UID; }
            set { _UID = value; }
        }
        private int _SanadNO;

        public int SanadNO
        {
            get { return _SanadNO; }
            set { _SanadNO = value; }
        }
        private int _SanadST;

        public int SanadST
        {
            get { return _SanadST; }
            set { _SanadST = value; }
        }
        private int _MoeinID;

        public int MoeinID
        {
            get { return _MoeinID; }
            set { _MoeinID = value; }
        }
        private int _KolID;

        public int KolID
        {
            get { return _KolID; }
            set { _KolID = value; }
        }
        private int _TafsilID;

        public int TafsilID
        {
            get { return _TafsilID; }
            set { _TafsilID = value; }
        }
        /// <summary>
        /// Captures the clock when the object is created, not when it is saved. LoadData replaces
        /// it with the stored value.
        /// </summary>
        private DateTime _Modified = DateTime.Now;

        public DateTime Modified
        {
            get { return _Modified; }
            set { _Modified = value; }
        }
        /// <summary>
        /// Every assignment, including the one in LoadData, goes through FixString, so the stored
        /// text may differ from what was assigned.
        /// </summary>
        private string _Serial = "";

        public string Serial
        {
            get { return _Serial; }
            set { _Serial = value.FixString(); }
        }
        private decimal _Price;

        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private int _ID2;

        public int ID2
        {
            get { return _ID2; }
            set { _ID2 = value; }
        }
        private float _QT;

        public float QT
        {
            get { return _QT; }
            set { _QT = value; }
        }
        private float _QT2;

        public float QT2
        {
            get { return _QT2; }
            set { _QT2 = value; }
        }
        private decimal _Bazaryab;

        public decimal Bazaryab
        {
            get { return _Bazaryab; }
            set { _Bazaryab = value; }
        }
        private short _VID;

        public short VID
        {
            get { return _VID; }
            set { _VID = value; }
        }
        private short _DPTID;

        public short DPTID
        {
            get { return _DPTID; }
            set { _DPTID = value; }
        }
        private int _PrdID;

        public int PrdID
        {
            get { return _PrdID; }
            set { _PrdID = value; }
        }
        private string _RDesc = "";

        public string RDesc
        {
            get { return _RDesc; }
            set { _RDesc = value.FixString(); }
        }
        private short _TypeID;

        public short TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }
        private string _SanadDesc = "";

        public string SanadDesc
        {
            get { return _SanadDesc; }
            set { _SanadDesc = value.FixString(); }
        }
        /// <summary>
        /// Defaults to the construction time. LoadData and the full constructor replace it.
        /// </summary>
        private DateTime _DateMoaser = DateTime.Now; public DateTime DateMoaser
        {
            get { return _DateMoaser; }
            set { _DateMoaser = value; }
        }

        [JsonIgnore]
        public string DateMoaser_SH
        {
            // The result starts with a space, so text it is appended to gets a gap before the
            // converted date.
            get { return " " + new Classes.PersianCalendar(DateMoaser).DateSH; }
        }
        private decimal _Discount;

        public decimal Discount
        {
            get { return _Discount; }
            set { _Discount = value; }
        }
        [JsonIgnore]
        public float DiscountPercent
        {
            // Discount divided by line total, calculated in float. For example, Discount 250, QT 2
            // and Price 500 give 250 / 1000 = 0.25. Because this is float division, a QT or Price
            // of zero produces Infinity or NaN instead of throwing.
            get { return (float)Discount / (QT * (float)Price); }
        }
        [JsonIgnore]

        public string AutoDescription
        {
            get
            {
                // Builds a long label from a fixed Persian prefix for the entry type plus ID2,
                // Serial, DateMoaser_SH and Description, depending on the case. Any value not
                // listed falls to the default, which appends the numeric ASType.
                switch (ASType)
                {
                    case SanadType.DaryaftN:
                        return "دریافت نقدی (" + ID2 + ")" + Description;
                    case SanadType.DaryaftCH:
                        return "دریافت(" + ID2 + ") چک ش(" + Serial + ") سررسید(" + DateMoaser_SH + ")" + Description;
                    case SanadType.DaryaftH:
                        return "دریافت(" + ID2 + ") حواله ش(" + Serial + ") تاریخ(" + DateMoaser_SH + ")" + Description;
                    case SanadType.PardakhtN:
                        return "پرداخت نقدی (" + ID2 + ")" + Description;
                    case SanadType.PardakhtChSH:
                        return "پرداخت(" + ID2 + ") چک شخصی ش(" + Serial + ") سررسید(" + DateMoaser_SH + ")" + Description;
                    case SanadType.PardakhtChAshkhas:
                        return "پرداخت(" + ID2 + ") چک اشخاص ش(" + Serial + ") سررسید(" + DateMoaser_SH + ")" + Description;
                    case SanadType.PardakhtBank:
                        return "پرداخت(" + ID2 + ") حواله ش(" + Serial + ") تاریخ(" + DateMoaser_SH + ")" + Description;
                    case SanadType.SellPRD:
                        // SellPRD, BuyPRD, BargashtBuyPRD, BargashtSellPRD, Tolid and Zayeat
                        // append FactorDesc. Reading the label for these six types therefore
                        // constructs CLSProducts and possibly CLSPRDVahed objects each time.
                        return "فروش(" + ID2 + ")" + FactorDesc;
                    case SanadType.SellService:
                        return "فروش(" + ID2 + ")خدمات";
                    case SanadType.SellDiscount:
                        return "فروش(" + ID2 + ")تخفیف";
                    case SanadType.SellKeraye:
                        return "فروش(" + ID2 + ")کرایه";
                    case SanadType.SellBazaryab:
                        return "بازاریابی فروش(" + ID2 + ")";
                    case SanadType.SellMaliyat:
                        return "فروش(" + ID2 + ")مالیات";
                    case SanadType.SellTax:
                        return "فروش(" + ID2 + ")مالیات";
                    case SanadType.SellAvarez:
                        return "فروش(" + ID2 + ")عوارض";
                    case SanadType.BuyPRD:
                        return "خرید(" + ID2 + ")" + FactorDesc;
                    case SanadType.BuyDiscount:
                        return "خرید(" + ID2 + ")تخفیف";
                    case SanadType.BuyKeraye:
                        return "خرید(" + ID2 + ")کرایه";
                    case SanadType.BuyMaliyat:
                        return "خرید(" + ID2 + ")مالیات";
                    case SanadType.BuyHFactorBuy:
                        return "خرید(" + ID2 + ")هزینه";
                    case SanadType.BuyTax:
                        return "خرید(" + ID2 + ")مالیات";
                    case SanadType.BuyAvarez:
                        return "خرید(" + ID2 + ")عوارض";
                    case SanadType.HDarAval2re:
                        return "حسابهای دریافتنی ابتدای دوره";
                    case SanadType.HParAval2re:
                        return "حسابهای پرداختنی ابتدای دوره";
                    case SanadType.Aval2reBank:
                        return "موجودی ابتدای دوره";
                    case SanadType.Aval2reSandogh:
                        return "موجودی ابتدای دوره";
                    case SanadType.ChParAval2re:
                        return "چک پرداختنی ابتدای دوره" + Serial + ") سررسید(" + DateMoaser_SH + ")" + Description;
                    case SanadType.ChDarAval2re:
                        return "چک دریافتنی ابتدای دوره(" + Serial + ") سررسید(" + DateMoaser_SH + ")" + Description;
                    case SanadType.MojodiAval2re:
                        return "موجودی ابتدای دوره";
                    case SanadType.BargashtChDarAval2re:
                        return "برگشت چک دریافتنی ابتدای دوره(" + Serial + ")" + DateMoaser_SH;
                    case SanadType.BargashtChdarTol2re:
                        return "برگشت چک دریافتنی ش(" + Serial + ")" + DateMoaser_SH;
                    case SanadType.BargashtBuyPRD:
                        return "برگشت از خرید(" + ID2 + ")" + FactorDesc;
                    case SanadType.BargashtBuyDiscount:
                        return "برگشت از خرید(" + ID2 + ")تخفیف";
                    case SanadType.BargashtBuyKeraye:
                        return "برگشت از خرید(" + ID2 + ")کرایه";
                    case SanadType.BargashtBuyTax:
                        return "برگشت از خرید(" + ID2 + ")مالیات";
                    case SanadType.BargashtBuyAvarez:
                        return "برگشت از خرید(" + ID2 + ")عوارض";
                    case SanadType.BargashtSellPRD:
                        return "برگشت از فروش(" + ID2 + ")" + FactorDesc;
                    case SanadType.BargashtSellDiscount:
                        return "برگشت از فروش(" + ID2 + ")تخفیف";
                    case SanadType.BargashtSellKeraye:
                        return "برگشت از فروش(" + ID2 + ")کرایه";
                    case SanadType.BargashtSellBazaryab:
                        return "کسر بازاریابی برگشت از فروش(" + ID2 + ")";
                    case SanadType.BargashtSellAvarez:
                        return "برگشت از فروش(" + ID2 + ")عوارض";
                    case SanadType.BargashtSellTax:
                        return "برگشت از فروش(" + ID2 + ")مالیات";
                    case SanadType.ChSHBargashtiAval2re:
                        return "برگشت چک پرداختنی ش" + Serial + DateMoaser_SH;
                    case SanadType.ChSHBargashtiTol2re:
                        return "برگشت چک پرداختنی ش" + Serial + DateMoaser_SH;
                    case SanadType.PardakhtCheckSH:
                        return "اعلام پرداخت چک ش" + Serial + DateMoaser_SH;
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
                        return "برداشت وجه نقد از بانک ش" + ID2 + DateMoaser_SH;
                    case SanadType.ElamVosolCh:
                        return "اعلام وصول چک ش(" + Serial + ")" + DateMoaser;
                    case SanadType.SanadHesabdari:
                        return "سند حسابداری(" + ID2 + ")" + Description;
                    case SanadType.Tolid:
                        return "تولید(" + ID2 + ")" + FactorDesc;
                    case SanadType.Zayeat:
                        return "ضایعات(" + ID2 + ")" + FactorDesc;
                    case SanadType.None:
                        return "مانده از قبل";
                    // Covers ASType values read from the database that match no case, because
                    // LoadData casts any stored integer to SanadType without checking it.
                    default:
                        return "نامشخص" + (int)ASType;
                }
            }
        }
        [JsonIgnore]
        public string AutoDescriptionShort
        {
            get
            {
                // The same case set as AutoDescription, but with shorter labels. It never uses
                // Serial, dates, Description or FactorDesc, so it needs no product or unit
                // lookups.
                switch (ASType)
                {
                    case SanadType.DaryaftN:
                        return "دریافت نقدی (" + ID2 + ")";
                    case SanadType.DaryaftCH:
                        return "دریافت(" + ID2 + ")";
                    case SanadType.DaryaftH:
                        return "دریافت(" + ID2 + ")";
                    case SanadType.PardakhtN:
                        return "پرداخت نقدی (" + ID2 + ")";
                    case SanadType.PardakhtChSH:
                        return "پرداخت(" + ID2 + ")";
                    case SanadType.PardakhtChAshkhas:
                        return "پرداخت(" + ID2 + ")";
                    case SanadType.PardakhtBank:
                        return "پرداخت(" + ID2 + ")";
                    case SanadType.SellPRD:
                        return "فروش(" + ID2 + ")";
                    case SanadType.SellService:
                        return "فروش(" + ID2 + ")";
                    case SanadType.SellDiscount:
                        return "فروش(" + ID2 + ")";
                    case SanadType.SellKeraye:
                        return "فروش(" + ID2 + ")";
                    case SanadType.SellBazaryab:
                        return "بازاریابی فروش(" + ID2 + ")";
                    case SanadType.SellMaliyat:
                        return "فروش(" + ID2 + ")";
                    case SanadType.SellTax:
                        return "فروش(" + ID2 + ")";
                    case SanadType.SellAvarez:
                        return "فروش(" + ID2 + ")";
                    case SanadType.BuyPRD:
                        return "خرید(" + ID2 + ")";
                    case SanadType.BuyDiscount:
                        return "خرید(" + ID2 + ")";
                    case SanadType.BuyKeraye:
                        return "خرید(" + ID2 + ")";
                    case SanadType.BuyMaliyat:
                        return "خرید(" + ID2 + ")";
                    case SanadType.BuyHFactorBuy:
                        return "خرید(" + ID2 + ")";
                    case SanadType.BuyTax:
                        return "خرید(" + ID2 + ")";
                    case SanadType.BuyAvarez:
                        return "خرید(" + ID2 + ")";
                    case SanadType.HDarAval2re:
                        return "حساب ابتدای دوره";
                    case SanadType.HParAval2re:
                        return "حسابی پر ابتدای دوره";
                    case SanadType.Aval2reBank:
                        return "موجودی ابتدای دوره";
                    case SanadType.Aval2reSandogh:
                        return "موجودی ابتدای دوره";
                    case SanadType.ChParAval2re:
                        return "چک پر ابتدای دوره";
                    case SanadType.ChDarAval2re:
                        return "چک ابتدای دوره";
                    case SanadType.MojodiAval2re:
                        return "موجودی ابتدای دوره";
                    case SanadType.BargashtChDarAval2re:
                        return "برگشت چک ابتدای دوره";
                    case SanadType.BargashtChdarTol2re:
                        return "برگشت چک دریافتنی";
                    case SanadType.BargashtBuyPRD:
                        return "برگشت از خرید";
                    case SanadType.BargashtBuyDiscount:
                        return "برگشت از خرید";
                    case SanadType.BargashtBuyKeraye:
                        return "برگشت از خرید";
                    case SanadType.BargashtBuyTax:
                        return "برگشت از خرید";
                    case SanadType.BargashtBuyAvarez:
                        return "برگشت از خرید";
                    case SanadType.BargashtSellPRD:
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
                    case SanadType.ChSHBargashtiAval2re:
                        return "برگشت چک پر";
                    case SanadType.ChSHBargashtiTol2re:
                        return "برگشت چک پر";
                    case SanadType.PardakhtCheckSH:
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
                        return "نامشخص" + (int)ASType;
                }
            }
        }
        /// <summary>
        /// Product-line text: product name, then QT*Price, then an optional secondary quantity with
        /// its unit name, then an optional discount, then Description.
        /// </summary>
        [JsonIgnore]
        string FactorDesc
        {
            get
            {
                // Looks up the product by PrdID on every read. Nothing is cached between reads.
                CLSProducts Prd = new CLSProducts(PrdID);
                // N0 formatting drops all decimals, so any "." left in the output is a culture's
                // group separator, and it becomes "/". For example, name "X", QT 3 and Price 1200
                // under en-US give "X 3*1,200".
                string des = Prd.name + " " + QT.ToString("N0").Replace(".", "/") + "*" + (Price).ToString("N0");
                // The part in parentheses appears only when QT2 is positive. The unit name comes
                // from CLSPRDVahed built from VID.
                if (QT2 > 0)
                    des += "(" + QT2.ToString("N0").Replace(".", "/") + new CLSPRDVahed(VID).name + ")";
                if (Discount > 0)
                    des += " تخفیف" + Discount.ToString("N0");
                // Description is joined with no separator, directly after the last number or
                // label.
                des += Description;
                des = des.Trim().TrimEnd().TrimStart();
                return des;

            }

        }
        /// <summary>
        /// Inside this getter, `Description` is the local variable declared below, which hides the
        /// property of the same name. Assigning to it never changes the stored description.
        /// </summary>
        [JsonIgnore]
        public string FactorDescription
        {
            get
            {

                CLSProducts Prd = new CLSProducts(PrdID);
                string Description;
                // Uses the product name when its trimmed form is non-empty, and falls back to
                // AutoDescription otherwise.
                if (!string.IsNullOrEmpty(Prd.name.Trim()))

                    Description = Prd.name;
                else
                    Description = AutoDescription;
                // Adds the discount as a percentage, for example DiscountPercent 0.25 becomes "
                // 25%" after the label. The percentage uses float ToString, so it may show many
                // decimal places.
                if (Discount > 0)
                    Description += " تخفیف " + (DiscountPercent * 100).ToString() + "%";
                return Description;
            }
        }
        /// <summary>
        /// Loads every row in the table. A null cursor yields an empty list. The cursor is closed
        /// only after every row has been read.
        /// </summary>
        public static List<CLSSanadDetTemp> GetAll()
        {
            List<CLSSanadDetTemp> UL = new List<CLSSanadDetTemp>();

            string query = "Select HType,HID,DATE,DESCRIPTION,ASID,ASType,Debit,Credit, Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial, discount, Price, QT, QT2, ID2, Bazaryab, VID, DPTID, PrdID, RDesc,TypeID,SanadDesc,DateMoaser from Web_SanadDetail_Temporary ";
            Database ocon = new Database();
            ICursor cr = ocon.GetRecordCursor(query);
            if (cr == null)
                return UL;
            // Rows are built in order 0, 1, 2…, which matches LoadData's MoveToFirst/MoveToNext
            // stepping. Starting at a later index would read the wrong row.
            for (int r = 0; r < cr.Count; r++)
                UL.Add(new CLSSanadDetTemp(cr, r));
            cr.Close();
            return UL;
        }
        /// <summary>
        /// Same as the parameterless GetAll, but limited to one HID/HType pair. The numbers are
        /// inserted into the SQL as quoted literals.
        /// </summary>
        public static List<CLSSanadDetTemp> GetAll(int HID, short HType)
        {
            List<CLSSanadDetTemp> UL = new List<CLSSanadDetTemp>();

            string query = "Select HType,HID,DATE,DESCRIPTION,ASID,ASType,Debit,Credit, Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial,discount,Price,QT,QT2,ID2,Bazaryab,VID,DPTID,PrdID,RDesc,TypeID,SanadDesc,DateMoaser from Web_SanadDetail_Temporary where HID='" + HID + "' and HType='" + HType + "'";
            Database ocon = new Database();
            ICursor cr = ocon.GetRecordCursor(query);
            if (cr == null)
                return UL;
            for (int r = 0; r < cr.Count; r++)
                UL.Add(new CLSSanadDetTemp(cr, r));
            cr.Close();
            return UL;
        }

        /// <summary>
        /// Runs the synchronous GetAll on a thread-pool thread through Task.Run, so the caller can
        /// await it without blocking. The work itself is unchanged.
        /// </summary>
        public static async Task<List<CLSSanadDetTemp>> GetAllAsync(int HID, short HType)
        {
            var UL = await Task.Run(() =>
            {
                return GetAll(HID, HType);
            });
            return UL;
        }
        /// <summary>
        /// Loads index 0 of the query result, which is the first matching row. The null check
        /// before Close is needed because LoadData returns early on a null cursor without throwing.
        /// </summary>
        private void LoadData(short HType, int HID)
        {
            string query = "Select HType, HID ,DATE,DESCRIPTION,ASID,ASType,Debit,Credit, Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial,discount,Price,QT,QT2,ID2,Bazaryab,VID,DPTID,PrdID,RDesc,TypeID,SanadDesc,DateMoaser  from Web_SanadDetail_Temporary where HType='" + HType + "' and HID='" + HID + "'";
            Database ocon = new Database();
            ICursor cr = ocon.GetRecordCursor(query);
            this.LoadData(cr, 0);
            if (cr != null)
                cr.Close();
        }
        /// <summary>
        /// Each guard returns and leaves the object as it was: null cursor, no rows, no columns, or
        /// index past the end.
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
            // Index 0 or below moves to the first row. Any other index moves one row forward from
            // the current position, not to the absolute index.
            if (index <= 0)
                cr.MoveToFirst();
            else
                cr.MoveToNext();


            // Columns are read by position, so the SELECT column order and these indices must be
            // changed together. GetString columns hold the text that Save wrote, and GetInt
            // columns are the ones declared int.
            this.HType = (short)cr.GetInt(0);
            HID = cr.GetInt(1);
            // DateTime.Parse uses the current culture, and Save wrote dates with the current
            // culture's DateTime.ToString. Both ends must use the same culture for the value to
            // round-trip.
            Date = DateTime.Parse(cr.GetString(2));
            Description = cr.GetString(3);
            this.ASID = cr.GetInt(4);
            int iASType = cr.GetInt(5);
            // The stored integer is cast as is. A value with no SanadType member still loads, and
            // the description properties then fall to their default case.
            this.ASType = (SanadType)iASType;
            // decimal.Parse throws on empty or non-numeric text. The exception is not caught here,
            // so it reaches the caller (GetAll, or a constructor).
            this.Debit = decimal.Parse(cr.GetString(6));
            this.Credit = decimal.Parse(cr.GetString(7));
            this.Rem = decimal.Parse(cr.GetString(8));
            UID = short.Parse(cr.GetString(9));
            this.SanadNO = cr.GetInt(10);
            this.SanadST = cr.GetInt(11);
            this.KolID = cr.GetInt(12);
            this.MoeinID = cr.GetInt(13);
            TafsilID = cr.GetInt(14);
            this.Modified = DateTime.Parse(cr.GetString(15));
            // Goes through the Serial setter, so FixString is applied to loaded values as well.
            Serial = cr.GetString(16);
            this.Discount = decimal.Parse(cr.GetString(17));
            this.Price = decimal.Parse(cr.GetString(18));
            this.QT = float.Parse(cr.GetString(19));
            QT2 = float.Parse(cr.GetString(20));
            ID2 = cr.GetInt(21);
            this.Bazaryab = decimal.Parse(cr.GetString(22));
            VID = short.Parse(cr.GetString(23));
            this.DPTID = short.Parse(cr.GetString(24));
            this.PrdID = cr.GetInt(25);
            RDesc = cr.GetString(26);
            this.TypeID = short.Parse(cr.GetString(27));
            SanadDesc = cr.GetString(28);
            this.DateMoaser = DateTime.Parse(cr.GetString(29));
        }
        /// <summary>
        /// Removes every row with this HID and HType. HType is written as its integer value so that
        /// it matches the short column values, and the method returns true whatever ExecuteQuery
        /// does.
        /// </summary>
        public static bool Delete(int HID, HesabTypes HType)
        {
            string query = "delete from Web_SanadDetail_Temporary where HID='" + HID + "' and HType='" + (int)HType + "'";
            Database ocon = new Database();
            ocon.ExecuteQuery(query);
            return true;
        }
        /// <summary>
        /// Appends a new row and does not check for an existing HType/HID pair, so saving twice
        /// creates duplicate rows. Any exception while building or running the SQL is passed to
        /// Loger.StartLog and turned into a false result.
        /// </summary>
        public bool Save()
        {

            try
            {
                // Description, Serial, RDesc and SanadDesc have single quotes doubled so they stay
                // inside their SQL string literals, and a null becomes an empty string. Every
                // other value is formatted with its default ToString in the current culture. For
                // example, Debit 1500.5 is written as "1500.5" under en-US but "1500,5" under a
                // comma-decimal culture.
                string query = @"INSERT into Web_SanadDetail_Temporary (HType,HID,DATE,DESCRIPTION,ASID,ASType,Debit,Credit,Rem,UID,SanadNO,SanadST,KolID,MoeinID,TafsilID,Modified,Serial,discount,Price,QT,QT2,ID2,Bazaryab,VID,DPTID,PrdID,RDesc,TypeID,SanadDesc,DateMoaser) values('" + HType + "','" + HID + "','" +
                Date + "','" + (Description ?? "").Replace("'", "''") + "','" + ASID + "','" + (int)ASType + "','" +
                Debit + "','" + Credit + "','" + Rem + "','" + UID + "','" + SanadNO + "','" + SanadST + "','" +
                KolID + "','" + MoeinID + "','" + TafsilID + "','" + Modified + "','" + (Serial ?? "").Replace("'", "''") + "','" + Discount + "','" +
                Price + "','" + QT + "','" + QT2 + "','" + ID2 + "','" + Bazaryab + "','" + VID + "','" + DPTID + "','" +
                PrdID + "','" + (RDesc ?? "").Replace("'", "''") + "','" + TypeID + "','" + (SanadDesc ?? "").Replace("'", "''") + "','" + DateMoaser + "')";

                Database ocon = new Database();
                ocon.ExecuteQuery(query);
                return true;
            }
            catch (Exception ex) { Loger.StartLog(ex); return false; }
        }

    }
}
