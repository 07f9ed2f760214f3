namespace IXRIVAN.Enum
{
    /// <summary>
    /// Price level of a product list; Level1 to Level8 are the eight sell prices, None the default.
    /// </summary>
    public enum ProductPriceLevel
    {
        None = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
    }
}
