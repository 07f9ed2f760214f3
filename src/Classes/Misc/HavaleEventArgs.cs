/*
 * Carries either a havale reception or a havale payment to an event handler. It also records
 * whether the item came from editing and which adapter row it belongs to. Each constructor sets
 * only one of the two items and leaves the other null, so a handler can tell the kind by which one
 * is set. The shorter overloads default wasEditing to false and the position to -1.
 */
using System;
using IXRIVAN.DAL;

namespace IXRIVAN.Classes.Misc
{
    class HavaleEventArgs : EventArgs
    {
        public ClsReceptionHavale HavaleReception { get; set; }
        public ClsPaymentHavale HavalePayment { get; set; }
        public bool WasEditing { get; set; }
        public int AdapterPositionToEdit { get; set; }

        public HavaleEventArgs(ClsReceptionHavale rec) : this(rec, false)
        {

        }
        public HavaleEventArgs(ClsReceptionHavale rec, bool wasEditing) : this(rec, wasEditing, -1)
        {

        }

        public HavaleEventArgs(ClsReceptionHavale rec, bool wasEditing, int adapterPosition)
        {
            HavaleReception = rec;
            WasEditing = wasEditing;
            AdapterPositionToEdit = adapterPosition;
        }

        public HavaleEventArgs(ClsPaymentHavale pay, bool wasEditing, int adapterPosition)
        {
            HavalePayment = pay;
            WasEditing = wasEditing;
            AdapterPositionToEdit = adapterPosition;
        }
        public HavaleEventArgs(ClsPaymentHavale pay, bool wasEditing) : this(pay, wasEditing, -1)
        {

        }
        public HavaleEventArgs(ClsPaymentHavale pay) : this(pay, false)
        {

        }
    }
}
