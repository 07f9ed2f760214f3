namespace IXRIVAN.galtemex.IxriVan {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class UserInformation {
        
        private int userIdField;
        
        private short departIDField;
        
        private string relativePathField;
        
        private bool gpsEnableField;
        
        /// <remarks/>
        public int UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        /// <remarks/>
        public short DepartID {
            get {
                return this.departIDField;
            }
            set {
                this.departIDField = value;
            }
        }
        
        /// <remarks/>
        public string RelativePath {
            get {
                return this.relativePathField;
            }
            set {
                this.relativePathField = value;
            }
        }
        
        /// <remarks/>
        public bool GpsEnable {
            get {
                return this.gpsEnableField;
            }
            set {
                this.gpsEnableField = value;
            }
        }
    }
}
