/*
 * Keys for passing reception data between screens. ReceptionCls and ReceptionId hold strings whose
 * capitalization differs from their names, so lookups must use the constants.
 */
namespace IXRIVAN.Parameters
{
    public static class Reception
    {
        public const string ReceptionCls = "ReceptionCLS";
        public const string ReceptionId = "ReceptionID";
        /// <summary>
        /// The item keys repeat Payment's strings exactly, so a value stored under one class's key
        /// is read back under the other's.
        /// </summary>
        public const string ItemDateM = "ItemDateM";
        public const string ItemPrice = "ItemPrice";
        public const string ItemDescription = "ItemDescription";
        public const string ItemHId = "ItemHID";
        public const string ItemNumber = "ItemNumber";
        public const string ItemBankName = "ItemBankName";
        public const string ItemHesabNo = "ItemHesabNO";
        public const string ItemPoshtNomreh = "ItemPoshtNomreh";
        public const string ItemPersonal = "ItemPersonal";
        public const string StartFromFactor = "StartFromFactor";
    }
}
