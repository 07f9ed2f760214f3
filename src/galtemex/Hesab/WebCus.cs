namespace IXRIVAN.galtemex.Hesab {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebCus {
        
        private int idField;
        
        private short depIDField;
        
        private string nameField;
        
        private string familyField;
        
        private short titleField;
        
        private short idGroupField;
        
        private string codeField;
        
        private string tel1Field;
        
        private string tel2Field;
        
        private string faxField;
        
        private string mob1Field;
        
        private string mob2Field;
        
        private string address1Field;
        
        private string address2Field;
        
        private string zipField;
        
        private string descriptionField;
        
        private decimal accountFirstField;
        
        private decimal accountField;
        
        private bool statusField;
        
        private decimal etebarCheckField;
        
        private decimal etebarField;
        
        private string eghtesadiNoField;
        
        private string codeMeliField;
        
        private string companyField;
        
        private string jobField;
        
        private int visitorIdField;
        
        private string picFaceField;
        
        private string picSignField;
        
        private System.Guid gUIDField;
        
        private short defPriceField;
        
        private string locationField;
        
        private short hesabTypeField;
        
        private System.DateTime dateField;
        
        private System.DateTime modifiedField;
        
        private string rSTR1Field;
        
        private string rSTR2Field;
        
        private string rSTR3Field;
        
        private string rSTR4Field;
        
        private string rSTR5Field;
        
        private string rSTR6Field;
        
        private string rSTR7Field;
        
        private string rSTR8Field;
        
        private string rSTR9Field;
        
        private string rSTR10Field;
        
        private string rT1Field;
        
        private string rT2Field;
        
        private string rT3Field;
        
        private string rT4Field;
        
        private string rT5Field;
        
        private string rT6Field;
        
        private string rT7Field;
        
        private string rT8Field;
        
        private string rT9Field;
        
        private string rT10Field;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public short DepID {
            get {
                return this.depIDField;
            }
            set {
                this.depIDField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string Family {
            get {
                return this.familyField;
            }
            set {
                this.familyField = value;
            }
        }
        
        /// <remarks/>
        public short Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        /// <remarks/>
        public short IdGroup {
            get {
                return this.idGroupField;
            }
            set {
                this.idGroupField = value;
            }
        }
        
        /// <remarks/>
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        public string Tel1 {
            get {
                return this.tel1Field;
            }
            set {
                this.tel1Field = value;
            }
        }
        
        /// <remarks/>
        public string Tel2 {
            get {
                return this.tel2Field;
            }
            set {
                this.tel2Field = value;
            }
        }
        
        /// <remarks/>
        public string Fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }
        
        /// <remarks/>
        public string Mob1 {
            get {
                return this.mob1Field;
            }
            set {
                this.mob1Field = value;
            }
        }
        
        /// <remarks/>
        public string Mob2 {
            get {
                return this.mob2Field;
            }
            set {
                this.mob2Field = value;
            }
        }
        
        /// <remarks/>
        public string Address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
            }
        }
        
        /// <remarks/>
        public string Address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
            }
        }
        
        /// <remarks/>
        public string Zip {
            get {
                return this.zipField;
            }
            set {
                this.zipField = value;
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public decimal AccountFirst {
            get {
                return this.accountFirstField;
            }
            set {
                this.accountFirstField = value;
            }
        }
        
        /// <remarks/>
        public decimal Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        /// <remarks/>
        public bool Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        public decimal EtebarCheck {
            get {
                return this.etebarCheckField;
            }
            set {
                this.etebarCheckField = value;
            }
        }
        
        /// <remarks/>
        public decimal Etebar {
            get {
                return this.etebarField;
            }
            set {
                this.etebarField = value;
            }
        }
        
        /// <remarks/>
        public string EghtesadiNo {
            get {
                return this.eghtesadiNoField;
            }
            set {
                this.eghtesadiNoField = value;
            }
        }
        
        /// <remarks/>
        public string CodeMeli {
            get {
                return this.codeMeliField;
            }
            set {
                this.codeMeliField = value;
            }
        }
        
        /// <remarks/>
        public string Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        /// <remarks/>
        public string Job {
            get {
                return this.jobField;
            }
            set {
                this.jobField = value;
            }
        }
        
        /// <remarks/>
        public int VisitorId {
            get {
                return this.visitorIdField;
            }
            set {
                this.visitorIdField = value;
            }
        }
        
        /// <remarks/>
        public string PicFace {
            get {
                return this.picFaceField;
            }
            set {
                this.picFaceField = value;
            }
        }
        
        /// <remarks/>
        public string PicSign {
            get {
                return this.picSignField;
            }
            set {
                this.picSignField = value;
            }
        }
        
        /// <remarks/>
        public System.Guid GUID {
            get {
                return this.gUIDField;
            }
            set {
                this.gUIDField = value;
            }
        }
        
        /// <remarks/>
        public short DefPrice {
            get {
                return this.defPriceField;
            }
            set {
                this.defPriceField = value;
            }
        }
        
        /// <remarks/>
        public string Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
        /// <remarks/>
        public short HesabType {
            get {
                return this.hesabTypeField;
            }
            set {
                this.hesabTypeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Modified {
            get {
                return this.modifiedField;
            }
            set {
                this.modifiedField = value;
            }
        }
        
        /// <remarks/>
        public string RSTR1 {
            get {
                return this.rSTR1Field;
            }
            set {
                this.rSTR1Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR2 {
            get {
                return this.rSTR2Field;
            }
            set {
                this.rSTR2Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR3 {
            get {
                return this.rSTR3Field;
            }
            set {
                this.rSTR3Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR4 {
            get {
                return this.rSTR4Field;
            }
            set {
                this.rSTR4Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR5 {
            get {
                return this.rSTR5Field;
            }
            set {
                this.rSTR5Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR6 {
            get {
                return this.rSTR6Field;
            }
            set {
                this.rSTR6Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR7 {
            get {
                return this.rSTR7Field;
            }
            set {
                this.rSTR7Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR8 {
            get {
                return this.rSTR8Field;
            }
            set {
                this.rSTR8Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR9 {
            get {
                return this.rSTR9Field;
            }
            set {
                this.rSTR9Field = value;
            }
        }
        
        /// <remarks/>
        public string RSTR10 {
            get {
                return this.rSTR10Field;
            }
            set {
                this.rSTR10Field = value;
            }
        }
        
        /// <remarks/>
        public string RT1 {
            get {
                return this.rT1Field;
            }
            set {
                this.rT1Field = value;
            }
        }
        
        /// <remarks/>
        public string RT2 {
            get {
                return this.rT2Field;
            }
            set {
                this.rT2Field = value;
            }
        }
        
        /// <remarks/>
        public string RT3 {
            get {
                return this.rT3Field;
            }
            set {
                this.rT3Field = value;
            }
        }
        
        /// <remarks/>
        public string RT4 {
            get {
                return this.rT4Field;
            }
            set {
                this.rT4Field = value;
            }
        }
        
        /// <remarks/>
        public string RT5 {
            get {
                return this.rT5Field;
            }
            set {
                this.rT5Field = value;
            }
        }
        
        /// <remarks/>
        public string RT6 {
            get {
                return this.rT6Field;
            }
            set {
                this.rT6Field = value;
            }
        }
        
        /// <remarks/>
        public string RT7 {
            get {
                return this.rT7Field;
            }
            set {
                this.rT7Field = value;
            }
        }
        
        /// <remarks/>
        public string RT8 {
            get {
                return this.rT8Field;
            }
            set {
                this.rT8Field = value;
            }
        }
        
        /// <remarks/>
        public string RT9 {
            get {
                return this.rT9Field;
            }
            set {
                this.rT9Field = value;
            }
        }
        
        /// <remarks/>
        public string RT10 {
            get {
                return this.rT10Field;
            }
            set {
                this.rT10Field = value;
            }
        }
    }
}
