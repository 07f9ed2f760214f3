/*
 * Keys for passing payment data between screens; each constant's string equals its own name.
 */
namespace IXRIVAN.Parameters
{
    public static class Payment
    {
        public const string PaymentCLS = "PaymentCLS";
        public const string PaymentID = "PaymentID";
        /// <summary>
        /// The item keys hold exactly the same strings as those in Reception, so a value stored
        /// under Payment.ItemPrice is read back by Reception.ItemPrice.
        /// </summary>
        public const string ItemDateM = "ItemDateM";
        public const string ItemPrice = "ItemPrice";
        public const string ItemDescription = "ItemDescription";
        public const string ItemHID = "ItemHID";
        public const string ItemNumber = "ItemNumber";
        public const string ItemBankName = "ItemBankName";
        public const string ItemHesabNO = "ItemHesabNO";
        public const string ItemPoshtNomreh = "ItemPoshtNomreh";
        public const string ItemPersonal = "ItemPersonal";
        public const string StartFromFactor = "StartFromFactor";
    }
}
