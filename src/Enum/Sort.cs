/*
 * List orderings by date or price, where odd values ascend and even values descend.
 */
namespace IXRIVAN.Enum
{
    internal enum Sort
    {
        Date = 1,
        DateDescending = 2,
        Price = 3,
        PriceDescending = 4,
    }
}
