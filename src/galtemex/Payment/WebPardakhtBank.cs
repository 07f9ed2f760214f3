namespace IXRIVAN.galtemex.Payment {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebPardakhtBank {
        
        private int pardakhtIdField;
        
        private int bankIdField;
        
        private string numberField;
        
        private decimal priceField;
        
        private string descriptionField;
        
        private System.DateTime dateMField;
        
        private System.DateTime modifiedField;
        
        /// <remarks/>
        public int PardakhtId {
            get {
                return this.pardakhtIdField;
            }
            set {
                this.pardakhtIdField = value;
            }
        }
        
        /// <remarks/>
        public int BankId {
            get {
                return this.bankIdField;
            }
            set {
                this.bankIdField = value;
            }
        }
        
        /// <remarks/>
        public string Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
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
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateM {
            get {
                return this.dateMField;
            }
            set {
                this.dateMField = value;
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
    }
}
