namespace IXRIVAN.galtemex.Reports {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2558.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReportsSoap", Namespace="http://PelvoLor.ir/webservice/")]
    public partial class Reports : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        /// The address is the base URL in the environment variable IXRIVAN_SERVER
        /// (for example http://127.0.0.1:8080/) followed by "Reports.asmx".
        public Reports() {
            string server = System.Environment.GetEnvironmentVariable("IXRIVAN_SERVER") ?? "";
            this.Url = server.TrimEnd('/') + "/Reports.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/Login2", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Login2(string UserName, string Password, LoginExtention Extention) {
            object[] results = this.Invoke("Login2", new object[] { UserName, Password, Extention });
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/ServerTime", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.DateTime ServerTime() {
            object[] results = this.Invoke("ServerTime", new object[] {});
            return ((System.DateTime)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/SanadDetail_ListByModified", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebSanadDetail[] SanadDetail_ListByModified(System.DateTime LastSync) {
            object[] results = this.Invoke("SanadDetail_ListByModified", new object[] { LastSync });
            return ((WebSanadDetail[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/SanadDetail_List", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebSanadDetail[] SanadDetail_List(int HId, int HType) {
            object[] results = this.Invoke("SanadDetail_List", new object[] { HId, HType });
            return ((WebSanadDetail[])(results[0]));
        }
    }
}
