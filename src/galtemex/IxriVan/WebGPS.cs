namespace IXRIVAN.galtemex.IxriVan {
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://PelvoLor.ir/webservice/")]
    public partial class WebGPS {
        
        private int uIdField;
        
        private short userAccIdField;
        
        private string imeField;
        
        private string locationParametersField;
        
        private System.DateTime dateMField;
        
        private double latitudeField;
        
        private double longitudeField;
        
        private string accuracyField;
        
        private string altitudeField;
        
        private string bearingField;
        
        private string speedField;
        
        private string timeField;
        
        /// <remarks/>
        public int UId {
            get {
                return this.uIdField;
            }
            set {
                this.uIdField = value;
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
        public string Ime {
            get {
                return this.imeField;
            }
            set {
                this.imeField = value;
            }
        }
        
        /// <remarks/>
        public string LocationParameters {
            get {
                return this.locationParametersField;
            }
            set {
                this.locationParametersField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime DateM {
            get {
                return this.dateMField;
            }
            set {
                this.dateMField = value;
            }
        }
        
        /// <remarks/>
        public double Latitude {
            get {
                return this.latitudeField;
            }
            set {
                this.latitudeField = value;
            }
        }
        
        /// <remarks/>
        public double Longitude {
            get {
                return this.longitudeField;
            }
            set {
                this.longitudeField = value;
            }
        }
        
        /// <remarks/>
        public string Accuracy {
            get {
                return this.accuracyField;
            }
            set {
                this.accuracyField = value;
            }
        }
        
        /// <remarks/>
        public string Altitude {
            get {
                return this.altitudeField;
            }
            set {
                this.altitudeField = value;
            }
        }
        
        /// <remarks/>
        public string Bearing {
            get {
                return this.bearingField;
            }
            set {
                this.bearingField = value;
            }
        }
        
        /// <remarks/>
        public string Speed {
            get {
                return this.speedField;
            }
            set {
                this.speedField = value;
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
    }
}
