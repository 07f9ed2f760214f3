/*
 * Tracks progress for a customer pass and a products pass. Each setter stores its count and then
 * raises the matching event with that pass's total and current count, so subscribers see every
 * assignment, including the first total. The percent properties read the same fields, and the
 * static Cls instance gives callers one shared tracker.
 */
using System;
using System.Web;

namespace IXRIVAN.DAL
{
    public class DbStatus
    {
        public delegate void CustomerProgress(int total, int current);
        /// <summary>
        /// Raised after each assignment to CusTotal or CusCurrent, with arguments (total, current).
        /// </summary>
        public event CustomerProgress CustomerUpdate;
        public delegate void ProductsProgress(int total, int current);
        public event ProductsProgress ProductsUpdate;

        private int _cusTotal = 0;
        public int CusTotal
        {
            get { return _cusTotal; }
            set
            {
                _cusTotal = value;
                this.OnCustomerUpdate();
            }
        }
        private int _cusCurrent = 0;
        public int CusCurrent
        {
            get { return _cusCurrent; }
            set
            {
                _cusCurrent = value;
                this.OnCustomerUpdate();
            }
        }
        private int _prdTotal = 0;
        public int PrdTotal
        {
            get { return _prdTotal; }
            set
            {
                _prdTotal = value;
                this.OnProductsUpdate();
            }
        }
        private int _prdCurrent = 0;
        public int PrdCurrent
        {
            get { return _prdCurrent; }
            set
            {
                _prdCurrent = value;
                this.OnProductsUpdate();
            }
        }

        /// <summary>
        /// A subscriber exception is caught and passed to Loger.StartLog, so it does not escape the
        /// property setter that fired the event.
        /// </summary>
        protected virtual void OnCustomerUpdate() { try { if (this.CustomerUpdate != null) { this.CustomerUpdate(this.CusTotal, this.CusCurrent); } } catch (Exception ex) { Loger.StartLog(ex, ""); } }

        protected virtual void OnProductsUpdate() { try { if (this.ProductsUpdate != null) { this.ProductsUpdate(this.PrdTotal, this.PrdCurrent); } } catch (Exception ex) { Loger.StartLog(ex, ""); } }

        /// <summary>
        /// 获取百分比值
        /// </summary>
        public float CustomerPercent
        {
            get
            {
                // A total of zero or less returns 0, which avoids a decimal division by zero
                // before any total is set.
                if (this._cusTotal <= 0)
                {
                    return 0;
                }
                else
                {
                    // The ratio is rounded to two decimals before scaling, so 1 of 3 gives 0.33
                    // and then 33.
                    return 100 * (float)Math.Round((Decimal)_cusCurrent / (Decimal)_cusTotal, 2);
                }
            }
        }

        public float ProductsPercent
        {
            get
            {
                if (this._prdTotal <= 0)
                {
                    return 0;
                }
                else
                {
                    return 100 * (float)Math.Round((Decimal)_prdCurrent / (Decimal)_prdTotal, 2);
                }
            }
        }

        /// <summary>
        /// Shared static instance that callers can use for both progress passes.
        /// </summary>
        public static DbStatus Cls = new DbStatus();
        
        private static short _iconIndex = 0;
    }
}
