namespace IXRIVAN.galtemex.Products {
    using System.Xml.Serialization;
    using Newtonsoft.Json.Linq;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/webservice/")]
    public class WebPrdAnbarRelation {
        
        private short depIDField;

        private short idAnbarField;

        private int idProductField;

        private double amountFirstField;

        private double amountField;

        private double minField;

        private bool statusField;

        private System.DateTime modifiedField;

        private decimal priceField;
        
        public short DepID {
            get {
                return this.depIDField;
            }
            set {
                this.depIDField = value;
            }
        }
        
        public short IdAnbar {
            get {
                return this.idAnbarField;
            }
            set {
                this.idAnbarField = value;
            }
        }
        
        public int IdProduct {
            get {
                return this.idProductField;
            }
            set {
                this.idProductField = value;
            }
        }
        
        public double AmountFirst {
            get {
                return this.amountFirstField;
            }
            set {
                this.amountFirstField = value;
            }
        }
        
        public double Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        public double Min {
            get {
                return this.minField;
            }
            set {
                this.minField = value;
            }
        }
        
        public bool Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
        
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
    }
}
