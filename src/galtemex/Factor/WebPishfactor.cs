namespace IXRIVAN.galtemex.Factor {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebPishfactor {
        
        private int idField;
        
        private int id2Field;
        
        private System.Guid gUIDField;
        
        private System.DateTime dateField;
        
        private string descriptionField;
        
        private int hIDField;
        
        private short factorTypeField;
        
        private short priceTypeField;
        
        private int userAccIdField;
        
        private int user_Department_IDField;
        
        private bool isReadField;
        
        private decimal kerayeField;
        
        private int kerayeHIDField;
        
        private short kerayeHTypeField;
        
        private System.Guid receptionGUIDField;
        
        private ENSource sourceField;
        
        private webPishfactorDetails[] listKalaField;
        
        private decimal discountField;
        
        private decimal rDiscountField;
        
        private decimal sumKalaField;
        
        private decimal sumKhadamatField;
        
        private decimal sumField;
        
        private decimal avarezField;
        
        private decimal taxField;
        
        private decimal totalSumField;
        
        private decimal totalBazaryabField;
        
        private int b1HTreeIDField;
        
        private decimal b1Field;
        
        private decimal b2Field;
        
        private decimal b3Field;
        
        private decimal b4Field;
        
        private int taxHTreeIDField;
        
        private int avarezHTreeIDField;
        
        private string customerFullNameField;
        
        private string bazaeyabFullNameField;
        
        private int serverPC_IDField;
        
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
        public int Id2 {
            get {
                return this.id2Field;
            }
            set {
                this.id2Field = value;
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
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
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
        public int HID {
            get {
                return this.hIDField;
            }
            set {
                this.hIDField = value;
            }
        }
        
        /// <remarks/>
        public short FactorType {
            get {
                return this.factorTypeField;
            }
            set {
                this.factorTypeField = value;
            }
        }
        
        /// <remarks/>
        public short PriceType {
            get {
                return this.priceTypeField;
            }
            set {
                this.priceTypeField = value;
            }
        }
        
        /// <remarks/>
        public int UserAccId {
            get {
                return this.userAccIdField;
            }
            set {
                this.userAccIdField = value;
            }
        }
        
        /// <remarks/>
        public int User_Department_ID {
            get {
                return this.user_Department_IDField;
            }
            set {
                this.user_Department_IDField = value;
            }
        }
        
        /// <remarks/>
        public bool IsRead {
            get {
                return this.isReadField;
            }
            set {
                this.isReadField = value;
            }
        }
        
        /// <remarks/>
        public decimal Keraye {
            get {
                return this.kerayeField;
            }
            set {
                this.kerayeField = value;
            }
        }
        
        /// <remarks/>
        public int KerayeHID {
            get {
                return this.kerayeHIDField;
            }
            set {
                this.kerayeHIDField = value;
            }
        }
        
        /// <remarks/>
        public short KerayeHType {
            get {
                return this.kerayeHTypeField;
            }
            set {
                this.kerayeHTypeField = value;
            }
        }
        
        /// <remarks/>
        public System.Guid ReceptionGUID {
            get {
                return this.receptionGUIDField;
            }
            set {
                this.receptionGUIDField = value;
            }
        }
        
        /// <remarks/>
        public ENSource Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        /// <remarks/>
        public webPishfactorDetails[] ListKala {
            get {
                return this.listKalaField;
            }
            set {
                this.listKalaField = value;
            }
        }
        
        /// <remarks/>
        public decimal Discount {
            get {
                return this.discountField;
            }
            set {
                this.discountField = value;
            }
        }
        
        /// <remarks/>
        public decimal RDiscount {
            get {
                return this.rDiscountField;
            }
            set {
                this.rDiscountField = value;
            }
        }
        
        /// <remarks/>
        public decimal SumKala {
            get {
                return this.sumKalaField;
            }
            set {
                this.sumKalaField = value;
            }
        }
        
        /// <remarks/>
        public decimal SumKhadamat {
            get {
                return this.sumKhadamatField;
            }
            set {
                this.sumKhadamatField = value;
            }
        }
        
        /// <remarks/>
        public decimal Sum {
            get {
                return this.sumField;
            }
            set {
                this.sumField = value;
            }
        }
        
        /// <remarks/>
        public decimal Avarez {
            get {
                return this.avarezField;
            }
            set {
                this.avarezField = value;
            }
        }
        
        /// <remarks/>
        public decimal Tax {
            get {
                return this.taxField;
            }
            set {
                this.taxField = value;
            }
        }
        
        /// <remarks/>
        public decimal TotalSum {
            get {
                return this.totalSumField;
            }
            set {
                this.totalSumField = value;
            }
        }
        
        /// <remarks/>
        public decimal TotalBazaryab {
            get {
                return this.totalBazaryabField;
            }
            set {
                this.totalBazaryabField = value;
            }
        }
        
        /// <remarks/>
        public int B1HTreeID {
            get {
                return this.b1HTreeIDField;
            }
            set {
                this.b1HTreeIDField = value;
            }
        }
        
        /// <remarks/>
        public decimal B1 {
            get {
                return this.b1Field;
            }
            set {
                this.b1Field = value;
            }
        }
        
        /// <remarks/>
        public decimal B2 {
            get {
                return this.b2Field;
            }
            set {
                this.b2Field = value;
            }
        }
        
        /// <remarks/>
        public decimal B3 {
            get {
                return this.b3Field;
            }
            set {
                this.b3Field = value;
            }
        }
        
        /// <remarks/>
        public decimal B4 {
            get {
                return this.b4Field;
            }
            set {
                this.b4Field = value;
            }
        }
        
        /// <remarks/>
        public int TaxHTreeID {
            get {
                return this.taxHTreeIDField;
            }
            set {
                this.taxHTreeIDField = value;
            }
        }
        
        /// <remarks/>
        public int AvarezHTreeID {
            get {
                return this.avarezHTreeIDField;
            }
            set {
                this.avarezHTreeIDField = value;
            }
        }
        
        /// <remarks/>
        public string CustomerFullName {
            get {
                return this.customerFullNameField;
            }
            set {
                this.customerFullNameField = value;
            }
        }
        
        /// <remarks/>
        public string BazaeyabFullName {
            get {
                return this.bazaeyabFullNameField;
            }
            set {
                this.bazaeyabFullNameField = value;
            }
        }
        
        /// <remarks/>
        public int ServerPC_ID {
            get {
                return this.serverPC_IDField;
            }
            set {
                this.serverPC_IDField = value;
            }
        }
    }
}
