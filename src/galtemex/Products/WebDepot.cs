namespace IXRIVAN.galtemex.Products {
    using System.Xml.Serialization;
    using Newtonsoft.Json.Linq;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/webservice/")]
    public class WebDepot {
        
        private short idField;

        private short depIDField;

        private string nameField;

        private bool statusField;

        private bool manfiField;

        private string descriptionField;
        
        public short Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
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
        
        public bool Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public bool Manfi {
            get {
                return this.manfiField;
            }
            set {
                this.manfiField = value;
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
    }
}
