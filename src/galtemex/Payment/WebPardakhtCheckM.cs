namespace IXRIVAN.galtemex.Payment {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebPardakhtCheckM {
        
        private int idSanadField;
        
        private int idCheckField;
        
        private string descriptionField;
        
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
        public int IdCheck {
            get {
                return this.idCheckField;
            }
            set {
                this.idCheckField = value;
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
