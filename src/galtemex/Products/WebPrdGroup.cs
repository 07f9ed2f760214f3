namespace IXRIVAN.galtemex.Products {
    using System.Xml.Serialization;
    using Newtonsoft.Json.Linq;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/webservice/")]
    public class WebPrdGroup {
        
        private short idField;
        
        private short parentIdField;
        
        private short depIDField;

        private string nameField;

        private string descriptionField;
        
        private bool statuseField;
        
        private System.Guid gUIDField;
        
        private System.DateTime modifiedField;
        
        private string picField;
        
        private string htmlQuickField;
        
        private string htmlFullField;
        
        private string codeField;
        
        private string fullCodeField;
        
        public short Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public short ParentId {
            get {
                return this.parentIdField;
            }
            set {
                this.parentIdField = value;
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
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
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
        
        public bool statuse {
            get {
                return this.statuseField;
            }
            set {
                this.statuseField = value;
            }
        }
        
        public System.Guid GUID {
            get {
                return this.gUIDField;
            }
            set {
                this.gUIDField = value;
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
        
        public string Pic {
            get {
                return this.picField;
            }
            set {
                this.picField = value;
            }
        }
        
        public string HtmlQuick {
            get {
                return this.htmlQuickField;
            }
            set {
                this.htmlQuickField = value;
            }
        }
        
        public string HtmlFull {
            get {
                return this.htmlFullField;
            }
            set {
                this.htmlFullField = value;
            }
        }
        
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        public string FullCode {
            get {
                return this.fullCodeField;
            }
            set {
                this.fullCodeField = value;
            }
        }
    }
}
