/*
 * Implementers are given the customer to work with by numeric id.
 */
namespace IXRIVAN.Interfaces
{
    internal interface IDependsOnCustomer
    {
        void SetCustomer(int customerId);
    }
}
