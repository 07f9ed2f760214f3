/*
 * Product orderings in pairs: each odd value ascends, and the next even value descends on the same
 * field.
 */
namespace IXRIVAN.Enum
{
    internal enum ProductSort
    {
        NameAsc = 1,
        NameDesc = 2,
        CodeAsc = 3,
        CodeDesc = 4,
        PriceAsc = 5,
        PriceDesc = 6,
        InventoryAsc = 7,
        InventoryDesc = 8,
    }
}
