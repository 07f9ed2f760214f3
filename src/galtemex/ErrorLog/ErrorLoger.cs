namespace IXRIVAN.galtemex.ErrorLog {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="ErrorLogerSoap", Namespace="http://PelvoLor.ir/webservice/")]
    public partial class ErrorLoger : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        /// The address is the base URL in the environment variable IXRIVAN_SERVER
        /// (for example http://127.0.0.1:8080/) followed by "ErrorLoger.asmx".
        public ErrorLoger() {
            string server = System.Environment.GetEnvironmentVariable("IXRIVAN_SERVER") ?? "";
            this.Url = server.TrimEnd('/') + "/ErrorLoger.asmx";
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/ErrorLog_Save", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ErrorLog_Save(WebErrorLog[] Logs) {
            object[] results = this.Invoke("ErrorLog_Save", new object[] { Logs });
            return ((bool)(results[0]));
        }
    }
}
