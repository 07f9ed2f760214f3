/*
 * Holds one shared progress record for customer and product loading. Setting any of the four
 * counters raises the matching event with the current total and position, so listeners are called
 * once per assignment. The percent properties derive a rounded percentage from the same fields,
 * and the static cls instance gives producers and listeners one common object to use.
 */
using System;
using IXRIVAN.DAL;

namespace IXRIVAN.DAL
{
    public class DBStatus
    {


        #region variable

        static short IconIndex = 0;
        /// <summary>
        /// A single shared instance: loaders set its counters and the interface subscribes to its
        /// events.
        /// </summary>
        public static DBStatus cls = new DBStatus();

        private int _Cus_Total;
        private int _Cus_Current;

        private int _PRD_Total;
        private int _PRD_Current;

        #endregion

        #region Event




        public delegate void Customer_Progress(int Total, int Current);
        public event Customer_Progress Customer_Update;
        public delegate void Products_Progress(int Total, int Current);
        public event Products_Progress Products_Update;

        #endregion

        #region Property

        /// <summary>
        /// Setting Total and then Current raises the customer event twice, the first time with the
        /// previous Current value.
        /// </summary>
        public int Cus_Total { get => _Cus_Total; set { _Cus_Total = value; OnCustomerUpdate(); } }
        public int Cus_Current { get => _Cus_Current; set { _Cus_Current = value; OnCustomerUpdate(); } }
        public int PRD_Total { get => _PRD_Total; set { _PRD_Total = value; OnProductsUpdate(); } }
        public int PRD_Current { get => _PRD_Current; set { _PRD_Current = value; OnProductsUpdate(); } }


        protected virtual void OnCustomerUpdate()
        {
            try
            {
                // With no subscriber the event is null and nothing is raised; an exception from a
                // listener is logged instead of reaching the code that set the counter.
                if (Customer_Update != null)
                {
                    Customer_Update(this.Cus_Total, this.Cus_Current);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        protected virtual void OnProductsUpdate()
        {
            try
            {
                if (Products_Update != null)
                {
                    Products_Update(this.PRD_Total, this.PRD_Current);
                }
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex);
            }
        }

        /// <summary>
        /// The ratio is rounded to two decimals before scaling, e.g. 1 of 3 gives 0.33 and then 33;
        /// a total of 0 or less gives 0 instead of dividing by zero.
        /// </summary>
        public float CustomerPercent => _Cus_Total > 0 ? 100 * (float)(Math.Round((decimal)_Cus_Current / (decimal)_Cus_Total, 2)) : 0;
        public float ProductsPercent => _PRD_Total > 0 ? 100 * (float)(Math.Round((decimal)_PRD_Current / (decimal)_PRD_Total, 2)) : 0;
        #endregion
    }
}
