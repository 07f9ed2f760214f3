/*
 * Holds the amount_first, amount, statuse, Price, Min and Modified values stored in
 * WebProducts_anbar_relation2 under the composite key ID_anbar plus ID_Products. Rows are read
 * through LoadData, which parses each text column by index, and are written by Save as an INSERT
 * OR REPLACE, so saving an existing key overwrites that row. GetAll returns the rows whose status
 * text is True, and BulkSave hands a collection to Database.SavePrdAnbarRelation.
 * Update_Products_Amount adds up the amount column into webProducts.amount, either over all
 * ID_anbar values or only the current user's DepotId. Errors are logged and swallowed, so callers
 * see false, null or default fields.
 */
using System;
using System.Collections.Generic;
using Android.Database;


using IXRIVAN;
using IXRIVAN.Info;
using Firebase.Crash;


namespace IXRIVAN.DAL
{
    public class ClsPrdAnbarRelation
    {
        //TableNames
        public const string TableName = "WebProducts_anbar_relation2";

        //creation query
        public const string CreateTableQuery = "" +
                "CREATE TABLE IF NOT EXISTS " + TableName +
                " (ID_anbar smallint" +
                ",ID_Products INTEGER" +
                ",amount_first VARCHAR" +
                ",amount VARCHAR "+
                ", statuse VARCHAR" +
                ",Price VARCHAR,Min VARCHAR,Modified DateTime,PRIMARY KEY (ID_anbar,ID_Products));";

        //Index creation query
        public const string PrdAnbarRelation_ProductId_Index = "CREATE INDEX IF NOT EXISTS prdAnbarRelation_ProductId_idx ON " + TableName + "(ID_Products)";

        /// <summary>
        /// Defaults to the creation time. LoadData replaces it with the stored value, or with
        /// DateTime.MinValue when that value fails to parse.
        /// </summary>
        public DateTime Modified { get; set; } = DateTime.Now;

        ClsPrdAnbarRelation(ICursor cr)
        {
            try
            {
                LoadData(cr);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Only a loaded row sets IdAnbar and IdProducts. If no row matches, they stay 0 rather
        /// than taking the arguments, and a later Save writes under key (0,0).
        /// </summary>
        public ClsPrdAnbarRelation(int danbar, int idPrd)
        {
            try
            {
                LoadData(danbar, idPrd);
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
            }
        }

        /// <summary>
        /// Builds an object from the given values without touching the database; call Save to store
        /// it.
        /// </summary>
        public ClsPrdAnbarRelation(short idAnbar, int idProducts, double amountFirst, double amount, bool statuse, decimal price,double min,DateTime modified)
        {
            try
            {
                IdAnbar = idAnbar;
                IdProducts = idProducts;
                AmountFirst = amountFirst;
                Amount = amount;
                Status = statuse;
                Price = price;
                Min = min;
                Modified = modified;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
            }
        }

        void LoadData(int danbar, int idPrd)
        {
            try
            {
                var rec = Database.GetRecordCursor("Select ID_anbar,ID_Products,amount_first,amount,statuse,Price,Min,Modified from WebProducts_anbar_relation2 where ID_anbar=" + danbar + " and ID_Products=" + idPrd);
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
        /// ll records the last field reached, so the log shows where parsing stopped: if the amount
        /// column holds abc, float.Parse throws while ll is 4 and the log gets Line: 4. Fields
        /// parsed before that point keep their values, and later ones keep their defaults.
        /// </summary>
        void LoadData(ICursor cr)
        {
            int ll =0;
            try
            {
                if (cr == null) return;

                ll = 1;
                IdAnbar = short.Parse(cr.GetString(0));
                ll = 2;
                IdProducts = cr.GetInt(1);
                ll = 3;
                // The value is parsed as a float and widened to double, so it carries float
                // precision: 0.1 becomes 0.100000001490116, and the rounding getter then returns
                // 0.1.
                AmountFirst = float.Parse(cr.GetString(2));
                ll = 4;
                Amount = float.Parse(cr.GetString(3));
                ll = 5;
                // bool.Parse accepts the True and False text that Save writes for Status.
                Status = bool.Parse(cr.GetString(4));
                ll = 6;
                Price = decimal.Parse(cr.GetString(5));
                ll = 7;
                Min =float.Parse(cr.GetString(6));
                ll = 8;
                ll = 9;
                DateTime.TryParse(cr.GetString(7), out var ddd);
                ll = 10;
                Modified = ddd ;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex,"Line: " + ll); FirebaseCrash.Report(ex);
            }
        }

        public static List<ClsPrdAnbarRelation> GetAll()
        {
            try
            {
                List<ClsPrdAnbarRelation> hh;
                // Concatenating true into the string gives statuse='True', which matches the text
                // Save stores when Status is true, so rows saved with false are skipped.
                var rec = Database.GetRecordCursor("Select ID_anbar,ID_Products,amount_first,amount,statuse,Price,Min,Modified from WebProducts_anbar_relation2 where statuse='" + true + "'");
                if (rec != null && rec.Count > 0)
                {
                    // The list capacity is preset to the cursor's row count.
                    hh = new List<ClsPrdAnbarRelation>(rec.Count);
                    rec.MoveToFirst();
                    do
                    {
                        hh.Add(new ClsPrdAnbarRelation(rec));
                    } while (rec.MoveToNext());
                }
                else
                {
                    hh = new List<ClsPrdAnbarRelation>();
                }


                rec?.Close();
                rec?.Dispose();

                return hh;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                // Returns null, not an empty list, on failure, so callers must check for it.
                return null;
            }
        }

        public bool Save()
        {
            bool h;
            try
            {
                // The composite primary key makes this an upsert: saving ID_anbar 2 with
                // ID_Products 15 again replaces the earlier row for that pair instead of adding
                // one. All values go in as quoted text in their default ToString form, and
                // AmountFirst and Amount are written through their rounding getters.
                Database.ExecuteQuery("INSERT OR REPLACE INTO WebProducts_anbar_relation2 (ID_anbar,ID_Products,amount_first,amount,statuse,Price,Min,Modified) " +
                    "values('" + IdAnbar + "','" + IdProducts + "','" + AmountFirst + "','" + Amount + "','" + Status + "','" +
                                          Price + "','" + Min + "','" + Modified + "')");
                h= true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                h= false;
            }

            return h;
        }


        public static bool BulkSave(IEnumerable<ClsPrdAnbarRelation> rels)
        {
            // Passes the collection straight to Database and returns its result unchanged.
            return Database.SavePrdAnbarRelation(rels);
        }


        public static bool Update_Products_Amount()
        {
            try
            {
                short idDepos = 0;
                // The user's DepotId is looked up even when the all-depots branch is taken.
                var dep = new ClsUser(LoginInfo.GetUserAccId());
                idDepos = (short)dep.DepotId;

                string query;

                // Example: product 15 with amount 2.5 under ID_anbar 1 and 4 under ID_anbar 2 gets
                // 6.5 in this branch, or 2.5 in the else branch when DepotId is 1. SUM reads the
                // VARCHAR amounts as numbers. A product with no matching rows gets NULL, because
                // SUM over no rows is NULL in SQLite.
                if (Information.Dastrasi_AllDepots)
                {
                    query = " UPDATE [webProducts] SET amount=" +
                            "(SELECT sum([amount]) FROM [WebProducts_anbar_relation2] where [id_products]=[webProducts].ID)";
                }
                else
                {
                    query = " UPDATE [webProducts] SET amount=" +
                            "(SELECT sum([amount]) FROM [WebProducts_anbar_relation2] where [id_products]=[webProducts].ID AND ID_anbar='" +
                            idDepos + "')";
                }

                Database.ExecuteQuery(query);
                return true;
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex); FirebaseCrash.Report(ex);
                return false;
            }
        }

        public short IdAnbar { get; private set; }
        public int IdProducts { get; private set; }
        double _amountFirst;
        public double AmountFirst
        {
            // Rounds to 4 decimals on every read while the field keeps full precision, so 2.123456
            // reads as 2.1235.
            get { return Math.Round(_amountFirst, 4); }
            set { _amountFirst = value; }
        }
        double _amount;
        public double Amount
        {
            get { return Math.Round(_amount, 4); }
            set { _amount = value; }
        }

        public double Min { get; set; }
        public bool Status { get; set; }
        public decimal Price { get; set; }
    }
}
