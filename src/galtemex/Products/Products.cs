namespace IXRIVAN.galtemex.Products {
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
    [System.Web.Services.WebServiceBindingAttribute(Name="ProductsSoap", Namespace="http://vendor.example/webservice/")]
    public partial class Products : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        /// The address is the base URL in the environment variable IXRIVAN_SERVER
        /// (for example http://127.0.0.1:8080/) followed by "Products.asmx".
        public Products() {
            string server = System.Environment.GetEnvironmentVariable("IXRIVAN_SERVER") ?? "";
            this.Url = server.TrimEnd('/') + "/Products.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/webservice/Login2", RequestNamespace="http://vendor.example/webservice/", ResponseNamespace="http://vendor.example/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Login2(string UserName, string Password, LoginExtention Extention) {
            object[] results = this.Invoke("Login2", new object[] { UserName, Password, Extention });
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/webservice/ServerTime", RequestNamespace="http://vendor.example/webservice/", ResponseNamespace="http://vendor.example/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.DateTime ServerTime() {
            object[] results = this.Invoke("ServerTime", new object[] {});
            return ((System.DateTime)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/webservice/Product_ListByModified", RequestNamespace="http://vendor.example/webservice/", ResponseNamespace="http://vendor.example/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public webProducts[] Product_ListByModified(System.DateTime LastSync) {
            object[] results = this.Invoke("Product_ListByModified", new object[] { LastSync });
            return ((webProducts[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/webservice/PrdAnbarRelation_ListByModified", RequestNamespace="http://vendor.example/webservice/", ResponseNamespace="http://vendor.example/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebPrdAnbarRelation[] PrdAnbarRelation_ListByModified(System.DateTime LastSync) {
            object[] results = this.Invoke("PrdAnbarRelation_ListByModified", new object[] { LastSync });
            return ((WebPrdAnbarRelation[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/webservice/ProductGroup_List", RequestNamespace="http://vendor.example/webservice/", ResponseNamespace="http://vendor.example/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebPrdGroup[] ProductGroup_List(int Count, short ParentId, bool JustActive) {
            object[] results = this.Invoke("ProductGroup_List", new object[] { Count, ParentId, JustActive });
            return ((WebPrdGroup[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/webservice/ProductVahed_List", RequestNamespace="http://vendor.example/webservice/", ResponseNamespace="http://vendor.example/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebPrdVahed[] ProductVahed_List(int Count, bool JustActive) {
            object[] results = this.Invoke("ProductVahed_List", new object[] { Count, JustActive });
            return ((WebPrdVahed[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/webservice/Depot_List", RequestNamespace="http://vendor.example/webservice/", ResponseNamespace="http://vendor.example/webservice/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WebDepot[] Depot_List(int Count, bool JustActive) {
            object[] results = this.Invoke("Depot_List", new object[] { Count, JustActive });
            return ((WebDepot[])(results[0]));
        }
    }
}
