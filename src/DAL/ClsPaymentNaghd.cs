using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Firebase.Crash;
using IXRIVAN.galtemex.Payment;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// Cash item of a payment, from a cash box (IdSandogh); rows are replaced per payment by
    /// deleting and re-inserting.
    /// </summary>
    class ClsPaymentNaghd : WebPardakhtNaghd
    {
        public const string TableName = "WebPaymentNaghd";

        public int Id { get; private set; }
        public int PaymentId { get; set; }
        public Guid Guid { get; set; } = Guid.NewGuid();

        public string AutoDescription { get { return "نقد"; } }

        public static List<ClsPaymentNaghd> GetByPaymentId(int paymentId)
        {
            var ret = new List<ClsPaymentNaghd>();
            var cr = Database.GetRecordCursor("SELECT ID,PaymentId,IDSandogh,Price,Description FROM " + TableName + " WHERE PaymentId=?", paymentId.ToString());
            if (cr == null)
                return ret;
            for (var ok = cr.MoveToFirst(); ok; ok = cr.MoveToNext())
            {
                decimal.TryParse(cr.GetString(3), out decimal price);
                ret.Add(new ClsPaymentNaghd { Id = cr.GetInt(0), PaymentId = cr.GetInt(1), IdSandogh = cr.GetInt(2), Price = price, Description = cr.GetString(4) });
            }
            cr.Close();
            return ret;
        }

        public static bool DeleteByPaymentId(int paymentId)
        {
            return Database.ExecuteQuery("DELETE FROM " + TableName + " WHERE PaymentId=?", paymentId);
        }

        public bool Save()
        {
            var cv = new ContentValues();
            cv.Put("PaymentId", PaymentId);
            cv.Put("IDSandogh", IdSandogh);
            cv.Put("Price", Price.ToString());
            cv.Put("Description", Description ?? "");
            var id = Database.Insert(TableName, cv);
            if (id > 0)
                Id = (int)id;
            return id > 0;
        }
    }
}
