namespace IXRIVAN.galtemex.Hesab {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebHesabtree {
        
        private int iDField;
        
        private short hesabTypeField;
        
        private int hesabIdField;
        
        private short levelField;
        
        private int parentField;
        
        private string codeField;
        
        private string fullCodeField;
        
        private bool isUpdatedField;
        
        private int kolIdField;
        
        private int moeinIdField;
        
        private int tafsilIdField;
        
        private string nameField;
        
        private string parentNameField;
        
        private bool stField;
        
        private string kolNameField;
        
        private string moeinNameField;
        
        private short mahieatField;
        
        private string mahiatNameField;
        
        private string codeKolField;
        
        private string codeMoeinField;
        
        private decimal accountField;
        
        private short tafsillevelField;
        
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
        public short HesabType {
            get {
                return this.hesabTypeField;
            }
            set {
                this.hesabTypeField = value;
            }
        }
        
        /// <remarks/>
        public int HesabId {
            get {
                return this.hesabIdField;
            }
            set {
                this.hesabIdField = value;
            }
        }
        
        /// <remarks/>
        public short Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        /// <remarks/>
        public int Parent {
            get {
                return this.parentField;
            }
            set {
                this.parentField = value;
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
        public string FullCode {
            get {
                return this.fullCodeField;
            }
            set {
                this.fullCodeField = value;
            }
        }
        
        /// <remarks/>
        public bool IsUpdated {
            get {
                return this.isUpdatedField;
            }
            set {
                this.isUpdatedField = value;
            }
        }
        
        /// <remarks/>
        public int KolId {
            get {
                return this.kolIdField;
            }
            set {
                this.kolIdField = value;
            }
        }
        
        /// <remarks/>
        public int MoeinId {
            get {
                return this.moeinIdField;
            }
            set {
                this.moeinIdField = value;
            }
        }
        
        /// <remarks/>
        public int TafsilId {
            get {
                return this.tafsilIdField;
            }
            set {
                this.tafsilIdField = value;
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
        public string ParentName {
            get {
                return this.parentNameField;
            }
            set {
                this.parentNameField = value;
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
        
        /// <remarks/>
        public string KolName {
            get {
                return this.kolNameField;
            }
            set {
                this.kolNameField = value;
            }
        }
        
        /// <remarks/>
        public string MoeinName {
            get {
                return this.moeinNameField;
            }
            set {
                this.moeinNameField = value;
            }
        }
        
        /// <remarks/>
        public short Mahieat {
            get {
                return this.mahieatField;
            }
            set {
                this.mahieatField = value;
            }
        }
        
        /// <remarks/>
        public string MahiatName {
            get {
                return this.mahiatNameField;
            }
            set {
                this.mahiatNameField = value;
            }
        }
        
        /// <remarks/>
        public string CodeKol {
            get {
                return this.codeKolField;
            }
            set {
                this.codeKolField = value;
            }
        }
        
        /// <remarks/>
        public string CodeMoein {
            get {
                return this.codeMoeinField;
            }
            set {
                this.codeMoeinField = value;
            }
        }
        
        /// <remarks/>
        public decimal Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        /// <remarks/>
        public short Tafsillevel {
            get {
                return this.tafsillevelField;
            }
            set {
                this.tafsillevelField = value;
            }
        }
    }
}
