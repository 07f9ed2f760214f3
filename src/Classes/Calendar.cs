/*
 * Converts a Persian (Shamsi) year, month and day to a DateTime at 01:01:01.001, returning null
 * and logging when the date is invalid.
 */
using System;
using System.Globalization;
using IXRIVAN.DAL;

namespace IXRIVAN.Classes
{
    public class Calendar
    {

        public static DateTime? Shamsi2Miladi(int Y, int M, int D)
        {
            try
            {
                return new System.Globalization.PersianCalendar().ToDateTime(Y, M, D, 1, 1, 1, 1);
            }
            catch(Exception ex)
            {
                Loger.StartLog(ex, "");
                return null;
            }
        }
    }
}
