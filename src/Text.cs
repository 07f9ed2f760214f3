namespace IXRIVAN
{
    public static class Text
    {
        /// <summary>
        /// The current culture's decimal separator, for parsing typed numbers.
        /// </summary>
        public static string DecimalPoint => System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        /// <summary>
        /// یکسان سازی حروف عربی و ارقام با حروف و ارقام فارسی برای جستجو و ذخیره
        /// </summary>
        public static string FixString(this string value)
        {
            if (value == null)
            {
                return null;
            }
            var chars = value.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                switch (chars[i])
                {
                    case 'ي': chars[i] = 'ی'; break;
                    case 'ى': chars[i] = 'ی'; break;
                    case 'ك': chars[i] = 'ک'; break;
                    default:
                        if (chars[i] >= '٠' && chars[i] <= '٩')
                            chars[i] = (char)('۰' + (chars[i] - '٠'));
                        break;
                }
            }
            return new string(chars);
        }
    }
}
