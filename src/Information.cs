using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using IXRIVAN.DAL;
using IXRIVAN.Classes;
using System;


namespace IXRIVAN
{
    public class Information
    { 
        
        private static int? _VisitorID;
        public static int VisitorID
        {
            get
            {

                if (_VisitorID != null)
                {
                    return _VisitorID.Value;
                }

                // Reads the per-user setting "U" plus the account ID; only a numeric value is cached
                // (before login and sync the setting is missing), and the cache is never cleared for a later user.
                var s_VisitorId=new IXRIVAN.DAL.ClsSetting("U"+LoginInfo.GetUserAccId());
                int VisitorId;
                
                if(int.TryParse(s_VisitorId.Value,out VisitorId))
                {
                    _VisitorID = VisitorId;

                    return _VisitorID.Value;
                }
                else
                {
                    return 0;
                }
                
            }
        }

        public string Brand()
        {
            
            return Build.Brand;
        }

        public string Model()
        {
           
            return Build.Model;
        }

        public string UDID()
        {

            try
            {
                // Falls back to "err " plus the message, so callers always get a string rather
                // than an exception.
                return Android.Provider.Settings.Secure.GetString(Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

            }
            catch(System.Exception ex)
            {
                return "err "+ex.Message;
            }
        }

        public static bool Dastrasi_AshkhasBekhosos
        {
            get
            {
                return IXRIVAN.Classes.AccessControl.GetValue(IXRIVAN.Classes.State.Customer_DastrasiBeAshkhaseKhas);
            }
        }

        public static bool Dastrasi_AllDepots
        {
            get
            {
                // The cached value never changes after the first read, even if the login changes.
                if (_Dastrasi_AllDepots == null)
                {

                    var s_VisitorId = new IXRIVAN.DAL.ClsSetting("UA" + LoginInfo.GetUserAccId());
                    bool VisitorId = true;

                    // Any parsable value, true or false, means no access to all depots; only a
                    // missing or unparsable setting grants it.
                    if (bool.TryParse(s_VisitorId.Value, out VisitorId))
                    {
                        _Dastrasi_AllDepots = false;
                    }
                    else
                    {
                        _Dastrasi_AllDepots = true;
                    }
                }

                if (_Dastrasi_AllDepots == null)
                {
                    return true;
                }
                else
                {
                    return _Dastrasi_AllDepots.Value;
                }
            }
        }
        private static bool? _Dastrasi_AllDepots;

        public static bool Dastrasi_KalaBekhosos
        {
            get
            {
                // The first read caches the result; later reads skip the setting.
                if (_Dastrasi_KalaBekhosos != null && _Dastrasi_KalaBekhosos!= null)
                {
                    return _Dastrasi_KalaBekhosos.Value;

              

                }
                else
                {

                    var s_Value = new IXRIVAN.DAL.ClsSetting("A_2017_U" + LoginInfo.GetUserAccId());
                    bool Value = true;

                    // A missing or unparsable setting defaults to true, meaning products and
                    // groups marked with "#" stay visible.
                    if (bool.TryParse(s_Value.Value, out Value))
                    {
                        _Dastrasi_KalaBekhosos = Value;
                        return Value;

                       
                    }
                    else
                    {
                        _Dastrasi_KalaBekhosos = true;
                        return true;
                    }
                }
                
            }
        }
        private static bool? _Dastrasi_KalaBekhosos;


        public static bool JustStocked
        {
            get
            {
                if (justStocked!=null && justStocked!=null)
                {
                    return justStocked.Value;

                }
                else
                {

                    // A single global setting, not per user; a missing or unparsable value
                    // defaults to true.
                    var s_Value = new IXRIVAN.DAL.ClsSetting("PRDSite_JustMojood");
                    bool Value = true;

                    if (bool.TryParse(s_Value.Value, out Value))
                    {
                        justStocked = Value;
                        return Value;

                    }
                    else
                    {
                        justStocked = true;
                        return true;
                    }
                }

            }
        }
        private static bool? justStocked;
    
        /// <summary>
        /// Product group ids the user may see, from the per-user setting "UP" plus the account ID
        /// (comma separated); an empty list means no restriction.
        /// </summary>
        public static System.Collections.Generic.List<int> GetProductAccess()
        {
            return IdList(new IXRIVAN.DAL.ClsSetting("UP" + LoginInfo.GetUserAccId()).Value);
        }

        /// <summary>
        /// Account levels (TafsilLevel) the user may see, from the per-user setting "UH" plus the
        /// account ID (comma separated); an empty list means no restriction.
        /// </summary>
        public static System.Collections.Generic.List<int> GetHesabAccess()
        {
            return IdList(new IXRIVAN.DAL.ClsSetting("UH" + LoginInfo.GetUserAccId()).Value);
        }

        private static System.Collections.Generic.List<int> IdList(string value)
        {
            var list = new System.Collections.Generic.List<int>();
            foreach (var part in (value ?? "").Split(','))
            {
                if (int.TryParse(part.Trim(), out int id))
                    list.Add(id);
            }
            return list;
        }
    }
}
