/*
 * The status of a single visit. XML serialization uses the text in each XmlEnum attribute, so
 * renaming a member leaves its XML form unchanged while the attribute stays.
 */
using System.Xml.Serialization;

namespace IXRIVAN.Enum
{
    public enum VisitDetailStatus
    {
        [XmlEnum("Unknown")]
        Unknown = 0,
        [XmlEnum("Future")]
        Future = 1,
        [XmlEnum("Ordered")]
        Ordered = 2,
        [XmlEnum("ReturnAgain")]
        ReturnAgain = 3,
        [XmlEnum("CustomerMoved")]
        CustomerMoved = 4,
        [XmlEnum("CustomerClosed")]
        CustomerClosed = 5,
        [XmlEnum("InventoryFull")]
        InventoryFull = 6,
        /// <summary>
        /// Other is 30, not 7, so stored numbers jump after InventoryFull.
        /// </summary>
        [XmlEnum("Other")]
        Other = 30,
    }
}
