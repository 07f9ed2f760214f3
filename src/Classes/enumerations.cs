/*
 * Defines two linked code sets. AccessPart numbers 29 parts contiguously from 10 to 38. State
 * numbers the actions inside those parts so that integer division of a State value by 100 gives
 * its part's AccessPart value: Sell_EditPrice 1010 / 100 = 10 = Sell, and Payamak_Send 3804 / 100
 * = 38 = Payamak. The last two digits are the action's offset within its part, so a part has room
 * for at most 99 actions. Nothing in the enums enforces this link; it holds only because of the
 * explicit values.
 */
namespace IXRIVAN.Classes
{
    /// <summary>
    /// Part codes are contiguous from 10 to 38, so every integer in that range names a part, while
    /// 0 through 9 name none.
    /// </summary>
    public enum AccessPart
    {
        Sell = 10,
        Buy = 11,
        BackSell = 12,
        BackBuy = 13,
        Reception = 14,
        Pardakht = 15,
        PishFacotr = 16,
        Tolid = 17,
        ManualSanad = 18,
        User = 19,
        Products = 20,
        Customers = 21,
        Services = 22,
        Depots = 23,
        Sandogh = 24,
        Bank = 25,
        Hazine = 26,
        Bardasht = 27,
        Check = 28,
        Resid = 29,
        Accounting_Reports = 30,
        Emkanat = 31,
        Tools = 32,
        Zayeat = 33,
        HavaleBeyneAnbar = 34,
        Hesab = 35,
        DasteCheck = 36,
        Aghsat = 37,
        Payamak = 38
    }

/// <summary>
/// State prefixes do not always match the AccessPart member name (Products gives Product_,
/// Accounting_Reports gives Report_), so the hundreds digits, not the text, tie a State to its
/// part.
/// </summary>
public enum State
{

    /// <summary>
    /// Sell shares one offset layout with ten other groups (Buy, BackSell, BackBuy, Reception,
    /// Pardakht, PishFactor, ManualSanad, Resid, Zayeat and HavaleBeyneAnbar): 01 Insert, 02
    /// Delete, 03 Update, 04 Update_Self, 05 Delete_Self, 06 Print, 07 Print_Self, 08 Report, 09
    /// ReportSelf.
    /// </summary>
    Sell_Insert = 1001,
    Sell_Delete = 1002,
    Sell_Update =1003,
    Sell_Update_Self =1004,
    Sell_Delete_Self = 1005,
    Sell_Print = 1006,
    Sell_Print_Self = 1007,
    Sell_Report = 1008,
    Sell_ReportSelf = 1009,
    Sell_EditPrice = 1010,
    Sell_CalcSood = 1011,
    Sell_SeeLastMoamelat = 1012,
    Sell_EditDepote = 1013,
    Sell_Restorani = 1014,
    Sell_EditDate=1015,
    Sell_EditFactorNO = 1016,
    Sell_CheckAghsat=1017,
    Sell_GhestBandi = 1018,
    /// <summary>
    /// Extra actions come after the shared nine offsets, so Sell runs to 1019 and Reception adds
    /// 1410, while offsets 01 to 09 stay aligned with the other groups.
    /// </summary>
    Sell_Update_NODate = 1019,

    Buy_Insert = 1101,
    Buy_Delete = 1102,
    Buy_Update = 1103,
    Buy_Update_Self = 1104,
    Buy_Delete_Self = 1105,
    Buy_Print = 1106,
    Buy_Print_Self = 1107,
    Buy_Report = 1108,
    Buy_ReportSelf = 1109,

    BackSell_Insert = 1201,
    BackSell_Delete = 1202,
    BackSell_Update = 1203,
    BackSell_Update_Self = 1204,
    BackSell_Delete_Self = 1205,
    BackSell_Print = 1206,
    BackSell_Print_Self = 1207,
    BackSell_Report = 1208,
    BackSell_ReportSelf = 1209,

    BackBuy_Insert = 1301,
    BackBuy_Delete = 1302,
    BackBuy_Update = 1303,
    BackBuy_Update_Self = 1304,
    BackBuy_Delete_Self = 1305,
    BackBuy_Print = 1306,
    BackBuy_Print_Self = 1307,
    BackBuy_Report = 1308,
    BackBuy_ReportSelf = 1309,

    Reception_Insert = 1401,
    Reception_Delete = 1402,
    Reception_Update = 1403,
    Reception_Update_Self = 1404,
    Reception_Delete_Self = 1405,
    Reception_Print = 1406,
    Reception_Print_Self = 1407,
    Reception_Report = 1408,
    Reception_ReportSelf = 1409,
    Reception_Update_NODate=1410,

    Pardakht_Insert = 1501,
    Pardakht_Delete = 1502,
    Pardakht_Update = 1503,
    Pardakht_Update_Self = 1504,
    Pardakht_Delete_Self = 1505,
    Pardakht_Print = 1506,
    Pardakht_Print_Self = 1507,
    Pardakht_Report = 1508,
    Pardakht_ReportSelf = 1509,

    PishFactor_Insert = 1601,
    PishFactor_Delete = 1602,
    PishFactor_Update = 1603,
    PishFactor_Update_Self = 1604,
    PishFactor_Delete_Self = 1605,
    PishFactor_Print = 1606,
    PishFactor_Print_Self = 1607,
    PishFactor_Report = 1608,
    PishFactor_ReportSelf = 1609,
    PishFactor_Tabdil=1610,


    /// <summary>
    /// Tolid departs from the shared layout because it has no Print members, so offsets 06 and 07
    /// are Report and ReportSelf. A check that assumes offset 06 means Print would match
    /// Tolid_Report (1706).
    /// </summary>
    Tolid_Insert = 1701,
    Tolid_Delete = 1702,
    Tolid_Update = 1703,
    Tolid_Update_Self = 1704,
    Tolid_Delete_Self = 1705,
    Tolid_Report = 1706,
    Tolid_ReportSelf = 1707,
    Tolid_Formula_Insert = 1708,
    Tolid_Formula_Delete = 1709,
    Tolid_Formula_Update = 1710,
    /// <summary>
    /// The formula entries use 1708 to 1710 and then 1713, so 1711 and 1712 cast to State give
    /// unnamed values.
    /// </summary>
    Tolid_Formula_Report = 1713,


    ManualSanad_Insert = 1801,
    ManualSanad_Delete = 1802,
    ManualSanad_Update = 1803,
    ManualSanad_Update_Self = 1804,
    ManualSanad_Delete_Self = 1805,
    ManualSanad_Print = 1806,
    ManualSanad_Print_Self = 1807,
    ManualSanad_Report = 1808,
    ManualSanad_ReportSelf = 1809,

    /// <summary>
    /// User, Product, Customer, Service, Depot, Sandogh, Bank, Hazine, Bardasht, Hesab and
    /// DasteCheck use a second layout: 01 See, 02 Insert, 03 Delete, 04 Update, with group-specific
    /// members from 05 upward.
    /// </summary>
    User_See = 1901,
    User_Insert = 1902,
    User_Delete = 1903,
    User_Update = 1904,
    User_Access = 1905,

    Product_See = 2001,
    Product_Insert = 2002,
    Product_Delete = 2003,
    Product_Update = 2004,
    Product_PrintPriceList = 2005,
    Product_PrintPriceListPic = 2006,
    Product_PrintCatalog = 2007,
    Product_PrintBarcode = 2008,
    Product_SeePointOrder = 2009,
    Product_PrintPointOrder = 2010,
    Product_Cardex = 2011,
    Product_SodoZian = 2012,
    Product_ProductCustomer = 2013,
    Product_BazsaziCode = 2014,
    Product_SabtPrice = 2015,
    Product_SeeMojoodi=2016,
    Product_DastrasiBeKalahayeKhas = 2017,
    Product_UpdateMojodiFirst = 2018,
	Product_SelectionList = 2019,
	Product_SerialA2re = 2020,
	Product_SerialList = 2021,
	Product_RPT_Factors=2022,
    Product_RPT_Tolid=2023,
    Product_RPT_OtherReports=2024,
    Product_RPT_SumReports=2025,
    Product_Takhfif = 2026,
    /// <summary>
    /// Product is the largest group and ends at offset 27 (2027). Offset 100 would give 2100, which
    /// divides to Customer's code 21.
    /// </summary>
    Product_Exel = 2027,

    Customer_See = 2101,
    Customer_Insert = 2102,
    Customer_Delete = 2103,
    Customer_Update = 2104,
    Customer_Print = 2105,
    Customer_SeeGardesh = 2106,
    Customer_PrintGardesh = 2107,
    Customer_SeeGardeshDetail = 2108,
    Customer_PrintGardeshDetail = 2109,
    Customer_UpdateFirstAccount = 2110,
    Customer_DastrasiBeAshkhaseKhas = 2111,
	Customer_SelectionList = 2112,
	Customer_Sell_Report=2113,
	Customer_Buy_Report = 2114,
	Customer_BSell_Report=2115,
	Customer_BBuy_Report=2116,
	Customer_Sood_Report=2117,
	Customer_Last_Report=2118,
    Customer_Bedehi_Generation = 2119,
    Customer_Excel = 2120,

    Service_See = 2201,
    Service_Insert = 2202,
    Service_Delete = 2203,
    Service_Update = 2204,
    Service_Print = 2205,

    Depot_See = 2301,
    Depot_Insert = 2302,
    Depot_Delete = 2303,
    Depot_Update = 2304,

    Sandogh_See = 2401,
    Sandogh_Insert = 2402,
    Sandogh_Delete = 2403,
    Sandogh_Update = 2404,
    Sandogh_SeeGardesh = 2405,
    Sandogh_PrintGardesh = 2406,
    Sandogh_Enteghal = 2407,

    Bank_See = 2501,
    Bank_Insert = 2502,
    Bank_Delete = 2503,
    Bank_Update = 2504,
    Bank_SeeGardesh = 2505,
    Bank_PrintGardesh = 2506,
    Bank_BardashtVajh = 2507,
    Bank_VarizVajh = 2508,
    Bank_VarizSod = 2509,
    Bank_KasreKarmozd = 2510,
    Bank_Enteghal = 2511,

    Hazine_See = 2601,
    Hazine_Insert = 2602,
    Hazine_Delete = 2603,
    Hazine_Update = 2604,

    Bardasht_See = 2701,
    Bardasht_Insert = 2702,
    Bardasht_Delete = 2703,
    Bardasht_Update = 2704,

    /// <summary>
    /// Check follows neither shared layout, so its offsets have to be read member by member.
    /// </summary>
    Check_Daryaftani = 2801,
    Check_Pardakhtani = 2802,
    Check_BedehiTalab = 2803,
    Check_Print = 2804,
    Check_PrintDesign = 2805,
    Check_VaredeA2reInsert = 2806,
    Check_SadereA2reInsert = 2807,
    Check_SeeList = 2808,
    Check_NemodareMahiane = 2809,
    Check_Yadavari = 2810,


    Resid_Insert = 2901,
    Resid_Delete = 2902,
    Resid_Update = 2903,
    Resid_Update_Self = 2904,
    Resid_Delete_Self = 2905,
    Resid_Print = 2906,
    Resid_Print_Self = 2907,
    Resid_Report = 2908,
    Resid_ReportSelf = 2909,
    Resid_Tahvil = 2910,
    Resid_Tahvil_Self = 2911,

    Report_Rozane = 3001,
    Report_Rozname = 3002,
    Report_Moein = 3003,
    Report_TarazAzmayeshi = 3004,
    Report_SodoZian = 3005,
    Report_Tarazname = 3006,
    Report_TarazeHesabha = 3007,
    Report_Asnad = 3008,
    Report_Kol = 3009,
    Report_Tafsil = 3010,
    Report_HesabKoli = 3011,

	Emkanat_Tanzimat = 3101,
    Emkanat_Backup = 3102,
    Emkanat_Restore = 3103,
    Emkanat_Bazsazi = 3104,
    Emkanat_DateTime = 3105,
    Emkanat_SanadSort = 3106,
    Emkanat_Query = 3107,

    /// <summary>
    /// Tools fills 3201 to 3213 with no gap. Its SanadSort (3212) is a separate value from
    /// Emkanat_SanadSort (3106), so the part decides which of the two is meant.
    /// </summary>
    Tools_ReportDesign = 3201,
    Tools_Calculator = 3202,
    Tools_Notebook = 3203,
    Tools_Rahnama = 3204,
    Tools_Software = 3205,
	Tools_RasGiri = 3206,
    Tolls_About = 3207,
	Tools_Activate = 3208,
	Tools_TanzimatevijeAsnaf = 3209,
	Tools_AdminPass = 3210,
	Tools_MaliYearTransfer = 3211,
	Tools_SanadSort = 3212,
	Tools_Log = 3213,

	Zayeat_Insert = 3301,
    Zayeat_Delete = 3302,
    Zayeat_Update = 3303,
    Zayeat_Update_Self = 3304,
    Zayeat_Delete_Self = 3305,
    Zayeat_Print = 3306,
    Zayeat_Print_Self = 3307,
    Zayeat_Report = 3308,
    Zayeat_ReportSelf = 3309,

    HavaleBeyneAnbar_Insert = 3401,
    HavaleBeyneAnbar_Delete = 3402,
    HavaleBeyneAnbar_Update = 3403,
    HavaleBeyneAnbar_Update_Self = 3404,
    HavaleBeyneAnbar_Delete_Self = 3405,
    HavaleBeyneAnbar_Print = 3406,
    HavaleBeyneAnbar_Print_Self = 3407,
    HavaleBeyneAnbar_Report = 3408,
    HavaleBeyneAnbar_ReportSelf = 3409,

    Hesab_See = 3501,
    Hesab_Insert = 3502,
    Hesab_Delete = 3503,
    Hesab_Update = 3504,
    Hesab_SeeAccount = 3505,
    Hesab_Print = 3506,
    Hesab_Kol = 3507,
    Hesab_Moein = 3508,
    Hesab_Tafsil = 3509,


    DasteCheck_See = 3601,
    DasteCheck_Insert = 3602,
    DasteCheck_Delete = 3603,
	DasteCheck_Update = 3604,
	DasteCheck_Print = 3605,


	/// <summary>
	/// Aghsat interleaves two subsets: M uses offsets 01 to 03 and 08, and SH uses 04 to 07. The
	/// offset alone therefore does not tell which subset a value belongs to.
	/// </summary>
	Aghsat_M_Insert = 3701,
	Aghsat_M_Report = 3702,
	Aghsat_M_Amaliat = 3703,
	Aghsat_SH_Insert = 3704,
	Aghsat_SH_Report = 3705,
	Aghsat_SH_Amaliat = 3706,
	Aghsat_SH_Group = 3707,
	Aghsat_M_Group = 3708,

	/// <summary>
	/// Payamak, part 38, is the last block, and 3807 is the highest State value.
	/// </summary>
	Payamak_Payamak = 3801,
	Payamak_Mokhatab = 3802,
	Payamak_Daftarche = 3803,
	Payamak_Send = 3804,
	Payamak_Ersali = 3805,
	Payamak_DarErsal = 3806,
	Payamak_Daryafti = 3807,



}
}
