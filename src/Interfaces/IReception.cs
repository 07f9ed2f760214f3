/*
 * Implementers edit an item at a list position, or remove an item.
 */
namespace IXRIVAN.Interfaces
{
    internal interface IReception
    {
        void EditReceptionItem(object item, int positionToEdit);
        void RemoveReceptionItem(object item);
    }
}
