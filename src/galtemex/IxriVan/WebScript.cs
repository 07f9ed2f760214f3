namespace IXRIVAN.galtemex.IxriVan {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebScript {
        
        private short depIDField;
        
        private System.DateTime dateMField;
        
        private string scriptField;
        
        private string descriptionField;
        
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
        public System.DateTime DateM {
            get {
                return this.dateMField;
            }
            set {
                this.dateMField = value;
            }
        }
        
        /// <remarks/>
        public string Script {
            get {
                return this.scriptField;
            }
            set {
                this.scriptField = value;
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
    }
}
