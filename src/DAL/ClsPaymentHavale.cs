using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Firebase.Crash;
using IXRIVAN.galtemex.Payment;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// Transfer item of a payment, from a bank (BankId); rows are replaced per payment by deleting
    /// and re-inserting.
    /// </summary>
    class ClsPaymentHavale : WebPardakhtBank
    {
        public const string TableName = "WebPaymentHavale";

        public int Id { get; private set; }
        public int PaymentId { get => PardakhtId; set => PardakhtId = value; }
        public Guid Guid { get; set; } = Guid.NewGuid();

        public string AutoDescription { get { return "حواله " + Number; } }

        public static List<ClsPaymentHavale> GetByPaymentId(int paymentId)
        {
            var ret = new List<ClsPaymentHavale>();
            var cr = Database.GetRecordCursor("SELECT ID,PaymentId,Number,BankId,Price,DateM,Description FROM " + TableName + " WHERE PaymentId=?", paymentId.ToString());
            if (cr == null)
                return ret;
            for (var ok = cr.MoveToFirst(); ok; ok = cr.MoveToNext())
            {
                decimal.TryParse(cr.GetString(4), out decimal price);
                DateTime.TryParse(cr.GetString(5), out DateTime dateM);
                ret.Add(new ClsPaymentHavale { Id = cr.GetInt(0), PaymentId = cr.GetInt(1), Number = cr.GetString(2), BankId = cr.GetInt(3), Price = price, DateM = dateM, Description = cr.GetString(6) });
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
            cv.Put("Number", Number ?? "");
            cv.Put("BankId", BankId);
            cv.Put("Price", Price.ToString());
            cv.Put("DateM", DateM.ToString());
            cv.Put("Description", Description ?? "");
            var id = Database.Insert(TableName, cv);
            if (id > 0)
                Id = (int)id;
            return id > 0;
        }
    }
}
