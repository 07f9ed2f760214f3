/*
 * Carries either a cash reception or a cash payment to an event handler. It also records whether
 * the item came from editing and which adapter row it belongs to. Each constructor sets only one
 * of the two items and leaves the other null, so a handler can tell the kind by which one is set.
 * The shorter overloads default editing to false and the position to -1.
 */
using System;
using IXRIVAN.DAL;

namespace IXRIVAN.Classes.Misc
{
    class CashEventArgs : EventArgs
    {
        public ClsReceptionNaghd CashReception { get; set; }
        public ClsPaymentNaghd CashPayment { get; set; }
        public bool WasEditing { get; set; }
        public int AdapterPositionToEdit { get; set; }
        public CashEventArgs(ClsReceptionNaghd rec) : this(rec, false)
        {

        }
        public CashEventArgs(ClsReceptionNaghd rec, bool editing) : this(rec, editing, -1)
        {

        }
 
        public CashEventArgs(ClsReceptionNaghd rec, bool editing, int adapterPosition)
        {
            CashReception = rec;
            WasEditing = editing;
            AdapterPositionToEdit = adapterPosition;
        }
        public CashEventArgs(ClsPaymentNaghd pay, bool editing, int adapterPosition)
        {
            CashPayment = pay;
            WasEditing = editing;
            AdapterPositionToEdit = adapterPosition;
        }
        public CashEventArgs(ClsPaymentNaghd pay, bool editing) : this(pay, editing, -1)
        {

        }
        public CashEventArgs(ClsPaymentNaghd pay) : this(pay, false)
        {

        }
    }
}
