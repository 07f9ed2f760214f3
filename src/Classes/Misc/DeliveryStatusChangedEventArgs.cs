/*
 * Carries a delivery status string and the reception it applies to, for handlers of a status
 * change event.
 */
using System;
using IXRIVAN.DAL;

namespace IXRIVAN.Classes.Misc
{
    public class DeliveryStatusChangedEventArgs : EventArgs
    {
        public string Status { get; set; }
        public ClsReception Item { get; set; }

        public DeliveryStatusChangedEventArgs(string status, ClsReception item)
        {
            Status = status;
            Item = item;
        }
    }
}
