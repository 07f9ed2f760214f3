namespace IXRIVAN.galtemex.Factor {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class webPishfactorDetails {
        
        private int productIdField;
        
        private short depotIdField;
        
        private string descriptionField;
        
        private float quantityField;
        
        private decimal priceField;
        
        private decimal discountField;
        
        private short vIDField;
        
        private double v2QTField;
        
        private int typeIdField;
        
        private string serialField;
        
        private decimal rowSumField;
        
        private decimal b1Field;
        
        private int b1HTreeIDField;
        
        /// <remarks/>
        public int ProductId {
            get {
                return this.productIdField;
            }
            set {
                this.productIdField = value;
            }
        }
        
        /// <remarks/>
        public short DepotId {
            get {
                return this.depotIdField;
            }
            set {
                this.depotIdField = value;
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
        public float Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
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
        public decimal Discount {
            get {
                return this.discountField;
            }
            set {
                this.discountField = value;
            }
        }
        
        /// <remarks/>
        public short VID {
            get {
                return this.vIDField;
            }
            set {
                this.vIDField = value;
            }
        }
        
        /// <remarks/>
        public double V2QT {
            get {
                return this.v2QTField;
            }
            set {
                this.v2QTField = value;
            }
        }
        
        /// <remarks/>
        public int TypeId {
            get {
                return this.typeIdField;
            }
            set {
                this.typeIdField = value;
            }
        }
        
        /// <remarks/>
        public string Serial {
            get {
                return this.serialField;
            }
            set {
                this.serialField = value;
            }
        }
        
        /// <remarks/>
        public decimal RowSum {
            get {
                return this.rowSumField;
            }
            set {
                this.rowSumField = value;
            }
        }
        
        /// <remarks/>
        public decimal B1 {
            get {
                return this.b1Field;
            }
            set {
                this.b1Field = value;
            }
        }
        
        /// <remarks/>
        public int B1HTreeID {
            get {
                return this.b1HTreeIDField;
            }
            set {
                this.b1HTreeIDField = value;
            }
        }
    }
}
