namespace IXRIVAN.galtemex.Hesab {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebCusTitle {
        
        private short idField;
        
        private string nameField;
        
        private bool stField;
        
        /// <remarks/>
        public short Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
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
        public bool St {
            get {
                return this.stField;
            }
            set {
                this.stField = value;
            }
        }
    }
}
