/*
 * Supplies the display labels for the eight technical fields T1 to T8 that
 * CLSProducts.DescriptionForList prints. Each label is read from its PRD32_N_Name setting through
 * CLSSetting and kept in a static field once it is non-blank; a blank setting yields a numbered
 * built-in fallback label.
 */
namespace IXRIVAN.DAL
{
    public class PRDTechnecialInfo
    {
        /// <summary>
        /// These start empty rather than null so the getters can Trim them before the first read.
        /// Because a blank value never counts as cached, a missing setting is queried from
        /// CLSSetting again on every access, unlike the Sell titles in CLSProducts, which are read
        /// once.
        /// </summary>
        private static string _T1Name = "";
        private static string _T2Name = "";
        private static string _T3Name = "";
        private static string _T4Name = "";
        private static string _T5Name = "";
        private static string _T6Name = "";
        private static string _T7Name = "";
        private static string _T8Name = "";
        public static string T1Name
        {
            get
            {
                // A non-blank value is returned as stored, untrimmed; Trim is used only for the
                // blank check.
                if (_T1Name.Trim() != "")
                    return _T1Name;
                _T1Name = new CLSSetting("PRD32_1_Name").Value;
                if (_T1Name.Trim() == "")
                    return "مشخصه فنی1";
                else
                    return _T1Name;
            }
        }


        /// <summary>
        /// T2Name to T8Name follow the T1Name pattern with setting keys PRD32_2_Name to
        /// PRD32_8_Name and their own numbered fallbacks.
        /// </summary>
        public static string T2Name
        {
            get
            {
                if (_T2Name.Trim() != "")
                    return _T2Name;
                _T2Name = new CLSSetting("PRD32_2_Name").Value;
                if (_T2Name.Trim() == "")
                    return "مشخصه فنی2";
                else
                    return _T2Name;
            }
        }

        public static string T3Name
        {
            get
            {
                if (_T3Name.Trim() != "")
                    return _T3Name;
                _T3Name = new CLSSetting("PRD32_3_Name").Value;
                if (_T3Name.Trim() == "")
                    return "مشخصه فنی3";
                else
                    return _T3Name;
            }
        }

        public static string T4Name
        {
            get
            {
                if (_T4Name.Trim() != "")
                    return _T4Name;
                _T4Name = new CLSSetting("PRD32_4_Name").Value;
                if (_T4Name.Trim() == "")
                    return "مشخصه فنی4";
                else
                    return _T4Name;
            }
        }

        public static string T5Name
        {
            get
            {
                if (_T5Name.Trim() != "")
                    return _T5Name;
                _T5Name = new CLSSetting("PRD32_5_Name").Value;
                if (_T5Name.Trim() == "")
                    return "مشخصه فنی5";
                else
                    return _T5Name;
            }
        }

        public static string T6Name
        {
            get
            {
                if (_T6Name.Trim() != "")
                    return _T6Name;
                _T6Name = new CLSSetting("PRD32_6_Name").Value;
                if (_T6Name.Trim() == "")
                    return "مشخصه فنی6";
                else
                    return _T6Name;
            }
        }

        public static string T7Name
        {
            get
            {
                if (_T7Name.Trim() != "")
                    return _T7Name;
                _T7Name = new CLSSetting("PRD32_7_Name").Value;
                if (_T7Name.Trim() == "")
                    return "مشخصه فنی7";
                else
                    return _T7Name;
            }
        }

        public static string T8Name
        {
            get
            {
                if (_T8Name.Trim() != "")
                    return _T8Name;
                _T8Name = new CLSSetting("PRD32_8_Name").Value;
                if (_T8Name.Trim() == "")
                    return "مشخصه فنی8";
                else
                    return _T8Name;
            }
        }
    }
}
