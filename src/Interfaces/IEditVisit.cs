/*
 * Implementers receive the VisitDet record to work on through SetVisit.
 */
using IXRIVAN.DAL;

namespace IXRIVAN.Interfaces
{
    internal interface IEditVisit
    {
        void SetVisit(VisitDet item);
    }
}
