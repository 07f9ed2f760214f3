namespace IXRIVAN.galtemex.IxriVan {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class Web_UserACC {
        
        private short idField;
        
        private string nameField;
        
        private string passField;
        
        private string descriptionField;
        
        private bool statuseField;
        
        private short depotIdField;
        
        private string codeField;
        
        private int bankId1Field;
        
        private int bankId2Field;
        
        private int bankId3Field;
        
        private int bankId4Field;
        
        private int sandoghIdField;
        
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
        public string Pass {
            get {
                return this.passField;
            }
            set {
                this.passField = value;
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
        public bool Statuse {
            get {
                return this.statuseField;
            }
            set {
                this.statuseField = value;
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
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        public int BankId1 {
            get {
                return this.bankId1Field;
            }
            set {
                this.bankId1Field = value;
            }
        }
        
        /// <remarks/>
        public int BankId2 {
            get {
                return this.bankId2Field;
            }
            set {
                this.bankId2Field = value;
            }
        }
        
        /// <remarks/>
        public int BankId3 {
            get {
                return this.bankId3Field;
            }
            set {
                this.bankId3Field = value;
            }
        }
        
        /// <remarks/>
        public int BankId4 {
            get {
                return this.bankId4Field;
            }
            set {
                this.bankId4Field = value;
            }
        }
        
        /// <remarks/>
        public int SandoghId {
            get {
                return this.sandoghIdField;
            }
            set {
                this.sandoghIdField = value;
            }
        }
    }
}
