using System;
using IXRIVAN.DAL;

namespace IXRIVAN.Classes.Misc
{
    /// <summary>
    /// A product's quantity picked in NumberPickerDialogFragment: the quantity in the main unit,
    /// in the second unit, the unit id, and the invoice it was picked for.
    /// </summary>
    class ProductValueChangedEventArgs : EventArgs
    {
        public int ProductId { get; set; }
        public float Qt { get; set; }
        public float Qt2 { get; set; }
        public short vId { get; set; }
        public ClsPishFactor Pishfactor { get; set; }
    }
}
