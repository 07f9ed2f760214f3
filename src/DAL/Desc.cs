/*
 * Supplies description strings kept as XML under the settings key TableData_Desc. Each GetAll
 * overload deserializes the whole setting into Desc items again on every call and returns their
 * Description values: all of them, those whose Section equals the given FactorTypes value, or
 * those matching both section and UId. A missing setting gives an empty list. XML that fails to
 * deserialize is logged and also gives an empty list, since deserialization finishes before any
 * item is added.
 */
using Android.Database.Sqlite;
using Java.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Android.Content;
using Android.Views;
using Firebase.Crash;
using Android.Webkit;
using Android.Database;
using Android.Runtime;
using IXRIVAN.Misc;

namespace IXRIVAN.DAL
{
    public class Desc
    {
        /// <summary>
        /// These names are the child elements expected inside each Desc element under the default
        /// ArrayOfDesc root that XmlSerializer uses for a List of Desc.
        /// </summary>
        [XmlElement("Section")]
        public int Section { get; set; }

        [XmlElement("Description")]
        public string Description { get; set; }

        [XmlElement("UID")]
        public int UId { get; set; }

        public static List<string> GetAll()
        {
            List<string> list = new List<string>();
            var setting = SettingsCache.GetKey("TableData_Desc");
            if (setting == null)
            {
                return list;
            }

            var serializer = new XmlSerializer(typeof(List<Desc>));
            try
            {
                using (var reader = new StringReader(setting))
                {
                    foreach (var desc in (List<Desc>)serializer.Deserialize(reader))
                    {
                        list.Add(desc.Description);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }

            return list;
        }
        /// <summary>
        /// The enum is compared as its integer value, so Section must hold the same number as the
        /// FactorTypes member.
        /// </summary>
        public static List<string> GetAll(FactorTypes type)
        {
            List<string> list = new List<string>();
            var setting = SettingsCache.GetKey("TableData_Desc");
            if (setting == null)
            {
                return list;
            }

            var serializer = new XmlSerializer(typeof(List<Desc>));
            try
            {
                using (var reader = new StringReader(setting))
                {
                    foreach (var desc in (List<Desc>)serializer.Deserialize(reader))
                    {
                        if (desc.Section == (int)type)
                            list.Add(desc.Description);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }
            return list;
        }
        /// <summary>
        /// Both tests must hold; for example section 2 with UId 5 returns only items whose Section
        /// is 2 and whose UID is 5.
        /// </summary>
        public static List<string> GetAll(FactorTypes type, int uId)
        {
            List<string> list = new List<string>();
            var setting = SettingsCache.GetKey("TableData_Desc");
            if (setting == null)
            {
                return list;
            }

            var serializer = new XmlSerializer(typeof(List<Desc>));
            try
            {
                using (var reader = new StringReader(setting))
                {
                    foreach (var desc in (List<Desc>)serializer.Deserialize(reader))
                    {
                        if (desc.Section == (int)type && desc.UId == uId)
                            list.Add(desc.Description);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
                FirebaseCrash.Report(ex);
            }

            return list;
        }
    }
}
