namespace IXRIVAN.galtemex.Products {
    using System.Xml.Serialization;
    using Newtonsoft.Json.Linq;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/webservice/")]
    public class LoginExtention {
        
        private string dBConnectionStringField;
        
        private string dBGUIDField;
        
        private string cPUSerialField;
        
        private string hardSerialField;
        
        private string androidIMEField;
        
        public string DBConnectionString {
            get {
                return this.dBConnectionStringField;
            }
            set {
                this.dBConnectionStringField = value;
            }
        }
        
        public string DBGUID {
            get {
                return this.dBGUIDField;
            }
            set {
                this.dBGUIDField = value;
            }
        }
        
        public string CPUSerial {
            get {
                return this.cPUSerialField;
            }
            set {
                this.cPUSerialField = value;
            }
        }
        
        public string HardSerial {
            get {
                return this.hardSerialField;
            }
            set {
                this.hardSerialField = value;
            }
        }
        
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
