namespace IXRIVAN.galtemex.Payment {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebPardakht {
        
        private int iDField;
        
        private int id2Field;
        
        private System.Guid guidField;
        
        private System.DateTime dateField;
        
        private short typeField;
        
        private int idCustomerField;
        
        private short idUserField;
        
        private string descriptionField;
        
        private decimal sumField;
        
        private int sanadNoField;
        
        private short sanadStatusField;
        
        private short statusField;
        
        private bool iSReadField;
        
        private System.DateTime modifiedField;
        
        private System.DateTime dateSabtField;
        
        private ENSource sourceField;
        
        private string hddSerialField;
        
        private string lkSerialField;
        
        private string ipField;
        
        private string androidImeField;
        
        private WebPardakhtNaghd[] naghdField;
        
        private WebPardakhtBank[] bankField;
        
        private webPardakhtCheckSh[] checkShField;
        
        private WebPardakhtCheckM[] checkMField;
        
        private WebSanadDet[] enteghalField;
        
        private int serverPC_IdField;
        
        /// <remarks/>
        public int ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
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
        public System.Guid Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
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
        public short SanadStatus {
            get {
                return this.sanadStatusField;
            }
            set {
                this.sanadStatusField = value;
            }
        }
        
        /// <remarks/>
        public short Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        public bool ISRead {
            get {
                return this.iSReadField;
            }
            set {
                this.iSReadField = value;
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
        public System.DateTime DateSabt {
            get {
                return this.dateSabtField;
            }
            set {
                this.dateSabtField = value;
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
        public string HddSerial {
            get {
                return this.hddSerialField;
            }
            set {
                this.hddSerialField = value;
            }
        }
        
        /// <remarks/>
        public string LkSerial {
            get {
                return this.lkSerialField;
            }
            set {
                this.lkSerialField = value;
            }
        }
        
        /// <remarks/>
        public string Ip {
            get {
                return this.ipField;
            }
            set {
                this.ipField = value;
            }
        }
        
        /// <remarks/>
        public string AndroidIme {
            get {
                return this.androidImeField;
            }
            set {
                this.androidImeField = value;
            }
        }
        
        /// <remarks/>
        public WebPardakhtNaghd[] Naghd {
            get {
                return this.naghdField;
            }
            set {
                this.naghdField = value;
            }
        }
        
        /// <remarks/>
        public WebPardakhtBank[] Bank {
            get {
                return this.bankField;
            }
            set {
                this.bankField = value;
            }
        }
        
        /// <remarks/>
        public webPardakhtCheckSh[] CheckSh {
            get {
                return this.checkShField;
            }
            set {
                this.checkShField = value;
            }
        }
        
        /// <remarks/>
        public WebPardakhtCheckM[] CheckM {
            get {
                return this.checkMField;
            }
            set {
                this.checkMField = value;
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
        public int ServerPC_Id {
            get {
                return this.serverPC_IdField;
            }
            set {
                this.serverPC_IdField = value;
            }
        }
    }
}
