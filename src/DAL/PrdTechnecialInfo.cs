/*
 * Supplies display names for eight product technical attributes. Each name is read from a stored
 * setting on first use and kept in a static field. When a setting is blank, a fixed numbered
 * fallback label is returned instead. The eight properties are independent and need no call order.
 */
using IXRIVAN.DAL;

namespace IXRIVAN.DAL
{
    public static class PrdTechnecialInfo
    {
        /// <summary>
        /// Each field caches one property's setting value; an empty or whitespace-only value means
        /// the setting has not been loaded yet or was blank.
        /// </summary>
        static string _t1Name = "";
        static string _t2Name = "";
        static string _t3Name = "";
        static string _t4Name = "";
        static string _t5Name = "";
        static string _t6Name = "";
        static string _t7Name = "";
        static string _t8Name = "";

        public static string T1Name
        {
            get
            {
                // A non-blank cached value is returned straight away, so the setting is read once
                // per process when it holds text.
                if (_t1Name.Trim() != "")
                { return _t1Name; }

                // The raw setting value is stored in the cache before the blank check, so a
                // whitespace-only value such as "  " is cached but still treated as blank.
                _t1Name = new ClsSetting("PRD32_1_Name").Value;

                // The fallback label is returned without being cached, so a blank setting is read
                // again on every access until it gets a value.
                if (_t1Name.Trim() == "")
                { return "مشخصه فنی1"; }
                else { return _t1Name; }
            }
        }

        /// <summary>
        /// The same read, cache and fallback steps as T1Name, using the setting key for index 2.
        /// </summary>
        public static string T2Name
        {
            get
            {
                if (_t2Name.Trim() != "")
                { return _t2Name; }

                _t2Name = new ClsSetting("PRD32_2_Name").Value;
                if (_t2Name.Trim() == "")
                { return "مشخصه فنی2"; }
                else { return _t2Name; }
            }
        }

        public static string T3Name
        {
            get
            {
                if (_t3Name.Trim() != "")
                { return _t3Name; }

                _t3Name = new ClsSetting("PRD32_3_Name").Value;
                if (_t3Name.Trim() == "")
                { return "مشخصه فنی3"; }
                else { return _t3Name; }
            }
        }

        public static string T4Name
        {
            get
            {
                if (_t4Name.Trim() != "")
                { return _t4Name; }

                _t4Name = new ClsSetting("PRD32_4_Name").Value;
                if (_t4Name.Trim() == "")
                { return "مشخصه فنی4"; }
                else { return _t4Name; }
            }
        }

        public static string T5Name
        {
            get
            {
                if (_t5Name.Trim() != "")
                { return _t5Name; }

                _t5Name = new ClsSetting("PRD32_5_Name").Value;
                if (_t5Name.Trim() == "")
                { return "مشخصه فنی5"; }
                else { return _t5Name; }
            }
        }

        public static string T6Name
        {
            get
            {
                if (_t6Name.Trim() != "")
                { return _t6Name; }

                _t6Name = new ClsSetting("PRD32_6_Name").Value;
                if (_t6Name.Trim() == "")
                { return "مشخصه فنی6"; }
                else { return _t6Name; }
            }
        }

        public static string T7Name
        {
            get
            {
                if (_t7Name.Trim() != "")
                { return _t7Name; }

                _t7Name = new ClsSetting("PRD32_7_Name").Value;
                if (_t7Name.Trim() == "")
                { return "مشخصه فنی7"; }
                else { return _t7Name; }
            }
        }

        /// <summary>
        /// The last of the eight properties; its setting key and fallback label use index 8.
        /// </summary>
        public static string T8Name
        {
            get
            {
                if (_t8Name.Trim() != "")
                { return _t8Name; }

                _t8Name = new ClsSetting("PRD32_8_Name").Value;
                if (_t8Name.Trim() == "")
                { return "مشخصه فنی8"; }
                else { return _t8Name; }
            }
        }
    }
}
