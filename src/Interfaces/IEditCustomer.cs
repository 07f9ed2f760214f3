/*
 * Implementers refresh their customer data when Reload is called.
 */
namespace IXRIVAN.Interfaces
{
    internal interface IEditCustomer
    {
        void Reload();
    }
}
