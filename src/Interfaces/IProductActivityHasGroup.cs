/*
 * Implementers receive separate click-down and click-up callbacks, each carrying the ClsPrdGroup
 * involved.
 */
using IXRIVAN.DAL;

namespace IXRIVAN.Interfaces
{
    internal interface IProductActivityHasGroup
    {
        void GroupItemClickedDown(ClsPrdGroup group);
        void GroupItemClickedUp(ClsPrdGroup group);
    }
}
