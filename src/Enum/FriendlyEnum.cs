/*
 * Maps values of three enums to Persian display labels through extension methods, so a caller
 * writes status.ToFriendly(). Each method is a self-contained switch with no shared state. The
 * ToFriendly overload that runs is chosen by the enum type of the value it is called on. Any value
 * with no matching case, including an integer cast to the enum that names no member, gets the same
 * unknown label.
 */
using System;
using IXRIVAN.Enum;

namespace IXRIVAN.Enum
{
    /// <summary>
    /// Must stay static and non-generic for its methods to work as extension methods.
    /// </summary>
    public static class FriendlyEnum
    {
        /// <summary>
        /// Gives the full label for a tour status, while ToFriendlyShort gives shorter forms of the
        /// same five members.
        /// </summary>
        public static string ToFriendly(this VisitTourStatus item)
        {
            switch (item)
            {
                case VisitTourStatus.Unknown:
                    return "نامشخص";
                case VisitTourStatus.FutureVisit:
                    return "تور آینده";
                case VisitTourStatus.VisitorStarted:
                    return "شروع ویزیتور";
                case VisitTourStatus.VisitorFinished:
                    return "پایان ویزیتور";
                case VisitTourStatus.AdminClosed:
                    return "بستن مدیریت";
                // Gives the same text as Unknown, so an undefined value shows as unknown instead
                // of throwing.
                default:
                    return "نامشخص";
            }
        }

        /// <summary>
        /// A member added to VisitTourStatus needs a case here and in ToFriendly, or both methods
        /// show it with the unknown text.
        /// </summary>
        public static string ToFriendlyShort(this VisitTourStatus item)
        {
            switch (item)
            {
                case VisitTourStatus.Unknown:
                    return "نامشخص";
                case VisitTourStatus.FutureVisit:
                    return "آینده";
                case VisitTourStatus.VisitorStarted:
                    return "شروع";
                case VisitTourStatus.VisitorFinished:
                    return "پایان";
                case VisitTourStatus.AdminClosed:
                    return "بسته";
                default:
                    return "نامشخص";
            }
        }

        /// <summary>
        /// Labels the outcome of a single visit detail, with eight named cases.
        /// </summary>
        public static string ToFriendly(this VisitDetailStatus item)
        {
            switch (item)
            {
                case VisitDetailStatus.Unknown:
                    return "نامشخص";
                case VisitDetailStatus.Future:
                    return "شروع نشده";
                case VisitDetailStatus.Ordered:
                    return "فاکتور زده";
                case VisitDetailStatus.ReturnAgain:
                    return "مراجعه مجدد";
                case VisitDetailStatus.CustomerMoved:
                    return "جابجایی مشتری";
                case VisitDetailStatus.CustomerClosed:
                    return "تعطیل";
                case VisitDetailStatus.InventoryFull:
                    return "موجودی کافی";
                case VisitDetailStatus.Other:
                    return "سایر";
                default:
                    return "نامشخص";
            }
        }



        /// <summary>
        /// FactorTypes has no Unknown case here, so the unknown label comes only from the default
        /// branch.
        /// </summary>
        public static string ToFriendly(this FactorTypes item)
        {
            switch (item)
            {
                case FactorTypes.Sell:
                    return "فروش";
                case FactorTypes.Buy:
                    return "خرید";
                case FactorTypes.FirstAmount:
                    return "موجودی اول دوره";
                case FactorTypes.BackBuy:
                    return "برگشت از خرید";
                case FactorTypes.BackSell:
                    return "برگشت از فروش";
                case FactorTypes.Tolid:
                    return "تولید";
                case FactorTypes.Zayeat:
                    return "ضایعات";
                case FactorTypes.Havale:
                    return "حواله";
                case FactorTypes.PishFactor:
                    return "پیش فاکتور";
                // For example, (FactorTypes)999 matches no case and ends here.
                default:
                    return "نامشخص";
            }
        }
    }
}
