namespace IXRIVAN.galtemex.Products {
    using System.Xml.Serialization;
    using Newtonsoft.Json.Linq;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/webservice/")]
    public class WebPRDVahed_Multi {
        
        private int pRDIDField;
        
        private short depIDField;
        
        private short v1IDField;
        
        private double v1QTField;
        
        private string v1NameField;
        
        private short v2IDField;
        
        private double v2QTField;
        
        private string v2NameField;
        
        private short v3IDField;
        
        private double v3QTField;
        
        private string v3NameField;
        
        private short v4IDField;
        
        private double v4QTField;
        
        private string v4NameField;
        
        private System.DateTime modifiedField;
        
        public int PRDID {
            get {
                return this.pRDIDField;
            }
            set {
                this.pRDIDField = value;
            }
        }
        
        public short DepID {
            get {
                return this.depIDField;
            }
            set {
                this.depIDField = value;
            }
        }
        
        public short V1ID {
            get {
                return this.v1IDField;
            }
            set {
                this.v1IDField = value;
            }
        }
        
        public double V1QT {
            get {
                return this.v1QTField;
            }
            set {
                this.v1QTField = value;
            }
        }
        
        public string V1Name {
            get {
                return this.v1NameField;
            }
            set {
                this.v1NameField = value;
            }
        }
        
        public short V2ID {
            get {
                return this.v2IDField;
            }
            set {
                this.v2IDField = value;
            }
        }
        
        public double V2QT {
            get {
                return this.v2QTField;
            }
            set {
                this.v2QTField = value;
            }
        }
        
        public string V2Name {
            get {
                return this.v2NameField;
            }
            set {
                this.v2NameField = value;
            }
        }
        
        public short V3ID {
            get {
                return this.v3IDField;
            }
            set {
                this.v3IDField = value;
            }
        }
        
        public double V3QT {
            get {
                return this.v3QTField;
            }
            set {
                this.v3QTField = value;
            }
        }
        
        public string V3Name {
            get {
                return this.v3NameField;
            }
            set {
                this.v3NameField = value;
            }
        }
        
        public short V4ID {
            get {
                return this.v4IDField;
            }
            set {
                this.v4IDField = value;
            }
        }
        
        public double V4QT {
            get {
                return this.v4QTField;
            }
            set {
                this.v4QTField = value;
            }
        }
        
        public string V4Name {
            get {
                return this.v4NameField;
            }
            set {
                this.v4NameField = value;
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
