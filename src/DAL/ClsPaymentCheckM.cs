/*
 * Maps rows of the WebPaymentCheckM SQLite table to objects that pair a PaymentId with a CheckId
 * and a description. Each SQL statement is a constant with string.Format placeholders. Static
 * methods select or delete by PaymentId and build one object per cursor row through the private
 * cursor constructor, while the instance Save methods write the current fields. Every database
 * method catches exceptions, logs them with Loger.StartLog and FirebaseCrash.Report, and signals
 * failure through false or an empty or partial list instead of throwing. Each sync method has an
 * async twin that builds the same query and only awaits the database call.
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
    class ClsPaymentCheckM : WebPardakhtCheckM
    {
        public const string TableName = "WebPaymentCheckM";
        public const string CreateTableQuery = "" +
                "CREATE TABLE IF NOT EXISTS " + TableName + " (" +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                "PaymentId INTEGER," +
                "CheckId INTEGER," + 
                "Description VARCHAR" +
                ");";

        /// <summary>
        /// The column order here fixes the indexes LoadData(ICursor) reads (0 ID, 1 PaymentId, 2
        /// CheckId, 3 Description), so a change must be made in both places.
        /// </summary>
        const string SelectByPaymentId = "SELECT ID,PaymentId,CheckId,Description FROM " + TableName + " WHERE PaymentId={0}";
        const string SelectById = "SELECT ID,PaymentId,CheckId,Description FROM " + TableName + " WHERE ID={0}";
        /// <summary>
        /// ID is not in the column list and no other column is unique, so the REPLACE branch has no
        /// conflict to resolve and each execution adds a new row with a fresh ID.
        /// </summary>
        const string save = "INSERT OR REPLACE INTO " + TableName +
            " (PaymentId,CheckId,Description) " +
            "values({0},{1},{2})";                                                               

        const string deleteByPaymentId = "DELETE FROM " + TableName + " WHERE PaymentId={0}";

        public int PaymentId { get; set; }
        public int Id { get; private set; }
        /// <summary>
        /// Not a table column: none of the queries here read or write it.
        /// </summary>
        public Guid Guid { get; set; }

        public ClsPaymentCheckM()
        {
        }

        /// <summary>
        /// If no row has this ID or the query throws, the object keeps its defaults, including Id
        /// 0, and no exception reaches the caller.
        /// </summary>
        public ClsPaymentCheckM(int id)
        {
            LoadData(id);
        }

        ClsPaymentCheckM(ICursor cr)
        {
            LoadData(cr);
        }


        private void LoadData(int id)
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
        /// Expects the cursor to be on a row already and does not move it, so callers position it
        /// first.
        /// </summary>
        private void LoadData(ICursor cr)
        {
            if (cr != null)
            {
                Id = cr.GetInt(0);
                PaymentId = cr.GetInt(1);
                IdCheck = cr.GetInt(2);
                Description = cr.GetString(3);
            }
           
        }

        public bool Save()
        {
            // Only Description is quoted, with each single quote doubled so the text stays one SQL
            // literal: O'Neil becomes 'O''Neil'. The integers go in bare. Id is not updated after
            // the insert.
            string query = string.Format(save, PaymentId, IdCheck,"'"+Description?.Replace("'", "''")+ "'");

            bool status = false;

            try
            {
                Database.ExecuteQuery(query);
                status = true;
            }
            catch (Exception ex)
            {
                status = false;
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
            }

            return status;
        }

        public async Task<bool> SaveAsync()
        {
            string query = string.Format(save, PaymentId, IdCheck, "'" + Description?.Replace("'", "''") + "'");

            bool status = false;

            try
            {
                await Database.ExecuteQueryAsync(query);
                status = true;
            }
            catch (Exception ex)
            {
                status = false;
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
            }

            return status;
        }

        /// <summary>
        /// Returns one object per matching row in cursor order. Example: paymentId 42 gives WHERE
        /// PaymentId=42. The list is empty when nothing matches or the query fails, and it holds
        /// the rows read so far if a later row throws.
        /// </summary>
        public static List<ClsPaymentCheckM> GetByPaymentId(int paymentId)
        {
            string query = string.Format(SelectByPaymentId, paymentId);
            List<ClsPaymentCheckM> ret = new List<ClsPaymentCheckM>();

            try
            {
                var rec = Database.GetRecordCursor(query);
                if (rec != null && rec.Count > 0)
                {
                    rec.MoveToFirst();

                    // The do/while reads the row MoveToFirst landed on before MoveToNext is tried,
                    // so a one-row result still yields one item.
                    do
                    {
                        ret.Add(new ClsPaymentCheckM(rec));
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
        /// Follows the same steps as GetByPaymentId but awaits the cursor instead of blocking.
        /// </summary>
        public static async Task<List<ClsPaymentCheckM>> GetByPaymentIdAsync(int paymentId)
        {
            string query = string.Format(SelectByPaymentId, paymentId);
            List<ClsPaymentCheckM> ret = new List<ClsPaymentCheckM>();

            try
            {
                var rec = await Database.GetRecordCursorAsync(query);
                if (rec != null && rec.Count > 0)
                {
                    rec.MoveToFirst();

                    do
                    {
                        ret.Add(new ClsPaymentCheckM(rec));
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

        public static bool DeleteByPaymentId(int paymentId)
        {
            // A true result means the DELETE ran without throwing, not that any row matched.
            string query = string.Format(deleteByPaymentId, paymentId);

            try
            {
                Database.ExecuteQuery(query);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                return false;
            }
        }

        public static async Task<bool> DeleteByPaymentIdAsync(int paymentId)
        {
            string query = string.Format(deleteByPaymentId, paymentId);

            try
            {
                await Database.ExecuteQueryAsync(query);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns a fixed label that does not depend on any field.
        /// </summary>
        public string AutoDescription { get { return "چک اشخاص"; } }
    }
}
