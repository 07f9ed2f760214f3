/*
 * Transaction kinds, each with a fixed numeric code. The codes are not contiguous or in member
 * order, so stored numbers must be cast directly rather than mapped by position.
 */
namespace IXRIVAN.Enum
{
    public enum GardeshType
    {
        Daryaft = 91,
        Pardakht = 92,
        Sell = 93,
        Buy = 94,
        Aval2re = 95,
        BargashtCh = 96,
        BargashtBuy = 97,
        BargashtSell = 98,
        ChSHBargashtiAval2re = 99,
        PardakhtCheckSH = 11,
        VajheCheckN = 12,
        EnteghalVajhBeinBank = 13,
        EnteghalVajhBeinSandogh = 14,
        KasrKarmozdAzBank = 15,
        VarizVajheNBeBank = 16,
        VarizSoodBeBank = 17,
        BardasshtNAzBank = 18,
        ElamVosolCh = 19,
        SanadHesabdari = 50,
        Tolid = 20,
        Zayeat = 21,
        /// <summary>
        /// Zero is the enum default, so an unset transaction kind reads as None.
        /// </summary>
        None = 0,
    }
}
