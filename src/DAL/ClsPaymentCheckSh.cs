/*
 * Maps rows of the WebPaymentCheckSh SQLite table, each holding a Number, BankId, Price,
 * DateSarresid and Description for a PaymentId, to objects. SQL is kept as format-string
 * constants. GetByPaymentId and its async twin build one object per row through the private cursor
 * constructor, Save and SaveAsync insert the current fields, and the delete methods remove every
 * row of a payment. Price and DateSarresid live in VARCHAR columns, so they are written as strings
 * and parsed back on load. All database methods catch exceptions, log them, and signal failure
 * through false or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Database;

using IXRIVAN;
using IXRIVAN.Info;
using IXRIVAN.galtemex.Payment;
using Firebase.Crash;

namespace IXRIVAN.DAL
{
    internal class ClsPaymentCheckSh : webPardakhtCheckSh
    {
        public const string TableName = "WebPaymentCheckSh";
        public const string CreateTableQuery = "" +
            "CREATE TABLE IF NOT EXISTS " + TableName + " (" +
            "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
            "PaymentId INTEGER, " +
            "Number VARCHAR," +
            "BankId INTEGER," +
            "Price VARCHAR," +
            "DateSarresid VARCHAR," +
            "Description VARCHAR" +
            ");";

        const string SelectAll = "SELECT ID,PaymentId,Number,BankId,Price,DateSarresid,Description FROM " + TableName;
        const string SelectById = "SELECT ID,PaymentId,Number,BankId,Price,DateSarresid,Description FROM " + TableName + " WHERE ID={0}";
        const string SelectByPaymentId = "SELECT ID,PaymentId,Number,BankId,Price,DateSarresid,Description FROM " + TableName + " WHERE PaymentId={0}";
        /// <summary>
        /// This is a plain INSERT with no ID, so every Save adds a row and saving the same object
        /// twice stores two copies.
        /// </summary>
        const string save = "INSERT INTO " + TableName +
            " (PaymentId,Number,BankId,Price,DateSarresid,Description) " +
            "values({0},{1},{2},{3},{4},{5})";

        const string deleteByPaymentId = "DELETE FROM " + TableName + " WHERE PaymentId={0}";

        public int PaymentId { get; set; }
        public int Id { get; private set; }
        private Guid _guid;
        /// <summary>
        /// Created on demand: the first read of an empty value assigns a new Guid, and later reads
        /// return that same Guid. Assigning Guid.Empty makes the next read create another one. It
        /// is not stored in the table.
        /// </summary>
        public Guid Guid
        {
            get
            {
                if (_guid == Guid.Empty)
                    _guid = Guid.NewGuid();

                return _guid;
            }
            set { _guid = value; }
        }


        public ClsPaymentCheckSh()
        {
        }

        /// <summary>
        /// If no row matches or loading throws, the object keeps its defaults with Id 0.
        /// </summary>
        public ClsPaymentCheckSh(int id)
        {
            LoadData(id);
        }

        ClsPaymentCheckSh(ICursor cr)
        {
            LoadData(cr);
        }
        void LoadData(int id)
        {
            string query = string.Format(SelectById, id);

            try
            {
                var rec = Database.GetRecordCursor(query);
                if (rec != null && rec.Count > 0)
                {
                    rec.MoveToFirst();
                    LoadData(rec);
                }

                rec?.Close();
                rec?.Dispose();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Reads by column index, so the order must match the SELECT constants: 0 ID, 1 PaymentId,
        /// 2 Number, 3 BankId, 4 Price, 5 DateSarresid, 6 Description. There is no catch here, so a
        /// parse exception goes to the calling method's catch.
        /// </summary>
        void LoadData(ICursor cr)
        {
            if (cr != null)
            {
                Id = cr.GetInt(0);
                PaymentId = cr.GetInt(1);
                Number = cr.GetString(2);
                IDbank = cr.GetInt(3);
                // Convert.ToDecimal parses with the current culture and throws on text it cannot
                // read, such as abc.
                Price = Convert.ToDecimal(cr.GetString(4));
                // A date that fails to parse leaves d at DateTime.MinValue instead of throwing.
                DateTime.TryParse(cr.GetString(5), out var d);
                DateSaresid = d;
                Description = cr.GetString(6);
            }
        }

        public bool Save()
        {
            bool ret = false;

            // Every value, numbers included, is wrapped in single quotes, and INTEGER columns
            // convert text such as '42' back to 42 on storage. Number and Description have their
            // single quotes doubled. Price and DateSaresid are written in their default ToString
            // form, which LoadData must be able to parse again, so writing and reading depend on
            // the same culture.
            string query = string.Format(save, "'" + PaymentId + "'", "'" + Number?.Replace("'", "''") + "'", "'" + IDbank + "'", "'" + Price + "'", "'" + DateSaresid + "'", "'" + Description?.Replace("'", "''") + "'");
            try
            {
                Database.ExecuteQuery(query);
                ret = true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                ret = false;
            }
            return ret;
        }

        public async Task<bool> SaveAsync()
        {
            var ret = false;
            // Builds the same statement as Save; only the execution is awaited.
            var query = string.Format(save, "'" + PaymentId + "'", "'" + Number?.Replace("'", "''") + "'", "'" + IDbank + "'", "'" + Price + "'", "'" + DateSaresid + "'", "'" + Description?.Replace("'", "''") + "'");
            try
            {
                await Database.ExecuteQueryAsync(query);
                ret = true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// The list is empty when no row matches or the query fails, and rows already read are kept
        /// if a later row throws.
        /// </summary>
        public static List<ClsPaymentCheckSh> GetByPaymentId(int paymentId)
        {
            string query = string.Format(SelectByPaymentId, paymentId);
            List<ClsPaymentCheckSh> ret = new List<ClsPaymentCheckSh>();

            try
            {
                var rec = Database.GetRecordCursor(query);
                if (rec != null && rec.Count > 0)
                {
                    rec.MoveToFirst();

                    // The first row is read before MoveToNext is called, so a one-row result gives
                    // one item.
                    do
                    {
                        ret.Add(new ClsPaymentCheckSh(rec));
                    } while (rec.MoveToNext());
                }

                rec?.Close();
                rec?.Dispose();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
            }

            return ret;
        }

        public static async Task<List<ClsPaymentCheckSh>> GetByPaymentIdAsync(int paymentId)
        {
            string query = string.Format(SelectByPaymentId, paymentId);
            List<ClsPaymentCheckSh> ret = new List<ClsPaymentCheckSh>();

            try
            {
                var rec = await Database.GetRecordCursorAsync(query);
                if (rec != null && rec.Count > 0)
                {
                    rec.MoveToFirst();

                    do
                    {
                        ret.Add(new ClsPaymentCheckSh(rec));
                    } while (rec.MoveToNext());
                }

                rec?.Close();
                rec?.Dispose();
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
            }

            return ret;
        }

        /// <summary>
        /// A true result means the statement ran without an exception, whether or not any rows
        /// matched.
        /// </summary>
        public static bool DeleteByPaymentId(int paymentId)
        {
            var ret = false;

            string query = string.Format(deleteByPaymentId, paymentId);

            try
            {
                Database.ExecuteQuery(query);
                ret = true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                ret = false;
            }

            return ret;
        }

        public static async Task<bool> DeleteByPaymentIdAsync(int paymentId)
        {
            bool ret = false;
            var query = string.Format(deleteByPaymentId, paymentId);

            try
            {
                await Database.ExecuteQueryAsync(query);
                ret = true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns a fixed label that does not depend on the object's fields.
        /// </summary>
        public string AutoDescription { get { return "چک شخصی"; } }
    }
}
