/*
 * The state of a visit tour, written to XML by its attribute texts. AdminClosed is 15, not 4, so
 * numbers are not contiguous.
 */
using System.Xml.Serialization;

namespace IXRIVAN.Enum
{
    public enum VisitTourStatus
    {
        [XmlEnum("Unknown")]
        Unknown = 0,
        [XmlEnum("FutureVisit")]
        FutureVisit = 1,
        [XmlEnum("VisitorStarted")]
        VisitorStarted = 2,
        [XmlEnum("VisitorFinished")]
        VisitorFinished = 3,
        [XmlEnum("AdminClosed")]
        AdminClosed = 15,
    }
}
