namespace IXRIVAN.galtemex.Reports {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebSanadDetail {
        
        private short hTypeField;
        
        private int hIdField;
        
        private System.DateTime dateField;
        
        private string descriptionField;
        
        private int aSIDField;
        
        private short aSTypeField;
        
        private decimal debitField;
        
        private decimal creditField;
        
        private decimal remField;
        
        private short uIdField;
        
        private int sanadNOField;
        
        private int sanadStField;
        
        private int kolIdField;
        
        private int moeinIdField;
        
        private int tafsilIdField;
        
        private System.DateTime modifiedField;
        
        private string serialField;
        
        private decimal discountField;
        
        private decimal priceField;
        
        private float qTField;
        
        private float qT2Field;
        
        private int id2Field;
        
        private decimal bazaryabField;
        
        private short vIdField;
        
        private short dPTIDField;
        
        private int prdIdField;
        
        private string rDescField;
        
        private short typeIdField;
        
        private string sanadDescField;
        
        private System.DateTime dateMoaserField;
        
        /// <remarks/>
        public short HType {
            get {
                return this.hTypeField;
            }
            set {
                this.hTypeField = value;
            }
        }
        
        /// <remarks/>
        public int HId {
            get {
                return this.hIdField;
            }
            set {
                this.hIdField = value;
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
        public int ASID {
            get {
                return this.aSIDField;
            }
            set {
                this.aSIDField = value;
            }
        }
        
        /// <remarks/>
        public short ASType {
            get {
                return this.aSTypeField;
            }
            set {
                this.aSTypeField = value;
            }
        }
        
        /// <remarks/>
        public decimal Debit {
            get {
                return this.debitField;
            }
            set {
                this.debitField = value;
            }
        }
        
        /// <remarks/>
        public decimal Credit {
            get {
                return this.creditField;
            }
            set {
                this.creditField = value;
            }
        }
        
        /// <remarks/>
        public decimal Rem {
            get {
                return this.remField;
            }
            set {
                this.remField = value;
            }
        }
        
        /// <remarks/>
        public short UId {
            get {
                return this.uIdField;
            }
            set {
                this.uIdField = value;
            }
        }
        
        /// <remarks/>
        public int SanadNO {
            get {
                return this.sanadNOField;
            }
            set {
                this.sanadNOField = value;
            }
        }
        
        /// <remarks/>
        public int SanadSt {
            get {
                return this.sanadStField;
            }
            set {
                this.sanadStField = value;
            }
        }
        
        /// <remarks/>
        public int KolId {
            get {
                return this.kolIdField;
            }
            set {
                this.kolIdField = value;
            }
        }
        
        /// <remarks/>
        public int MoeinId {
            get {
                return this.moeinIdField;
            }
            set {
                this.moeinIdField = value;
            }
        }
        
        /// <remarks/>
        public int TafsilId {
            get {
                return this.tafsilIdField;
            }
            set {
                this.tafsilIdField = value;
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
        public string Serial {
            get {
                return this.serialField;
            }
            set {
                this.serialField = value;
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
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        /// <remarks/>
        public float QT {
            get {
                return this.qTField;
            }
            set {
                this.qTField = value;
            }
        }
        
        /// <remarks/>
        public float QT2 {
            get {
                return this.qT2Field;
            }
            set {
                this.qT2Field = value;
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
        public decimal Bazaryab {
            get {
                return this.bazaryabField;
            }
            set {
                this.bazaryabField = value;
            }
        }
        
        /// <remarks/>
        public short VId {
            get {
                return this.vIdField;
            }
            set {
                this.vIdField = value;
            }
        }
        
        /// <remarks/>
        public short DPTID {
            get {
                return this.dPTIDField;
            }
            set {
                this.dPTIDField = value;
            }
        }
        
        /// <remarks/>
        public int PrdId {
            get {
                return this.prdIdField;
            }
            set {
                this.prdIdField = value;
            }
        }
        
        /// <remarks/>
        public string RDesc {
            get {
                return this.rDescField;
            }
            set {
                this.rDescField = value;
            }
        }
        
        /// <remarks/>
        public short TypeId {
            get {
                return this.typeIdField;
            }
            set {
                this.typeIdField = value;
            }
        }
        
        /// <remarks/>
        public string SanadDesc {
            get {
                return this.sanadDescField;
            }
            set {
                this.sanadDescField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateMoaser {
            get {
                return this.dateMoaserField;
            }
            set {
                this.dateMoaserField = value;
            }
        }
    }
}
