#pragma warning disable 1591

namespace DalveRex.IIPSVariableManager {
    
    /// <remarks/>
    // Web reference proxy of IP-Symcon's IIPSVariableManager (rpc/encoded SOAP, http://<ips>:3773/soap/IIPSVariableManager).
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="IIPSVariableManagerbinding", Namespace="http://tempuri.org/")]
    public partial class IIPSVariableManagerservice : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public IIPSVariableManagerservice() {
            this.Url = "http://127.0.0.1:3773/soap/IIPSVariableManager";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:UIPSTypes-IIPSVariableManager#ReadVariableBoolean", RequestNamespace="urn:UIPSTypes-IIPSVariableManager", ResponseNamespace="urn:UIPSTypes-IIPSVariableManager")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public bool ReadVariableBoolean(ushort ID) {
            object[] results = this.Invoke("ReadVariableBoolean", new object[] {
                        ID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:UIPSTypes-IIPSVariableManager#ReadVariableString", RequestNamespace="urn:UIPSTypes-IIPSVariableManager", ResponseNamespace="urn:UIPSTypes-IIPSVariableManager")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string ReadVariableString(ushort ID) {
            object[] results = this.Invoke("ReadVariableString", new object[] {
                        ID});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:UIPSTypes-IIPSVariableManager#WriteVariableBoolean", RequestNamespace="urn:UIPSTypes-IIPSVariableManager", ResponseNamespace="urn:UIPSTypes-IIPSVariableManager")]
        public void WriteVariableBoolean(ushort ID, bool Value) {
            this.Invoke("WriteVariableBoolean", new object[] {
                        ID,
                        Value});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:UIPSTypes-IIPSVariableManager#WriteVariableString", RequestNamespace="urn:UIPSTypes-IIPSVariableManager", ResponseNamespace="urn:UIPSTypes-IIPSVariableManager")]
        public void WriteVariableString(ushort ID, string Value) {
            this.Invoke("WriteVariableString", new object[] {
                        ID,
                        Value});
        }
    }
}

#pragma warning restore 1591
