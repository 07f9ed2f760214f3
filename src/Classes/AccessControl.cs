/*
 * Answers per-user access checks for a State value by reading each answer once through ClsSetting
 * and keeping it in a static in-memory list. GetValue builds a key with AcessName and looks in the
 * list first. On a miss it reads the setting, caches it and parses it, and an empty stored value
 * counts as allowed.
 */
using IXRIVAN.DAL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRIVAN.Classes
{
    public static class AccessControl
    {
        /// <summary>
        /// This cache is shared by all callers, and nothing in this class removes entries, so a
        /// value read once is reused for the life of the process.
        /// </summary>
        static List<clsAccess> LST = new List<clsAccess>();
        public class clsAccess
        {
            public string Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                }
            }

            public string Val
            {
                get
                {
                    return _Val;
                }
                set
                {
                    _Val = value;
                }
            }
            private string _Name = "";
            private string _Val = "";
        }
        /// <summary>
        /// Builds the key from the State's integer value and the logged-in user's account id; for
        /// example, state 3 and user 12 give "A_3_U12". On any error it logs and returns an empty
        /// string.
        /// </summary>
        public static string AcessName(State S)
        {
            try
            {
                return "A_" + ((int)S).ToString() + "_U" + LoginInfo.GetUserAccId().ToString();
            }
            catch(Exception ex)
            {
                Loger.StartLog(ex,"");
                return "";
            }
            

        }
        public static bool GetValue(State S)
        {
            int line = 0;
            try
            {
                line = 1;
                var val = LST.Where(e => e.Name == AcessName(S)).Select(e => e.Val).FirstOrDefault();
                line = 2;
                if (val != null)
                {
                    line = 3;
                    if (val == "") return true;
                    line = 4;
                    return bool.Parse(val);
                }
                line = 5;
                String storedValue = new ClsSetting(AcessName(S)).Value;
                line = 6;
                clsAccess acs = new clsAccess();
                line = 7;
                acs.Name = AcessName(S); ;
                line = 8;
                acs.Val = storedValue;
                line = 9;
                LST.Add(acs);
                line = 10;
                if (storedValue == "") return true;
                line = 11;
                return bool.Parse(storedValue);
            }
            catch (Exception ex)
            {
                // Any failure, such as stored text that bool.Parse rejects, is logged with the
                // last step reached and denies access.
                Loger.StartLog(ex, "Line:" + line.ToString());
                return false;
            }
        }
    }
}
