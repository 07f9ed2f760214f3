/*
 * Key strings for stored settings: which fields a search covers, factor settings and list sort
 * choices. Each string is the constant name with a lowercase first letter. Changing any string
 * leaves values saved under the old key unreachable.
 */
namespace IXRIVAN.Parameters
{
    internal static class SharedPrefs
    {
        /// <summary>
        /// Product search keys cover code, name and description, plus eight fields T1 to T8, one
        /// key per field.
        /// </summary>
        public const string SearchProductsForCode = "searchProductsForCode";
        public const string SearchProductsForName = "searchProductsForName";
        public const string SearchProductsForDescription = "searchProductsForDescription";
        public const string SearchProductsForT1 = "searchProductsForT1";
        public const string SearchProductsForT2 = "searchProductsForT2";
        public const string SearchProductsForT3 = "searchProductsForT3";
        public const string SearchProductsForT4 = "searchProductsForT4";
        public const string SearchProductsForT5 = "searchProductsForT5";
        public const string SearchProductsForT6 = "searchProductsForT6";
        public const string SearchProductsForT7 = "searchProductsForT7";
        public const string SearchProductsForT8 = "searchProductsForT8";
        /// <summary>
        /// Customer search keys, one per customer field, including two phones, two mobiles, two
        /// addresses, fax and zip.
        /// </summary>
        public const string SearchCustomersForCode = "searchCustomersForCode";
        public const string SearchCustomersForName = "searchCustomersForName";
        public const string SearchCustomersForSureName = "searchCustomersForSureName";
        public const string SearchCustomersForTel1 = "searchCustomersForTel1";
        public const string SearchCustomersForTel2 = "searchCustomersForTel2";
        public const string SearchCustomersForMob1 = "searchCustomersForMob1";
        public const string SearchCustomersForMob2 = "searchCustomersForMob2";
        public const string SearchCustomersForAdd1 = "searchCustomersForAdd1";
        public const string SearchCustomersForAdd2 = "searchCustomersForAdd2";
        public const string SearchCustomersForFax = "searchCustomersForFax";
        public const string SearchCustomersForZip = "searchCustomersForZip";
        public const string SearchCustomersForDescription = "searchCustomersForDescription";
        /// <summary>
        /// Three keys for the first, second and third FactorIncDec settings.
        /// </summary>
        public const string FactorIncDecFirst = "factorIncDecFirst";
        public const string FactorIncDecSecond = "factorIncDecSecond";
        public const string FactorIncDecThird = "factorIncDecThird";
        /// <summary>
        /// Stored sort choices, one key each for the customer and product lists.
        /// </summary>
        public const string CustomerSort = "customerSort";
        public const string ProductSort = "productSort";
    }
}
