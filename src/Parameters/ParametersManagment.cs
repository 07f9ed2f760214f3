using System;

namespace IXRIVAN.Parameters
{
    /// <summary>
    /// Reads intent extras (passed as text) back into values; text that is missing or does not
    /// parse gives the caller's default.
    /// </summary>
    public static class ParametersManagment
    {
        public static int Parameter2int(this string value, int defaultValue = 0)
        {
            int result;
            return int.TryParse(value, out result) ? result : defaultValue;
        }

        public static string Parameter2String(this string value, string defaultValue)
        {
            return value ?? defaultValue;
        }

        public static decimal Parameter2Decimapl(string value, decimal defaultValue)
        {
            decimal result;
            return decimal.TryParse(value, out result) ? result : defaultValue;
        }

        public static decimal Parameter2Decimal(this string value, decimal defaultValue = 0)
        {
            decimal result;
            return decimal.TryParse(value, out result) ? result : defaultValue;
        }

        public static float Parameter2float(this string value, float defaultValue = 0)
        {
            float result;
            return float.TryParse(value, out result) ? result : defaultValue;
        }

        public static DateTime Parameter2Date(string value, DateTime defaultValue)
        {
            DateTime result;
            return DateTime.TryParse(value, out result) ? result : defaultValue;
        }
    }
}
