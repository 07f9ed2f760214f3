namespace IXRIVAN.galtemex.Payment {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="PardakhtSoap", Namespace="http://PelvoLor.ir/webservice/")]
    public partial class Pardakht : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        /// The address is the base URL in the environment variable IXRIVAN_SERVER
        /// (for example http://127.0.0.1:8080/) followed by "Pardakht.asmx".
        public Pardakht() {
            string server = System.Environment.GetEnvironmentVariable("IXRIVAN_SERVER") ?? "";
            this.Url = server.TrimEnd('/') + "/Pardakht.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/Login2", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Login2(string UserName, string Password, LoginExtention Extention) {
            object[] results = this.Invoke("Login2", new object[] { UserName, Password, Extention });
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/Pardakht_Save", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Pardakht_Save(WebPardakht Pardakht, WebPardakhtCheckM[] CheckM, webPardakhtCheckSh[] CheckSh, WebPardakhtNaghd[] Naghd, WebPardakhtBank[] Bank) {
            object[] results = this.Invoke("Pardakht_Save", new object[] { Pardakht, CheckM, CheckSh, Naghd, Bank });
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/Pardakht_CheckDeliveryStatuse", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebPardakht[] Pardakht_CheckDeliveryStatuse(int[] Ids) {
            object[] results = this.Invoke("Pardakht_CheckDeliveryStatuse", new object[] { Ids });
            return ((WebPardakht[])(results[0]));
        }
    }
}
