/*
 * Builds an account-turnover list by folding the detail lines returned by ClsSanadDetTemp.GetAll
 * into grouped rows, each carrying the running balance. GetAll walks the details in their returned
 * order and offers each to the current row through AddItem. When a detail is refused, that row is
 * closed and a new one is started with the balance so far. AddItem_ takes header fields from the
 * first detail of a row and sums debit and credit over all of them. The remaining properties
 * derive labels and flags from the row's grouped type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace IXRIVAN.DAL
{
    /// <summary>
    /// OptOut serializes every public member unless it is marked JsonIgnore, so Rem and
    /// TafsiliItems are serialized and the computed labels and flags are not.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ClsGardeshHesab
    {
        public ClsGardeshHesab()
        {

        }
        /// <summary>
        /// Copied from the first detail of the row in AddItem_.
        /// </summary>
        int _sanadNo;
        int _sanadSt;
        /// <summary>
        /// The argument is the balance carried from earlier rows, and _rem builds on it. For
        /// example, if 100 is carried and the row has credit 50 and debit 20, Rem becomes 130.
        /// </summary>
        public ClsGardeshHesab(decimal remaining)
        {
            _remFromLastRecord = remaining;
        }
        /// <summary>
        /// Grouping depends on the order of the details, because only a detail that follows the
        /// current row can join it. If an exception is thrown, it is logged and reported, and the
        /// rows built so far are returned.
        /// </summary>
        public static List<ClsGardeshHesab> GetAll(int hid, short hType)
        {
            decimal remaining = 0;
            List<ClsGardeshHesab> returnValue = new List<ClsGardeshHesab>();
            ClsGardeshHesab aItem = new ClsGardeshHesab();
            try
            {
                foreach (var item in ClsSanadDetTemp.GetAll(hid,hType))
                {
                    if (!aItem.AddItem(item))
                    {
                        // Adds the closed row's net amount before the new row is created, so the
                        // new row starts from the balance after it. This is the same value as the
                        // closed row's _rem.
                        remaining += (aItem.Credit - aItem.Debit);
                        returnValue.Add(aItem);
                        aItem = new ClsGardeshHesab(remaining);
                        // The new row is empty, so this call always accepts the item.
                        aItem.AddItem(item);
                    }
                }
                // The last row is kept only if its AsId is positive. An empty row, such as the one
                // left when there are no details, has AsId 0 and is dropped.
                if (aItem.AsId > 0)
                {
                    returnValue.Add(aItem);
                }

            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
            }
            return returnValue;
        }
        /// <summary>
        /// Runs the synchronous GetAll on the thread pool and returns its list.
        /// </summary>
        public static async Task<List<ClsGardeshHesab>> GetAllAsync(int hid, short hType)
        {
            return await Task.Run(() =>
            {
                return GetAll(hid, hType);
            });
        }
        /// <summary>
        /// Returns true only if the item was added to this row. The first item is always accepted.
        /// A later item joins only if its type has exactly four digits, the first two digits match
        /// this row's type, and its AsId is the same. For example, a row of type 12 accepts 1205
        /// with the same AsId but refuses 45, 0 or 1305.
        /// </summary>
        protected bool AddItem(ClsSanadDetTemp item)
        {
            try
            {
                if (_sanadDet.Count == 0)
                {
                    AddItem_(item);
                    return true;
                }
                else
                {
                    if ((int)item.AsType == 0)
                    {
                        return false;
                    }
                    if (((int)item.AsType).ToString().Length != 4)
                    {
                        return false;
                    }
                    if ((((int)AsType).ToString() == ((int)item.AsType).ToString().Substring(0, 2)) && AsId == item.AsId)
                    {
                        AddItem_(item);
                        return true;
                    }
                }
                
                return false;
                
            }
            catch (Exception ex)
            {
                Loger.StartLog(ex, "");
                Firebase.Crash.FirebaseCrash.Report(ex);
                return false;
            }
        }
        /// <summary>
        /// Header fields are set only from the first item, while the totals and the balance are
        /// recomputed on every add.
        /// </summary>
        void AddItem_(ClsSanadDetTemp item)
        {
            if (_sanadDet.Count == 0)
            {
                AsId = item.AsId;
                // A type above 99 is cut to its first two decimal digits. For example, 1203
                // becomes 12, which is the form AddItem compares against later items.
                if ((short)item.AsType > 99)
                {
                    AsType = (IXRIVAN.Enum.GardeshType)short.Parse(((int)item.AsType).ToString().Substring(0, 2));
                }
                else
                {
                    AsType = (IXRIVAN.Enum.GardeshType)(short)item.AsType;
                }
                Date = item.Date;
                Id2 = item.Id2;
                _sanadDesc = item.SanadDesc;
                _sanadNo = item.SanadNo;
                _sanadSt = item.SanadSt;
                Uid = item.UId;
            }
            _sanadDet.Add(item);
            Debit = Debit + item.Debit;
            Credit = Credit + item.Credit;
            // The row's balance is the carried balance plus this row's credit minus its debit.
            _rem = _remFromLastRecord + Credit - Debit;
        }
        private string _sanadDesc = "";
        private decimal _rem;
        private decimal _remFromLastRecord;
        private List<ClsSanadDetTemp> _sanadDet = new List<ClsSanadDetTemp>();
        public DateTime Date { get; set; } = DateTime.Now;
        public int AsId { get; set; }
        public IXRIVAN.Enum.GardeshType AsType { get; set; }
        public int Id2 { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        /// <summary>
        /// ثبت کاربر
        /// </summary>
        public short Uid { get; set; }
        /// <summary>
        /// Holds the description of the first detail unless it is set later.
        /// </summary>
        public string SanadDesc { get { return _sanadDesc; } set { _sanadDesc = value; } }
        [JsonIgnore]
        public string DateSh { get { return new Classes.PersianCalendar(Date).DateSH; } }
        [JsonIgnore]
        public bool IsFactor { get {
                if (AsType == IXRIVAN.Enum.GardeshType.BargashtSell || AsType == IXRIVAN.Enum.GardeshType.BargashtBuy || AsType == IXRIVAN.Enum.GardeshType.Sell || AsType == IXRIVAN.Enum.GardeshType.Buy)
                {
                    return true;
                }
                return false;
            } }
        [JsonIgnore]
        public bool HasAdapter { get {
                if (_sanadDet.Count == 1)
                {
                    if (AsType != IXRIVAN.Enum.GardeshType.Aval2re &&
                    AsType != IXRIVAN.Enum.GardeshType.BardasshtNAzBank &&
                    AsType != IXRIVAN.Enum.GardeshType.BargashtCh &&
                    AsType != IXRIVAN.Enum.GardeshType.ChSHBargashtiAval2re &&
                    AsType != IXRIVAN.Enum.GardeshType.ElamVosolCh &&
                    AsType != IXRIVAN.Enum.GardeshType.EnteghalVajhBeinBank &&
                    AsType != IXRIVAN.Enum.GardeshType.EnteghalVajhBeinSandogh &&
                    AsType != IXRIVAN.Enum.GardeshType.KasrKarmozdAzBank &&
                    AsType != IXRIVAN.Enum.GardeshType.VajheCheckN&&
                    AsType != IXRIVAN.Enum.GardeshType.VarizSoodBeBank&&
                    AsType != IXRIVAN.Enum.GardeshType.VarizVajheNBeBank)
                        return true;
                }
                else if (_sanadDet.Count > 1)
                {
                    return true;
                }
                return false;
            } }
        [JsonIgnore]
        public string AutoDescriptionShort { get {

                // Gives a fixed label for each type. Most document-linked types add Id2 in
                // parentheses, and an unlisted type gets a generic label followed by its numeric
                // value.
                switch (AsType)
                {
                    case IXRIVAN.Enum.GardeshType.Aval2re:
                        return "انتقال اول دوره";
                    case IXRIVAN.Enum.GardeshType.BardasshtNAzBank:
                        return "برداشت از بانک ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.BargashtBuy:
                        return "برگشت خرید ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.BargashtCh:
                        return "برگشت چک ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.BargashtSell:
                        return "برگشت فروش ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.Buy:
                        return "خرید ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.ChSHBargashtiAval2re:
                        return "چک برگشتی اول دوره";
                    case IXRIVAN.Enum.GardeshType.Daryaft:
                        return "دریافت ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.ElamVosolCh:
                        return "وصول چک";
                    case IXRIVAN.Enum.GardeshType.EnteghalVajhBeinBank:
                        return "انتقال بین بانکی";
                    case IXRIVAN.Enum.GardeshType.EnteghalVajhBeinSandogh:
                        return "انتقال بین صندوق";
                    case IXRIVAN.Enum.GardeshType.KasrKarmozdAzBank:
                        return "کسر کارمزد بانک";
                    case IXRIVAN.Enum.GardeshType.None:
                        return "مانده از قبل";
                    case IXRIVAN.Enum.GardeshType.Pardakht:
                        return "پرداخت ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.PardakhtCheckSH:
                        return "پرداخت چک";
                    case IXRIVAN.Enum.GardeshType.SanadHesabdari:
                        return "سند حسابداری ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.Sell:
                        return "فروش ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.Tolid:
                        return "تولید ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.VajheCheckN:
                        return "چک ("+ Id2.ToString() +")";
                    case IXRIVAN.Enum.GardeshType.VarizSoodBeBank:
                        return "واریز سود بانک";
                    case IXRIVAN.Enum.GardeshType.VarizVajheNBeBank:
                        return "واریز نقد بانک";
                    case IXRIVAN.Enum.GardeshType.Zayeat:
                        return "ضایعات";
                    default:
                        return "نامشخص"+(((int)AsType)).ToString();
                }
                
            } }
        /// <summary>
        /// The setter overwrites the computed balance, and the next AddItem_ call recomputes it.
        /// </summary>
        public decimal Rem { get { return _rem; } set {
                _rem = value;
            } }
        /// <summary>
        /// Returns the row's own detail list rather than a copy, so changes made through it change
        /// this row.
        /// </summary>
        public List<DAL.ClsSanadDetTemp> TafsiliItems { get { return _sanadDet; } }
        

    }
}
