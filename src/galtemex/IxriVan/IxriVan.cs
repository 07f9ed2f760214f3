namespace IXRIVAN.galtemex.IxriVan {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="IxriVanSoap", Namespace="http://PelvoLor.ir/webservice/")]
    public partial class IxriVan : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        /// The address is the base URL in the environment variable IXRIVAN_SERVER
        /// (for example http://127.0.0.1:8080/) followed by "IxriVan.asmx".
        public IxriVan() {
            string server = System.Environment.GetEnvironmentVariable("IXRIVAN_SERVER") ?? "";
            this.Url = server.TrimEnd('/') + "/IxriVan.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/Login2", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Login2(string UserName, string Password, LoginExtention Extention) {
            object[] results = this.Invoke("Login2", new object[] { UserName, Password, Extention });
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/Login", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Login(string UserName, string Password) {
            object[] results = this.Invoke("Login", new object[] { UserName, Password });
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/ServerTime", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.DateTime ServerTime() {
            object[] results = this.Invoke("ServerTime", new object[] {});
            return ((System.DateTime)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/UserInfo", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserInformation UserInfo() {
            object[] results = this.Invoke("UserInfo", new object[] {});
            return ((UserInformation)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/AppSettings_List", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebApplicationSetting[] AppSettings_List(System.DateTime LastSync) {
            object[] results = this.Invoke("AppSettings_List", new object[] { LastSync });
            return ((WebApplicationSetting[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/UserAcc_List", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Web_UserACC[] UserAcc_List(int Count, bool JustActive) {
            object[] results = this.Invoke("UserAcc_List", new object[] { Count, JustActive });
            return ((Web_UserACC[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/Gps_SaveList", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int[] Gps_SaveList(WebGPS[] List, short UserAccId, string Ime) {
            object[] results = this.Invoke("Gps_SaveList", new object[] { List, UserAccId, Ime });
            return ((int[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/Script_Add", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Script_Add(WebScript Script) {
            object[] results = this.Invoke("Script_Add", new object[] { Script });
            return ((int)(results[0]));
        }
    }
}
