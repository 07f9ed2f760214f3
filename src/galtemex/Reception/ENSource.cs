namespace IXRIVAN.galtemex.Reception
{
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.7.2612.0")]
    [System.Xml.Serialization.XmlType(Namespace = "http://PelvoLor.ir/webservice/")]
    public enum ENSource
    {
        None = 0,
        Accounting = 1,
        Android = 2,
        Baje = 3,
        Site = 4,
        TimeAttendance = 5,
        WebNP = 6,
        Department = 7,
        PayamakWeb = 8,
        PayamakGSM = 9,
        FarakhaneSoti = 10,
        ZeroFishNO = 11,
        ScaleDal = 12,
        ChekPrint = 13,
        Other = 14,
        ServerTCP = 15,
        WebScrapper = 16,
        OtherNPBackupService = 17,
        Android_HesabYar = 18,
        Android_SefareshGir = 19,
        Android_BMS = 20,
        IOS_HesabYar = 21,
        IOS_SefareshGir = 22,
    }
}
