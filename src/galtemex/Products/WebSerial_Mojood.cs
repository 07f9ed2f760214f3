namespace IXRIVAN.galtemex.Products {
    using System.Xml.Serialization;
    using Newtonsoft.Json.Linq;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/webservice/")]
    public class WebSerial_Mojood {
        
        private short depIDField;

        private string serialField;

        private string gNCodeField;

        private System.DateTime startDateField;

        private System.DateTime eNDDateField;

        private bool sMSField;

        private string sMSMobField;

        private string descriptionField;

        private bool iSMojodField;

        private int pRDIDField;

        private System.DateTime modifiedField;
        
        public short DepID {
            get {
                return this.depIDField;
            }
            set {
                this.depIDField = value;
            }
        }
        
        public string Serial {
            get {
                return this.serialField;
            }
            set {
                this.serialField = value;
            }
        }
        
        public string GNCode {
            get {
                return this.gNCodeField;
            }
            set {
                this.gNCodeField = value;
            }
        }
        
        public System.DateTime StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        public System.DateTime ENDDate {
            get {
                return this.eNDDateField;
            }
            set {
                this.eNDDateField = value;
            }
        }
        
        public bool SMS {
            get {
                return this.sMSField;
            }
            set {
                this.sMSField = value;
            }
        }
        
        public string SMSMob {
            get {
                return this.sMSMobField;
            }
            set {
                this.sMSMobField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public bool ISMojod {
            get {
                return this.iSMojodField;
            }
            set {
                this.iSMojodField = value;
            }
        }
        
        public int PRDID {
            get {
                return this.pRDIDField;
            }
            set {
                this.pRDIDField = value;
            }
        }
        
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
