/*
 * Gives SanadType fixed integer codes in three sets. Most fall in hundred-blocks from 9100 to
 * 9900, where the first two digits group related members. A second set uses round hundreds from
 * 1100 to 2100 plus 5000. None is 0, which is also the default value of an unassigned SanadType
 * field.
 */
namespace IXRIVAN.DAL {
	public enum SanadType {
		DaryaftN = 9101,
		DaryaftCh = 9102,
		DaryaftH = 9103,
		PardakhtN = 9201,
		PardakhtChSh = 9202,
		PardakhtChAshkhas = 9203,
		PardakhtBank = 9204,
		/// <summary>
		/// The four trade blocks (Sell 93xx, Buy 94xx, BargashtBuy 97xx, BargashtSell 98xx) share
		/// some last two digits. For example, Keraye ends in 03, Tax in 07 and Avarez in 08 in all
		/// four: 9307, 9407, 9707 and 9807.
		/// </summary>
		SellPrd = 9300,
		SellService = 9301,
		SellDiscount = 9302,
		SellKeraye = 9303,
		SellBazaryab = 9304,
		SellMaliyat = 9305,
		SellTax = 9307,
		SellAvarez = 9308,
		BuyPrd = 9400,
		BuyDiscount = 9401,
		BuyKeraye = 9403,
		BuyMaliyat = 9405,
		BuyHFactorBuy = 9406,
		BuyTax = 9407,
		BuyAvarez = 9408,
		HDarAval2Re = 9501,
		HParAval2Re = 9502,
		Aval2ReBank = 9503,
		Aval2ReSandogh = 9504,
		ChParAval2Re = 9505,
		ChDarAval2Re = 9506,
		MojodiAval2Re = 9507,
		BargashtChDarAval2Re = 9601,
		BargashtChdarTol2Re = 9602,
		BargashtBuyPrd = 9700,
		BargashtBuyDiscount = 9702,
		BargashtBuyKeraye = 9703,
		BargashtBuyTax = 9707,
		BargashtBuyAvarez = 9708,
		BargashtSellPrd = 9800,
		BargashtSellDiscount = 9802,
		BargashtSellKeraye = 9803,
		BargashtSellBazaryab = 9804,
		BargashtSellTax = 9807,
		BargashtSellAvarez = 9808,
		ChShBargashtiAval2Re = 9901,
		ChShBargashtiTol2Re = 9902,
		PardakhtCheckSh = 1100,
		VajheCheckN = 1200,
		EnteghalVajhBeinBank = 1300,
		EnteghalVajhBeinSandogh = 1400,
		KasrKarmozdAzBank = 1500,
		VarizVajheNBeBank = 1600,
		VarizSoodBeBank = 1700,
		BardasshtNAzBank = 1800,
		ElamVosolCh = 1900,
		SanadHesabdari = 5000,
		Tolid = 2000,
		Zayeat=2100,
		None = 0
	}
}
