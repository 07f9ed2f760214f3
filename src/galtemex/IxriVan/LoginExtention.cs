namespace IXRIVAN.galtemex.IxriVan {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class LoginExtention {
        
        private string dBConnectionStringField;
        
        private string dBGUIDField;
        
        private string cPUSerialField;
        
        private string hardSerialField;
        
        private string androidIMEField;
        
        /// <remarks/>
        public string DBConnectionString {
            get {
                return this.dBConnectionStringField;
            }
            set {
                this.dBConnectionStringField = value;
            }
        }
        
        /// <remarks/>
        public string DBGUID {
            get {
                return this.dBGUIDField;
            }
            set {
                this.dBGUIDField = value;
            }
        }
        
        /// <remarks/>
        public string CPUSerial {
            get {
                return this.cPUSerialField;
            }
            set {
                this.cPUSerialField = value;
            }
        }
        
        /// <remarks/>
        public string HardSerial {
            get {
                return this.hardSerialField;
            }
            set {
                this.hardSerialField = value;
            }
        }
        
        /// <remarks/>
        public string AndroidIME {
            get {
                return this.androidIMEField;
            }
            set {
                this.androidIMEField = value;
            }
        }
    }
}
