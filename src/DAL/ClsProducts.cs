/*
 * Maps one row of the local webProducts table onto a product object, loading it by primary key, by
 * product code or from a cursor's current row, and writing it back with INSERT OR REPLACE. Every
 * read path selects the columns in the same order as the table layout, and LoadData(ICursor) then
 * parses the mostly text columns by position. Lists from GetAll and GetAllByFilter go through
 * ApplyPermissions, which trims them by special-item access, stock and allowed groups. Pricing
 * helpers choose one of eight sell prices from a level argument, a customer's default level or a
 * cached setting, and scale the product's discount percentage by per-level coefficients read from
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IXRIVAN.DAL;
using IXRIVAN.Enum;
using IXRIVAN.Info;
using Android.Database;
using Android.Util;
using IXRIVAN.Misc;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// Holds one product's prices, technical fields and display helpers, plus static query, save
    /// and filter helpers for the webProducts table.
    /// </summary>
    public class ClsProducts
    {
        /// <summary>
        /// Shared by every SELECT, the INSERT in Save and the filter template, so renaming the
        /// table here changes all of them together.
        /// </summary>
        public const string TableName = "webProducts";
        /// <summary>
        /// Every price, flag and measurement column is VARCHAR, which is why LoadData parses them
        /// from strings and Save writes them as quoted text. The column order here matches the
        /// explicit SELECT lists, and the filter query's SELECT * relies on that match because rows
        /// are read by position.
        /// </summary>
        public const string CreateTableQuery = "CREATE TABLE IF NOT EXISTS webProducts (ID INTEGER PRIMARY KEY,ID_PRODUCTS INTEGER,Vahed INTEGER,name VARCHAR,description VARCHAR,ID_GROUP VARCHAR,statuse VARCHAR,buy1 VARCHAR,buy2 VARCHAR,buy3 VARCHAR,sell1 VARCHAR,sell2 VARCHAR,sell3 VARCHAR,sell4 VARCHAR,sell5 VARCHAR,sell6 VARCHAR, sell7 VARCHAR,sell8 VARCHAR,pic VARCHAR,modified VARCHAR,H VARCHAR,W VARCHAR, Weight VARCHAR, T1 VARCHAR,T2 VARCHAR,T3 VARCHAR,T4 VARCHAR, T5 VARCHAR, T6 VARCHAR, T7 VARCHAR, T8 VARCHAR,Mojodi VARCHAR,BAZARYABPERCENT VARCHAR, Discount_Percent VARCHAR, VahedName VARCHAR,GroupName VARCHAR,Amount VARCHAR,V2ID INTEGER,V2Name VARCHAR,V2QT VARCHAR,IsSpecial VARCHAR);";

        #region Constructor

        public ClsProducts()
        {

        }
        /// <summary>
        /// Builds an object from the cursor's current row without moving the cursor; GetAll and
        /// GetAllByFilter call it once per row while they walk the cursor.
        /// </summary>
        ClsProducts(ICursor cr)
        {
            LoadData(cr);
        }

        /// <summary>
        /// Looks the product up by its table primary key; if no row matches, every property keeps
        /// its initializer default (for example Id 0 and Name "").
        /// </summary>
        public ClsProducts(int id)
        {
            LoadData(id);
        }

        /// <summary>
        /// Looks the product up by its ID_PRODUCTS text code rather than the numeric primary key; a
        /// missing code leaves the defaults in place.
        /// </summary>
        public ClsProducts(string code)
        {
            LoadData(code);
        }

        /// <summary>
        /// Fills the object from values already in memory. V2Id, V2Qt and IsSpecial are not among
        /// the parameters, so they stay at their defaults and V2Name is set to an empty string.
        /// </summary>
        public ClsProducts(int id, string idProducts, short vahed, string name, string description, short idGroup, bool statuse, decimal buy1, decimal buy2, decimal buy3, decimal sell1, decimal sell2, decimal sell3, decimal sell4, decimal sell5, decimal sell6, decimal sell7, decimal sell8, string pic, DateTime? modified, float h, float w, float weight, string t1, string t2, string t3, string t4, string t5, string t6, string t7, string t8, short mojodi, float bazaryabpercent, float discountPercent, string vahedName, string groupName, float amount)
        {
            this.Id = id;
            IdProducts = idProducts;
            Vahed = vahed;
            Name = name;
            Description = description;
            IdGroup = idGroup;
            Status = statuse;
            Buy1 = buy1;
            Buy2 = buy2;
            Buy3 = buy3;
            Sell1 = sell1;
            Sell2 = sell2;
            Sell3 = sell3;
            Sell4 = sell4;
            Sell5 = sell5;
            Sell6 = sell6;
            Sell7 = sell7;
            Sell8 = sell8;
            Pic = pic;
            // A null modified value leaves Modified at its initializer, the time the object was
            // created.
            if (modified != null)
                Modified = modified.Value;
            H = h;
            W = w;
            Weight = weight;
            T1 = t1;
            T2 = t2;
            T3 = t3;
            T4 = t4;
            T5 = t5;
            T6 = t6;
            T7 = t7;
            T8 = t8;
            Mojodi = mojodi;
            BazaryabPercent = bazaryabpercent;
            DiscountPercent = discountPercent;
            VahedName = vahedName;
            GroupName = groupName;
            Amount = amount;
            V2Name = "";
        }

        /// <summary>
        /// Loads the row whose ID equals the given key into this instance and then releases the
        /// cursor.
        /// </summary>
        private void LoadData(int id)
        {
            ICursor cr = Database.GetRecordCursor("Select ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,Amount,V2ID,V2Name,V2QT,IsSpecial from " + TableName + " where ID=" + id);
            // Only the first row is read; with no rows the object is left untouched.
            if (cr != null && cr.Count > 0)
            {
                cr.MoveToFirst();
                LoadData(cr);
            }
            // The cursor is closed and disposed whether or not a row was found, so no handle stays
            // open after construction.
            if (cr != null)
            {
                cr.Close();
                cr.Dispose();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Backing field for Amount; it holds the unrounded quantity parsed from the table or set
        /// through the property.
        /// </summary>
        private float _amount;
        private bool _amountGetValue = false;
        /// <summary>
        /// Product code stored in ID_PRODUCTS; it is text, and GetIdProduct converts it to a number
        /// when one is needed.
        /// </summary>
        public string IdProducts { get; set; } = "";

        public short V2Id { get; set; }

        public String V2Name { get; set; }

        public float V2Qt { get; set; }

        public int Id { get; set; }

        public short Vahed { get; set; }

        public string Name { get; set; } = "";

        public string Description { get; set; } = "";

        public short IdGroup { get; set; }

        public bool Status { get; set; } = true;

        public decimal Buy1 { get; set; }

        public decimal Buy2 { get; set; }

        public decimal Buy3 { get; set; }

        public decimal Sell1 { get; set; }

        /// <summary>
        /// Display label for the first sell price. The setting is read once and kept in a static
        /// field shared by all products; an empty setting is cached as "" and the built-in default
        /// label is returned without reading the setting again.
        /// </summary>
        public static String Sell1Title
        {
            get
            {
                // Null means the setting has not been read yet in this process; once read, the
                // trimmed value is reused on every later call.
                if (_sell1Title == null)
                    _sell1Title = new ClsSetting("sell1name").Value.Trim();
                // A blank setting falls through to the fixed default label below; the other seven
                // sell titles and the three buy titles follow the same pattern with their own
                // setting keys.
                if (_sell1Title != "")
                    return _sell1Title;
                return "جزئی";
            }
        }

        public static String Sell2Title
        {
            get
            {
                if (_sell2Title == null)
                   _sell2Title = new ClsSetting("sell2name").Value.Trim();
                if (_sell2Title != "")
                    return _sell2Title;
                return "کلی";
            }
        }

        public static String Sell3Title
        {
            get
            {
                if (_sell3Title == null)
                   _sell3Title = new ClsSetting("sell3name").Value.Trim();
                if (_sell3Title != "")
                    return _sell3Title;
                return "سطح3";
            }
        }

        public static String Sell4Title
        {
            get
            {
                if (_sell4Title == null)
                    _sell4Title = new ClsSetting("sell4name").Value.Trim();
                if (_sell4Title != "")
                    return _sell4Title;
                return "سطح4";
            }
        }

        public static String Sell5Title
        {
            get
            {
                if (_sell5Title == null)
                    _sell5Title = new ClsSetting("sell5name").Value.Trim();
                if (_sell5Title != "")
                    return _sell5Title;
                return "سطح5";
            }
        }

        public static String Sell6Title
        {
            get
            {
                if (_sell6Title == null)
                    _sell6Title = new ClsSetting("sell6name").Value.Trim();
                if (_sell6Title != "")
                    return _sell6Title;
                return "سطح6";
            }
        }

        public static String Sell7Title
        {
            get
            {
                if (_sell7Title == null)
                    _sell7Title = new ClsSetting("sell7name").Value.Trim();
                if (_sell7Title != "")
                    return _sell7Title;
                return "سطح7";
            }
        }

        public static String Sell8Title
        {
            get
            {
                if (_sell8Title == null)
                    _sell8Title = new ClsSetting("sell8name").Value.Trim();
                if (_sell8Title != "")
                    return _sell8Title;
                return "سطح8";
            }
        }

        /// <summary>
        /// Cache for Buy1Title; null until first read, like the sell-title fields declared further
        /// down.
        /// </summary>
        static String _buy1Title;
        public static String Buy1Title
        {
            get
            {
                if (_buy1Title == null)
                    _buy1Title = new ClsSetting("Buy1PriceName").Value.Trim();
                if (_buy1Title != "")
                    return _buy1Title;
                return "نقدی";
            }
        }

        static String _buy2Title;
        public static String Buy2Title
        {
            get
            {
                if (_buy2Title == null)
                    _buy2Title = new ClsSetting("Buy2PriceName").Value.Trim();
                if (_buy2Title != "")
                    return _buy2Title;
                return "یک ماهه";
            }
        }

        static String _buy3Title;
        public static String Buy3Title
        {
            get
            {
                if (_buy3Title == null)
                    _buy3Title = new ClsSetting("Buy3PriceName").Value.Trim();
                if (_buy3Title != "")
                    return _buy3Title;
                return "سه ماهه";
            }
        }

        /// <summary>
        /// Lazily filled caches behind Sell1Title through Sell8Title; they live for the whole
        /// process, so a changed setting is not picked up until restart.
        /// </summary>
        static String _sell1Title;
        static String _sell2Title;
        static String _sell3Title;
        static String _sell4Title;
        static String _sell5Title;
        static String _sell6Title;
        static String _sell7Title;
        static String _sell8Title;
        public decimal Sell2 { get; set; }

        public decimal Sell3 { get; set; }

        public decimal Sell4 { get; set; }

        public decimal Sell5 { get; set; }

        public decimal Sell6 { get; set; }

        public decimal Sell7 { get; set; }

        public decimal Sell8 { get; set; }

        public string Pic { get; set; } = "";

        /// <summary>
        /// Used when no modification time is given; LoadData overwrites it with the parsed column
        /// value, or with DateTime.MinValue when the text does not parse.
        /// </summary>
        public DateTime Modified { get; set; } = DateTime.Now;

        public float H { get; set; }

        public float W { get; set; }

        public float Weight { get; set; }

        public string T1 { get; set; } = "";

        public string T2 { get; set; } = "";

        public string T3 { get; set; } = "";

        public string T4 { get; set; } = "";

        public string T5 { get; set; } = "";

        public string T6 { get; set; } = "";

        public string T7 { get; set; } = "";

        public string T8 { get; set; } = "";

        public short Mojodi { get; set; }

        public float BazaryabPercent { get; set; }

        public float DiscountPercent { get; set; }

        public string VahedName { get; set; } = "";

        public string GroupName { get; set; } = "";

        public bool IsSpecial { get; set; }

        /// <summary>
        /// Quantity on hand. The getter rounds to three decimals, so a stored 2.34567 reads back as
        /// 2.346, while the backing field keeps the full value.
        /// </summary>
        public float Amount
        {
            get
            {
                // Save writes the rounded value, so repeated load and save cycles settle at three
                // decimals.
                return (float)System.Math.Round(_amount,3);
            }
            set { _amount = value; }
        }

        /// <summary>
        /// "1" marks the text as not yet built; after the first call the composed text is cached,
        /// and later changes to Description, sizes or T fields are not reflected.
        /// </summary>
        string _descriptionForList = "1";

        public string DescriptionForList
        {
            get
            {
                // If the composed text happens to be exactly "1", it is rebuilt on each call,
                // which still yields the same result because the build starts from Description
                // again.
                if (_descriptionForList != "1")
                    return _descriptionForList;

                // The cached text starts from the trimmed description; dimension, weight and
                // technical lines are appended after it.
                _descriptionForList = Description.Trim();

                // Dimensions appear when either width or height is positive, as width*height;
                // weight is added on the same line, after a tab, when positive.
                if (W > 0 || H > 0 || Weight > 0)
                {
                    string str = "";

                    if (W > 0 || H > 0)
                        str = "ابعاد:" + W + "*" + H;
                    if (Weight > 0)
                    {
                        if (str.Trim() != "")
                            str += "\t";
                        // Decimal dots in the weight become slashes, so 2.5 is shown as 2/5.
                        str += "وزن:" + Weight.ToString().Replace(".", "/");
                    }

                    if (str.Trim() != "")
                    {
                        if (_descriptionForList.Trim() != "")
                            _descriptionForList += "\r\n";

                        _descriptionForList += str;
                    }
                }
                // Each non-blank technical field adds its own line, labelled by the matching name
                // from PrdTechnecialInfo, in T1 to T8 order.
                if (T1.Trim() != "")
                    _descriptionForList += "\r\n" + PrdTechnecialInfo.T1Name + ": " + T1;
                if (T2.Trim() != "")
                    _descriptionForList += "\r\n" + PrdTechnecialInfo.T2Name + ": " + T2;
                if (T3.Trim() != "")
                    _descriptionForList += "\r\n" + PrdTechnecialInfo.T3Name + ": " + T3;
                if (T4.Trim() != "")
                    _descriptionForList += "\r\n" + PrdTechnecialInfo.T4Name + ": " + T4;
                if (T5.Trim() != "")
                    _descriptionForList += "\r\n" + PrdTechnecialInfo.T5Name + ": " + T5;
                if (T6.Trim() != "")
                    _descriptionForList += "\r\n" + PrdTechnecialInfo.T6Name + ": " + T6;
                if (T7.Trim() != "")
                    _descriptionForList += "\r\n" + PrdTechnecialInfo.T7Name + ": " + T7;
                if (T8.Trim() != "")
                    _descriptionForList += "\r\n" + PrdTechnecialInfo.T8Name + ": " + T8;

                return _descriptionForList;
            }
        }

        public string AmountInList
        {
            get
            {
                // Shows the rounded Amount after a fixed label, with dots turned into slashes, so
                // 12.5 appears as 12/5.
                return " موجودی:" + this.Amount.ToString().Replace(".", "/");
            }
        }

        public string PriceInList
        {
            get
            {
                // Formats the first two sell prices with N0, meaning no decimals and
                // current-culture group separators; for example 12500 becomes 12,500 in an
                // invariant-style culture.
                return Sell1Title + ": " + Sell1.ToString("N0") + "   " + Sell2Title + ": " + Sell2.ToString("N0");
            }
        }

        public string PriceInListShort
        {
            get
            {
                return Sell1Title + ": " + Sell1.ToString("N0");
            }
        }

        public string WebImage
        {
            get
            {
                // Builds the image path from the cached login info without waiting; if the info or
                // its RelativePath is not available yet, it returns an empty string instead of a
                // partial path.
                if (!string.IsNullOrEmpty(this.Pic) && LoginInfo.Info != null && LoginInfo.Info.RelativePath != null)
                {
                    return LoginInfo.Info.RelativePath + "/products/" + this.Pic;
                }

                return "";
            }
        }

        /// <summary>
        /// Async form of WebImage that awaits LoginInfo.GetInfo instead of relying on a value
        /// already cached. With RelativePath "base" and Pic "a.jpg" it returns
        /// "base/products/a.jpg".
        /// </summary>
        public async Task<string> GetWebImageAsync()
        {
            if (!string.IsNullOrEmpty(this.Pic))
            {
                IXRIVAN.galtemex.IxriVan.UserInformation inf = await LoginInfo.GetInfo();
                if (inf != null && inf.RelativePath != null)
                {
                    return inf.RelativePath + "/products/" + this.Pic;
                }
                return "";

            }
            return "";
        }
        #endregion

        /// <summary>
        /// Returns the sell price for a zero-based level, where 0 is Sell1 and 7 is Sell8. A zero
        /// price falls back one level at a time; for example, at level 3 with Sell4 = 0, Sell3 = 0
        /// and Sell2 = 900, the result is 900.
        /// </summary>
        public decimal GetPriceForLevel(int level)
        {
            // Only levels 0 to 7 are accepted; anything else throws before any price is read.
            if (level < 0 || level > 7)
                throw new System.ArgumentNullException(nameof(level));

            decimal price;
            switch (level)
            {

                case 7:
                    price = Sell8;
                    break;
                case 6:
                    price = Sell7;
                    break;
                case 5:
                    price = Sell6;
                    break;
                case 4:
                    price = Sell5;
                    break;
                case 3:
                    price = Sell4;
                    break;
                case 2:
                    price = Sell3;
                    break;
                case 1:
                    price = Sell2;
                    break;
                default:
                    price = Sell1;
                    break;
            }

            // The recursion stops at level 0, so Sell1 is returned even when it is zero.
            if (price == decimal.Zero && level > 0)
            {
                return GetPriceForLevel(level - 1);
            }

            return price;
        }

        /// <summary>
        /// Translates the one-based enum (Level1 to Level8) into the zero-based int overload, so
        /// the zero-price fallback applies. None and unknown values use the site-wide default price
        /// instead.
        /// </summary>
        public decimal GetPriceForLevel(IXRIVAN.Enum.ProductPriceLevel level)
        {
            switch (level)
            {
                case IXRIVAN.Enum.ProductPriceLevel.None:
                    return GetDefaultPrice();
                case IXRIVAN.Enum.ProductPriceLevel.Level1:
                    return GetPriceForLevel(0);
                case IXRIVAN.Enum.ProductPriceLevel.Level2:
                    return GetPriceForLevel(1);
                case IXRIVAN.Enum.ProductPriceLevel.Level3:
                    return GetPriceForLevel(2);
                case IXRIVAN.Enum.ProductPriceLevel.Level4:
                    return GetPriceForLevel(3);
                case IXRIVAN.Enum.ProductPriceLevel.Level5:
                    return GetPriceForLevel(4);
                case IXRIVAN.Enum.ProductPriceLevel.Level6:
                    return GetPriceForLevel(5);
                case IXRIVAN.Enum.ProductPriceLevel.Level7:
                    return GetPriceForLevel(6);
                case IXRIVAN.Enum.ProductPriceLevel.Level8:
                    return GetPriceForLevel(7);
                default:
                    return GetDefaultPrice();
            }
        }

        /// <summary>
        /// Uses the customer's DefPrice as a one-based index straight into Sell1 to Sell8, with no
        /// fallback when that price is zero. An unknown customer (Id 0 or less), DefPrice 0 or any
        /// value outside 1 to 8 gets GetDefaultPrice.
        /// </summary>
        public decimal GetPriceForCustomer(int customerId)
        {
            ClsCustomerDetail detail = new ClsCustomerDetail(customerId);

            // ClsCustomerDetail is loaded from the id each call; an Id that is not positive is
            // treated as no matching customer.
            if (detail.Id <= 0)
                return GetDefaultPrice();

            switch (detail.DefPrice)
            {
                case 0:
                    return GetDefaultPrice();
                case 1:
                    return this.Sell1;
                case 2:
                    return this.Sell2;
                case 3:
                    return this.Sell3;
                case 4:
                    return this.Sell4;
                case 5:
                    return this.Sell5;
                case 6:
                    return this.Sell6;
                case 7:
                    return this.Sell7;
                case 8:
                    return this.Sell8;
                default:
                    return GetDefaultPrice();
            }
        }

        /// <summary>
        /// Net unit price after the customer's discount. For example, a price of 10000 with a 15
        /// percent discount gives 10000 * (1 - 0.15) = 8500. The customer record is loaded
        /// separately inside each of the two helper calls.
        /// </summary>
        public decimal GetDiscountedPriceForCustomer(int customerId)
        {
            return GetPriceForCustomer(customerId) * (decimal.One - (((decimal)GetDiscountPercentForCustomer(customerId)) / 100));
        }

        /// <summary>
        /// Picks a sell price from the PRDSite_DefPrice setting, read through SettingsCache, using
        /// a one-based level. Missing or non-numeric settings leave the parsed value at 0, which
        /// selects Sell1, as does any value outside 1 to 8.
        /// </summary>
        public decimal GetDefaultPrice()
        {
            try
            {


                int i = 0;
                // TryParse leaves i at 0 on failure, so a bad setting never throws here and the
                // default branch supplies Sell1.
                int.TryParse(IXRIVAN.Misc.SettingsCache.GetKey("PRDSite_DefPrice"), out i);

                switch (i)
                {
                    case 1:
                        return Sell1;
                    case 2:
                        return Sell2;
                    case 3:
                        return Sell3;
                    case 4:
                        return Sell4;
                    case 5:
                        return Sell5;
                    case 6:
                        return Sell6;
                    case 7:
                        return Sell7;
                    case 8:
                        return Sell8;
                    default:
                        return Sell1;

                }
            }
            catch (System.Exception ex)
            {
                // Any failure while reading the setting is logged and reported, and Sell1 is
                // returned so callers always get a price.
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
                return Sell1;
            }
        }

        /// <summary>
        /// Effective discount percentage, the product's DiscountPercent times the coefficient for
        /// the customer's price level. For example, DiscountPercent 10 with a level coefficient of
        /// 2 gives 20.
        /// </summary>
        public float GetDiscountPercentForCustomer(int customerId)
        {
            ClsCustomerDetail detail = new ClsCustomerDetail(customerId);

            // Without a matching customer, the site default level from PRDSite_DefPrice chooses
            // the coefficient; an unparsable setting gives level 0, whose coefficient is 1, so the
            // raw percentage is used.
            if (detail.Id <= 0)
            {
                int x;
                int.TryParse(IXRIVAN.Misc.SettingsCache.GetKey("PRDSite_DefPrice"), out x);
                return (GetDiscountCoeficient(x) * this.DiscountPercent);
            }

            switch (detail.DefPrice)
            {
                case 1:
                    return this.DiscountPercent * GetDiscountCoeficient(1);
                case 2:
                    return this.DiscountPercent * GetDiscountCoeficient(2);
                case 3:
                    return this.DiscountPercent * GetDiscountCoeficient(3);
                case 4:
                    return this.DiscountPercent * GetDiscountCoeficient(4);
                case 5:
                    return this.DiscountPercent * GetDiscountCoeficient(5);
                case 6:
                    return this.DiscountPercent * GetDiscountCoeficient(6);
                case 7:
                    return this.DiscountPercent * GetDiscountCoeficient(7);
                case 8:
                    return this.DiscountPercent * GetDiscountCoeficient(8);
                // DefPrice 0 or outside 1 to 8 returns the product's percentage unscaled.
                default:
                    return this.DiscountPercent;
            }
        }

        /// <summary>
        /// Discount amount per unit rather than the net price. For example, a 15 percent discount
        /// on 10000 gives 15 * 10000 / 100 = 1500, which is the difference
        /// GetDiscountedPriceForCustomer subtracts.
        /// </summary>
        public decimal GetDiscountForCustomer(int customerId)
        {
            return (decimal)GetDiscountPercentForCustomer(customerId) * GetPriceForCustomer(customerId) / 100;
        }

        /// <summary>
        /// Per-level discount multiplier from the settings Sell_Discount_001 to Sell_Discount_008.
        /// Levels outside 1 to 8 and empty or missing settings give 1, which leaves the discount as
        /// is.
        /// </summary>
        public static int GetDiscountCoeficient(int level)
        {
            string str;
            int result;
            switch (level)
            {
                case 1:
                    str = IXRIVAN.Misc.SettingsCache.GetKey("Sell_Discount_001");
                    if (string.IsNullOrEmpty(str))
                        return 1;
                    // A setting that is present but not an integer makes TryParse leave result at
                    // 0, so the coefficient becomes 0 and the computed discount becomes 0.
                    int.TryParse(str, out result);
                    return result;
                case 2:
                    str = IXRIVAN.Misc.SettingsCache.GetKey("Sell_Discount_002");
                    if (string.IsNullOrEmpty(str))
                        return 1;
                    int.TryParse(str, out result);
                    return result;
                case 3:
                    str = IXRIVAN.Misc.SettingsCache.GetKey("Sell_Discount_003");
                    if (string.IsNullOrEmpty(str))
                        return 1;
                    int.TryParse(str, out result);
                    return result;
                case 4:
                    str = IXRIVAN.Misc.SettingsCache.GetKey("Sell_Discount_004");
                    if (string.IsNullOrEmpty(str))
                        return 1;
                    int.TryParse(str, out result);
                    return result;
                case 5:
                    str = IXRIVAN.Misc.SettingsCache.GetKey("Sell_Discount_005");
                    if (string.IsNullOrEmpty(str))
                        return 1;
                    int.TryParse(str, out result);
                    return result;
                case 6:
                    str = IXRIVAN.Misc.SettingsCache.GetKey("Sell_Discount_006");
                    if (string.IsNullOrEmpty(str))
                        return 1;
                    int.TryParse(str, out result);
                    return result;
                case 7:
                    str = IXRIVAN.Misc.SettingsCache.GetKey("Sell_Discount_007");
                    if (string.IsNullOrEmpty(str))
                        return 1;
                    int.TryParse(str, out result);
                    return result;
                case 8:
                    str = IXRIVAN.Misc.SettingsCache.GetKey("Sell_Discount_008");
                    if (string.IsNullOrEmpty(str))
                        return 1;
                    int.TryParse(str, out result);
                    return result;
                default:
                    return 1;
            }
        }

        // Get and Save
        public static List<IXRIVAN.galtemex.Products.webProducts> GetAll_Web()
        {
            // Copies every product returned by GetAll, so it is already filtered to active and
            // permitted items, into the web-service product type field by field.
            List<IXRIVAN.galtemex.Products.webProducts> result = new List<galtemex.Products.webProducts>();

            foreach (var item in GetAll())
            {
                IXRIVAN.galtemex.Products.webProducts prd = new galtemex.Products.webProducts
                {
                    Id = item.Id,
                    IdProduct = item.IdProducts,
                    Vahed = item.Vahed,
                    name = item.Name,
                    Description = item.Description,
                    IdGroup = item.IdGroup,
                    Status =  item.Status,
                    Buy1 = item.Buy1,
                    Buy2 = item.Buy2,
                    Buy3 = item.Buy3,
                    Sell1 = item.Sell1,
                    Sell2 = item.Sell2,
                    Sell3 = item.Sell3,
                    Sell4 = item.Sell4,
                    Sell5 = item.Sell5,
                    Sell6 = item.Sell6,
                    Sell7 = item.Sell7,
                    Sell8 = item.Sell8,
                    Pic = item.Pic,
                    modified = item.Modified,
                    H = item.H,
                    W = item.W,
                    Weight = item.Weight,
                    T1 = item.T1,
                    T2 = item.T2,
                    T3 = item.T3,
                    T4 = item.T4,
                    T5 = item.T5,
                    T6 = item.T6,
                    T7 = item.T7,
                    T8 = item.T8,
                    Mojodi = item.Mojodi,
                    BazaryabPercent = item.BazaryabPercent,
                    DiscountPercent = item.DiscountPercent,
                    VahedName = item.VahedName,
                    GroupName = item.GroupName,
                    Amount = item.Amount,

                    V2ID = item.V2Id,
                    V2Name = item.V2Name
                };
                // V2QT is assigned after the initializer, but it ends up with the same value as an
                // entry inside it would.
                prd.V2QT = item.V2Qt;

                result.Add(prd);
            }

            return result;
        }


        /// <summary>
        /// Reads every row whose statuse text equals true.ToString(), which is the same text Save
        /// writes for an active product, then applies ApplyPermissions. Any exception is logged and
        /// reported, and an empty list is returned.
        /// </summary>
        public static List<ClsProducts> GetAll()
        {
            try
            {
                List<ClsProducts> result;
                // The filter compares text because statuse is a VARCHAR column that Save fills
                // with the bool's ToString output.
                ICursor cr = Database.GetRecordCursor("Select ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,Amount,V2ID,V2Name,V2QT,IsSpecial from " + TableName + " WHERE statuse='" + true.ToString() + "'");

                if (cr != null && cr.Count > 0)
                {
                    // Capacity is preset to the row count; the do-while loop reads the first row
                    // before calling MoveToNext, so it adds exactly one product per row.
                    result = new List<ClsProducts>(cr.Count);

                    cr.MoveToFirst();

                    do
                    {
                        result.Add(new ClsProducts(cr));
                    } while (cr.MoveToNext());
                }
                else
                {
                    result = new List<ClsProducts>();
                }

                // The cursor is released before permissions are applied, so ApplyPermissions works
                // only on the in-memory list.
                if (cr != null)
                {
                    cr.Close();
                    cr.Dispose();
                }

                return ApplyPermissions(result);
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
                return new List<ClsProducts>();
            }
        }

        /// <summary>
        /// Finds a product by its code; Escape doubles single quotes so a code such as A'1 still
        /// forms a valid literal. Only the first matching row is loaded.
        /// </summary>
        private void LoadData(string code)
        {
            ICursor cr = Database.GetRecordCursor("Select ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,Amount,V2ID,V2Name,V2QT,IsSpecial from " + TableName + " where ID_PRODUCTS='" + Escape(code) + "'");
            if (cr != null && cr.Count > 0)
            {
                cr.MoveToFirst();
                LoadData(cr);
            }
            if (cr != null)
            {
                cr.Close();
                cr.Dispose();
            }
        }

        /// <summary>
        /// Reads the cursor's current row by position, so it depends on the column order of the
        /// SELECT lists and of CreateTableQuery. Text columns are parsed into numbers and bools. If
        /// any parse throws, the fields set before it keep their new values, the rest keep their
        /// defaults, and the error is logged and reported rather than rethrown.
        /// </summary>
        private void LoadData(ICursor cr)
        {
            try
            {
                if (cr == null)
                    return;

                // Positions 0 to 40 follow the SELECT list exactly; inserting a column anywhere in
                // the middle would shift every later index.
                Id = cr.GetInt(0);
                IdProducts = cr.GetString(1);
                Vahed = cr.GetShort(2);
                Name = cr.GetString(3);
                Description = cr.GetString(4);
                IdGroup = cr.GetShort(5);
                // bool.Parse accepts "True" or "False" in any letter case, which is the form Save
                // writes for Status and IsSpecial.
                Status = bool.Parse( cr.GetString(6));
                Buy1 = decimal.Parse(cr.GetString(7));
                Buy2 = decimal.Parse(cr.GetString(8));
                Buy3 = decimal.Parse(cr.GetString(9));
                Sell1 = decimal.Parse(cr.GetString(10));
                Sell2 = decimal.Parse(cr.GetString(11));
                Sell3 = decimal.Parse(cr.GetString(12));
                Sell4 = decimal.Parse(cr.GetString(13));
                Sell5 = decimal.Parse(cr.GetString(14));
                Sell6 = decimal.Parse(cr.GetString(15));
                Sell7 = decimal.Parse(cr.GetString(16));
                Sell8 = decimal.Parse(cr.GetString(17));
                Pic = cr.GetString(18);
                DateTime modified;
                // A date that does not parse leaves modified at DateTime.MinValue instead of
                // throwing.
                DateTime.TryParse(cr.GetString(19), out modified);
                Modified = modified;
                H = float.Parse(cr.GetString(20));
                W = float.Parse(cr.GetString(21));
                Weight = float.Parse(cr.GetString(22));
                T1 = cr.GetString(23);
                T2 = cr.GetString(24);
                T3 = cr.GetString(25);
                T4 = cr.GetString(26);
                T5 = cr.GetString(27);
                T6 = cr.GetString(28);
                T7 = cr.GetString(29);
                T8 = cr.GetString(30);
                Mojodi = short.Parse(cr.GetString(31));
                BazaryabPercent = float.Parse(cr.GetString(32));
                DiscountPercent = float.Parse(cr.GetString(33));
                VahedName = cr.GetString(34);
                GroupName = cr.GetString(35);

                // Amount is tried first with the invariant culture, which expects a dot as the
                // decimal separator, and then with the current culture. Text written under either
                // convention therefore still loads.
                try
                {
                    _amount = float.Parse(cr.GetString(36), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    _amount = float.Parse(cr.GetString(36));
                }

                V2Id = cr.GetShort(37);
                V2Name = cr.GetString(38);
                V2Qt = float.Parse(cr.GetString(39));

                IsSpecial = bool.Parse(cr.GetString(40));
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Upserts the product. INSERT OR REPLACE keyed on the ID primary key overwrites any
        /// existing row with the same Id, so saving an Id 0 product repeatedly keeps a single row.
        /// It returns false after logging and reporting any database error.
        /// </summary>
        public bool Save()
        {
            try
            {
                // Every value is inserted as quoted text: numbers and dates use current-culture
                // ToString, bools become "True" or "False", and the text fields pass through
                // Escape. Amount is the rounded property value, not the raw backing field.
                Database.ExecuteQuery("INSERT OR REPLACE INTO " + TableName + " (" +
                                                "ID,ID_PRODUCTS,Vahed,name,description,ID_GROUP,statuse,buy1,buy2,buy3,sell1,sell2,sell3,sell4,sell5,sell6,sell7,sell8,pic,modified,H,W,Weight,T1,T2,T3,T4,T5,T6,T7,T8,Mojodi,BAZARYABPERCENT,Discount_Percent,VahedName,GroupName,Amount,V2ID,V2Name,V2QT,IsSpecial" +
                                                ") values('" + Id + "','" + Escape(IdProducts) + "','" + Vahed + "','" + Escape(Name) + "','" + Escape(Description) +
                                                "','" + IdGroup + "','" + Status + "','" + Buy1 + "','" + Buy2 + "','" + Buy3 + "','" + Sell1 + "','" + Sell2 + "'" +
                                                ",'" + Sell3 + "','" + Sell4 + "','" + Sell5 + "','" + Sell6 + "','" + Sell7 + "','" + Sell8 + "','" +
                                                Escape(Pic) + "','" + Modified + "','" + H + "','" + W + "','" + Weight + "','" + Escape(T1) + "'" +
                                                ",'" + Escape(T2) + "','" + Escape(T3) + "','" + Escape(T4) + "','" + Escape(T5) + "','" + Escape(T6) + "','" + Escape(T7) + "','" + Escape(T8) + "','" + Mojodi + "','" + BazaryabPercent + "','" + DiscountPercent + "','" + Escape(VahedName) + "','" + Escape(GroupName) + "','" + Amount + "','" +
                                                V2Id + "','" + Escape(V2Name) + "','" + V2Qt + "','" + IsSpecial + "'" +
                                                ")");
                return true;
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside SQL string literals; for example O'Neil becomes
        /// O''Neil. A null input stays null, and concatenating null into the query adds nothing.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Filters
        /// <summary>
        /// Uses SELECT *, so the table's physical column order must match the positions read by
        /// LoadData(ICursor); CreateTableQuery defines it in that order.
        /// </summary>
        private const string getByFilter = "SELECT * FROM " + TableName + " WHERE {0}";

        /// <summary>
        /// Search over active products. The text is split on whitespace into distinct words, each
        /// word must match at least one column enabled in filters, and groupId above 0 limits
        /// results to that group and its descendants. The result then goes through
        /// ApplyPermissions.
        /// </summary>
        public static List<ClsProducts> GetAllByFilter(string query, bool[] filters, int groupId)
        {
            List<ClsProducts> result;

            // Longer words come first only to fix the order of the AND clauses; the set of matched
            // rows does not depend on it. Repeated words are dropped, so "bolt bolt" adds a single
            // clause.
            List<string> queries = query.Split().Distinct().OrderByDescending(x => x.Length).ToList();

            string st = "";
            // The opening parenthesis wraps all word clauses together with the status and group
            // conditions, and it is closed after BuildQueryForGroup. For example, "red bolt" with
            // only the name flag set becomes ((name like '%bolt%') AND (name like '%red%') AND
            // [statuse]='True').
            st += "(" + BuildFilterQueryForSingleWord(queries[0], filters);

            if (queries.Count > 1)
            {
                for (int i = 1; i < queries.Count; i++)
                {
                    st += " AND " + BuildFilterQueryForSingleWord(queries[i], filters);
                }
            }

            // Restricts results to active products, using the same text comparison as GetAll.
            st += " AND [statuse]='" + true.ToString() + "'";

            // Adds the group condition, or nothing when groupId is 0 or less.
            st += BuildQueryForGroup(groupId);

            st += ")";

            // Unlike GetAll, this has no try/catch, so a database failure here reaches the caller.
            ICursor cr = Database.GetRecordCursor(string.Format(getByFilter, st));
            if (cr != null && cr.Count > 0)
            {
                result = new List<ClsProducts>(cr.Count);

                cr.MoveToFirst();

                do
                {
                    result.Add(new ClsProducts(cr));
                } while (cr.MoveToNext());
            }
            else
            {
                result = new List<ClsProducts>();
            }
            if (cr != null)
            {
                cr.Close();
                cr.Dispose();
            }
            return ApplyPermissions(result);
        }

        /// <summary>
        /// Trims a product list in three stages and logs the count after each one. First, when
        /// Dastrasi_KalaBekhosos is false, special items and items in special groups are dropped.
        /// Next, when JustStocked is set, only positive stock is kept. Last, when an access list
        /// exists, only its groups are kept. On error it logs and returns an empty list.
        /// </summary>
        private static List<ClsProducts> ApplyPermissions(List<ClsProducts> prods)
        {
            try
            {
                int beforCount = prods.Count;
                // This is an inner join with the cached product groups, so a product whose IdGroup
                // has no cached group is also removed at this stage.
                if (!Information.Dastrasi_KalaBekhosos)
                {
                    prods = (from e in prods
                             join grp in IXRIVAN.DAL.Cache.ProductGroups on e.IdGroup equals grp.Id
                             where grp.IsSpecial == false && e.IsSpecial == false
                             select e).ToList();
                }

                int afterGroupSharp = prods.Count;
                // Uses the rounded Amount, so a stock of 0.0004 rounds to 0 and is filtered out.
                if (Information.JustStocked)
                {
                    prods = prods.Where(x => x.Amount > 0).ToList();
                }

                int afterJustStocked = prods.Count;
                //Get comm permissions
                List<int> prdGroups = Information.GetProductAccess();
                // A null or empty access list means no group restriction at all, rather than no
                // access.
                if (prdGroups != null && prdGroups.Count > 0)
                {
                    prods = prods.Join(prdGroups, x => x.IdGroup, y => y, (x, y) => x).ToList();
                }

                int afterAllPermissions = prods.Count;

                // The counts are logged on every call; when everything is filtered out, the log
                // entry also carries the serialized starting count.
                if (afterAllPermissions == 0)
                {
                    Loger.StartLog(new System.Exception(), "From product ApplyPermission. beforeCount is: " + beforCount + " afterGroupSharp is: " + afterGroupSharp + " afterJustStocked is: " + afterJustStocked + " afterAllPermissions is: " + afterAllPermissions + "\n" + Newtonsoft.Json.JsonConvert.SerializeObject(beforCount));
                }
                else
                    Loger.StartLog(new System.Exception(), "From product ApplyPermission. beforeCount is: " + beforCount + " afterGroupSharp is: " + afterGroupSharp + " afterJustStocked is: " + afterJustStocked + " afterAllPermissions is: " + afterAllPermissions);

                return prods;
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                return new List<ClsProducts>();
            }
        }

        /// <summary>
        /// Builds one parenthesized OR clause for a single word across the enabled columns. Flag
        /// index 0 is name, 1 is the product code, 2 is description, and 3 to 10 are T1 to T8;
        /// indexes beyond 10 add nothing. Every match is a substring LIKE with % on both sides.
        /// </summary>
        private static string BuildFilterQueryForSingleWord(string query, bool[] filters)
        {
            // The word is escaped once here, so every column condition below uses the
            // quote-doubled form.
            query = Escape(query);
            bool firstFilterAdded = false;
            string st = "(";
            for (int i = 0; i < filters.Length; i++)
            {
                // The first enabled flag starts the clause without OR, and each later enabled flag
                // adds " OR ...". With flags {true, false, true} and word x this yields (name like
                // '%x%' OR description like '%x%').
                if (!firstFilterAdded && filters[i])
                {
                    if (i == 0)
                        st += "name like '%" + query + "%'"; //name
                    else if (i == 1)
                        st += "ID_PRODUCTS like '%" + query + "%'"; //code
                    else if (i == 2)
                        st += "description like '%" + query + "%'"; //description
                    else if (i == 3)
                        st += "T1 like '%" + query + "%'";
                    else if (i == 4)
                        st += "T2 like '%" + query + "%'";
                    else if (i == 5)
                        st += "T3 like '%" + query + "%'";
                    else if (i == 6)
                        st += "T4 like '%" + query + "%'";
                    else if (i == 7)
                        st += "T5 like '%" + query + "%'";
                    else if (i == 8)
                        st += "T6 like '%" + query + "%'";
                    else if (i == 9)
                        st += "T7 like '%" + query + "%'";
                    else if (i == 10)
                        st += "T8 like '%" + query + "%'";
                    firstFilterAdded = true;
                }
                else if (firstFilterAdded && filters[i])
                {
                    if (i == 0)
                        st += " OR name like '%" + query + "%'"; //name
                    else if (i == 1)
                        st += " OR ID_PRODUCTS like '%" + query + "%'"; //code
                    else if (i == 2)
                        st += " OR description like '%" + query + "%'"; //description
                    else if (i == 3)
                        st += " OR T1 like '%" + query + "%'";
                    else if (i == 4)
                        st += " OR T2 like '%" + query + "%'";
                    else if (i == 5)
                        st += " OR T3 like '%" + query + "%'";
                    else if (i == 6)
                        st += " OR T4 like '%" + query + "%'";
                    else if (i == 7)
                        st += " OR T5 like '%" + query + "%'";
                    else if (i == 8)
                        st += " OR T6 like '%" + query + "%'";
                    else if (i == 9)
                        st += " OR T7 like '%" + query + "%'";
                    else if (i == 10)
                        st += " OR T8 like '%" + query + "%'";
                }
            }
            st += ")";
            return st;
        }

        /// <summary>
        /// Returns an extra AND condition listing the group and all of its descendants, or an empty
        /// string when groupId is 0 or less so that the search is not limited by group.
        /// </summary>
        private static string BuildQueryForGroup(int groupId)
        {
            string query = " AND [ID_GROUP] in ({0})";

            if (groupId <= 0)
                return "";

            var st = "";

            try
            {
                // First throws when the group id is not in the cache; the catch then logs it and
                // st stays empty, so the in-list ends up with no ids.
                var items = Cache.ProductGroups.First(x => x.Id == groupId).GetChildsAndSelf().Select(x => x.Id);

                if (items.Any())
                {
                    foreach (var item in items)
                    {
                        st += item + ",";
                    }

                    // Removes the trailing comma; for group 5 with children 7 and 9 the result is
                    // " AND [ID_GROUP] in (5,7,9)".
                    st = st.Remove(st.Length - 1, 1);
                }
            }
            catch (System.Exception ex)
            {
                Loger.StartLog(ex);
                Firebase.Crash.FirebaseCrash.Report(ex);
            }

            query = string.Format(query, st);


            return query;
        }
        #endregion

        #region Bulk
        /// <summary>
        /// Hands the whole batch to Database.SaveProducts and returns its result; it does not go
        /// through the per-item Save.
        /// </summary>
        public static bool BulkSave(IEnumerable<ClsProducts> products)
        {
            return Database.SaveProducts(products);
        }
        #endregion

        /// <summary>
        /// Returns true as soon as any group in the sequence has this product's IdGroup; an empty
        /// sequence gives false.
        /// </summary>
        public bool IsInGroup(IEnumerable<ClsPrdGroup> group)
        {
            foreach (var item in group)
            {
                if (item.Id == IdGroup)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the IdProduct as a number
        /// </summary>
        public int GetIdProduct()
        {
            // An empty code, a code that is not numeric, or a value outside the int range all
            // return 0 instead of throwing.
            try
            {
                if(!string.IsNullOrEmpty(this.IdProducts))
                {
                    return int.Parse(this.IdProducts);
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Gives the same answer as IsInGroup but first collects every id into a list instead of
        /// stopping at the first match.
        /// </summary>
        public bool IsWithinGroupList(IEnumerable<ClsPrdGroup> groups)
        {
            return groups.Select(x => x.Id).ToList().Contains(this.IdGroup);
        }
    }
}
