namespace IXRIVAN.galtemex.ErrorLog {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebErrorLog {
        
        private short depIDField;
        
        private short userIdField;
        
        private short userAccIdField;
        
        private System.DateTime dateField;
        
        private string dateShField;
        
        private string timeField;
        
        private string funcNameField;
        
        private string classNameField;
        
        private string descriptionField;
        
        private string exceptionErrorField;
        
        private string stackTraceField;
        
        private System.Guid gUIDField;
        
        private string cpuSerialField;
        
        private string hardSerialField;
        
        private string lKSerialField;
        
        private string androidImeField;
        
        private string ipField;
        
        private string depUserField;
        
        private string depPassField;
        
        private ENSource sourceField;
        
        private string versionField;
        
        /// <remarks/>
        public short DepID {
            get {
                return this.depIDField;
            }
            set {
                this.depIDField = value;
            }
        }
        
        /// <remarks/>
        public short UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        /// <remarks/>
        public short UserAccId {
            get {
                return this.userAccIdField;
            }
            set {
                this.userAccIdField = value;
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
        public string DateSh {
            get {
                return this.dateShField;
            }
            set {
                this.dateShField = value;
            }
        }
        
        /// <remarks/>
        public string Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        /// <remarks/>
        public string FuncName {
            get {
                return this.funcNameField;
            }
            set {
                this.funcNameField = value;
            }
        }
        
        /// <remarks/>
        public string ClassName {
            get {
                return this.classNameField;
            }
            set {
                this.classNameField = value;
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
        public string ExceptionError {
            get {
                return this.exceptionErrorField;
            }
            set {
                this.exceptionErrorField = value;
            }
        }
        
        /// <remarks/>
        public string StackTrace {
            get {
                return this.stackTraceField;
            }
            set {
                this.stackTraceField = value;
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
        public string CpuSerial {
            get {
                return this.cpuSerialField;
            }
            set {
                this.cpuSerialField = value;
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
        public string LKSerial {
            get {
                return this.lKSerialField;
            }
            set {
                this.lKSerialField = value;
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
        public string Ip {
            get {
                return this.ipField;
            }
            set {
                this.ipField = value;
            }
        }
        
        /// <remarks/>
        public string DepUser {
            get {
                return this.depUserField;
            }
            set {
                this.depUserField = value;
            }
        }
        
        /// <remarks/>
        public string DepPass {
            get {
                return this.depPassField;
            }
            set {
                this.depPassField = value;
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
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
}
