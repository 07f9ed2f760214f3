namespace IXRIVAN.galtemex.Reception {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebReceptionNaghd {
        
        private int idSanadField;
        
        private int idSandoghField;
        
        private decimal priceField;
        
        private string descriptionField;
        
        private System.Guid gUIDField;
        
        private System.DateTime dateMField;
        
        private System.DateTime modifiedField;
        
        /// <remarks/>
        public int IdSanad {
            get {
                return this.idSanadField;
            }
            set {
                this.idSanadField = value;
            }
        }
        
        /// <remarks/>
        public int IdSandogh {
            get {
                return this.idSandoghField;
            }
            set {
                this.idSandoghField = value;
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
        public System.Guid GUID {
            get {
                return this.gUIDField;
            }
            set {
                this.gUIDField = value;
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
