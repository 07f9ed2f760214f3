namespace IXRIVAN.galtemex.Payment {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2558.0")]
    public delegate void Pardakht_ListByIdsCompletedEventHandler(object sender, Pardakht_ListByIdsCompletedEventArgs e);
}
