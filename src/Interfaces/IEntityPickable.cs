/*
 * A picker callback: SetEntity passes the chosen id, and Cancel ends the pick without one.
 */
namespace IXRIVAN.Interfaces
{
    internal interface IEntityPickable
    {
        void SetEntity(int entityId);
        void Cancel();
    }
}
