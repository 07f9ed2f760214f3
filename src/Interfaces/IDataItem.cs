/*
 * An item that can remove itself, returning a bool for the outcome.
 */
namespace IXRIVAN.Interfaces
{
    public interface IDataItem
    {
        bool Remove();
    }
}
