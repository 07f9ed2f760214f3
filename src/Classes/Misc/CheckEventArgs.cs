/*
 * Carries either a check reception or a check payment to an event handler. It also records whether
 * the item came from editing and which adapter row it belongs to. Each constructor fills just one
 * of the two item properties and leaves the other null, so a handler can tell the kind by which
 * one is set. The shorter overloads default wasEditing to false and the position to -1.
 */
using System;
using IXRIVAN.DAL;

namespace IXRIVAN.Classes.Misc
{
    class CheckEventArgs : EventArgs
    {
        public ClsReceptionCheck CheckReception { get; set; }
        public ClsPaymentCheckSh CheckPayment { get; set; }
        public bool WasEditing { get; set; }
        public int AdapterPositionToEdit { get; set; }
        public CheckEventArgs(ClsReceptionCheck rec) : this(rec, false)
        {

        }
        public CheckEventArgs(ClsReceptionCheck rec, bool wasEditing) : this(rec, wasEditing, -1)
        {

        }

        public CheckEventArgs(ClsReceptionCheck rec, bool wasEditing, int adapterPositionToEdit)
        {
            CheckReception = rec;
            WasEditing = wasEditing;
            AdapterPositionToEdit = adapterPositionToEdit;
        }
        public CheckEventArgs(ClsPaymentCheckSh pay, bool wasEditing, int adapterPositionToEdit)
        {
            CheckPayment = pay;
            WasEditing = wasEditing;
            AdapterPositionToEdit = adapterPositionToEdit;
        }
        public CheckEventArgs(ClsPaymentCheckSh pay, bool wasEditing) : this(pay, wasEditing, -1)
        {

        }
        public CheckEventArgs(ClsPaymentCheckSh pay) : this(pay, false)
        {

        }
    }
}
