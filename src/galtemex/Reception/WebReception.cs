namespace IXRIVAN.galtemex.Reception {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebReception {
        
        private int idField;
        
        private int id2Field;
        
        private System.Guid gUIDField;
        
        private System.DateTime dateField;
        
        private short typeField;
        
        private int idCustomerField;
        
        private short idUserField;
        
        private string descriptionField;
        
        private decimal sumField;
        
        private int sanadNoField;
        
        private short sanadStField;
        
        private bool statuseField;
        
        private bool isReadField;
        
        private System.DateTime modifiedField;
        
        private ENSource sourceField;
        
        private WebReceptionNaghd[] naghdField;
        
        private WebReceptionHavale[] havaleField;
        
        private WebReceptionCheck[] checkField;
        
        private WebSanadDet[] enteghalField;
        
        private int serverPC_IDField;
        
        /// <remarks/>
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public int Id2 {
            get {
                return this.id2Field;
            }
            set {
                this.id2Field = value;
            }
        }
        
        /// <remarks/>
        public System.Guid GUID {
            get {
                return this.gUIDField;
            }
            set {
                this.gUIDField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public short Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public int IdCustomer {
            get {
                return this.idCustomerField;
            }
            set {
                this.idCustomerField = value;
            }
        }
        
        /// <remarks/>
        public short IdUser {
            get {
                return this.idUserField;
            }
            set {
                this.idUserField = value;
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
        public decimal Sum {
            get {
                return this.sumField;
            }
            set {
                this.sumField = value;
            }
        }
        
        /// <remarks/>
        public int SanadNo {
            get {
                return this.sanadNoField;
            }
            set {
                this.sanadNoField = value;
            }
        }
        
        /// <remarks/>
        public short SanadSt {
            get {
                return this.sanadStField;
            }
            set {
                this.sanadStField = value;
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
        public bool IsRead {
            get {
                return this.isReadField;
            }
            set {
                this.isReadField = value;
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
        
        /// <remarks/>
        public ENSource Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        /// <remarks/>
        public WebReceptionNaghd[] Naghd {
            get {
                return this.naghdField;
            }
            set {
                this.naghdField = value;
            }
        }
        
        /// <remarks/>
        public WebReceptionHavale[] Havale {
            get {
                return this.havaleField;
            }
            set {
                this.havaleField = value;
            }
        }
        
        /// <remarks/>
        public WebReceptionCheck[] Check {
            get {
                return this.checkField;
            }
            set {
                this.checkField = value;
            }
        }
        
        /// <remarks/>
        public WebSanadDet[] Enteghal {
            get {
                return this.enteghalField;
            }
            set {
                this.enteghalField = value;
            }
        }
        
        /// <remarks/>
        public int ServerPC_ID {
            get {
                return this.serverPC_IDField;
            }
            set {
                this.serverPC_IDField = value;
            }
        }
    }
}
