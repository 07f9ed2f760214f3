namespace IXRIVAN.galtemex.FileManagement
{
    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.7.2612.0")]
    [System.Xml.Serialization.XmlType(Namespace = "http://PelvoLor.ir/webservice/")]
    public enum FileManagment_Parts
    {
        None = 0,
        Slider = 1,
        Logo_Icon_Banner = 2,
        Pic_PRD = 3,
        PicCustomers = 4,
        PicSign = 5,
        Ticket = 6,
        Other = 7,
        Pic_PrdGroup = 8,
        IxriVanBackup = 9,
    }
}
