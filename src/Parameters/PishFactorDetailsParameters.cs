/*
 * Keys for passing order detail fields. The first six share the PishFactorDets_ prefix, so these
 * keys must be matched by full string, not by constant name.
 */
namespace IXRIVAN.Parameters
{
    internal static class PishFactorDetailsParameters
    {
        public const string PrdId = "PishFactorDets_PRDID";
        public const string Qt = "PishFactorDets_QT";
        public const string UnitPrice = "PishFactorDets_UnitPrice";
        public const string Discount = "PishFactorDets_Discount";
        public const string Description = "PishFactorDets_Description";
        public const string DptId = "PishFactorDets_DPTID";
        /// <summary>
        /// These three keys use the shorter PishFactor_ prefix, not PishFactorDets_, despite
        /// sitting among the detail keys.
        /// </summary>
        public const string OrderId = "PishFactor_ID";
        public const string Qt2 = "PishFactor_QT2";
        public const string VId = "PishFactor_VID";
        /// <summary>
        /// The last two keys carry no prefix at all.
        /// </summary>
        public const string FactorType = "FactorType";
        public const string PishFactorCls = "PishFactorCls";
    }
}
