namespace IXRIVAN.galtemex.FileManagement {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="FileManagmentSoap", Namespace="http://PelvoLor.ir/webservice/")]
    public partial class FileManagment : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        /// The address is the base URL in the environment variable IXRIVAN_SERVER
        /// (for example http://127.0.0.1:8080/) followed by "FileManagment.asmx".
        public FileManagment() {
            string server = System.Environment.GetEnvironmentVariable("IXRIVAN_SERVER") ?? "";
            this.Url = server.TrimEnd('/') + "/FileManagment.asmx";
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/File_ListByPart", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebFileInfo[] File_ListByPart(FileManagment_Parts Part) {
            object[] results = this.Invoke("File_ListByPart", new object[] { Part });
            return ((WebFileInfo[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://PelvoLor.ir/webservice/File_Create", RequestNamespace="http://PelvoLor.ir/webservice/", ResponseNamespace="http://PelvoLor.ir/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool File_Create(FileManagment_Parts Part, string FileName, byte[] Data) {
            object[] results = this.Invoke("File_Create", new object[] { Part, FileName, Data });
            return ((bool)(results[0]));
        }
    }
}
