/*
 * Kinds of entity that can be picked, with Customer as the zero default.
 */
namespace IXRIVAN.Enum
{
    internal enum PickType
    {
        Customer = 0,
        Product = 1,
        Cost = 2,
        Withdraw = 3,
    }
}
