#pragma warning disable 1591

namespace DalveRex.IIPSSOAPServer {
    
    /// <remarks/>
    // Web reference proxy of IP-Symcon's IIPSSOAPServer (rpc/encoded SOAP, http://<ips>:3773/soap/IIPSSOAPServer):
    // a session collects the server's messages (e.g. 10603 VM_UPDATE when a variable changes) until they are fetched.
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="IIPSSOAPServerbinding", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(TIPSMessage))]
    public partial class IIPSSOAPServerservice : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public IIPSSOAPServerservice() {
            this.Url = "http://127.0.0.1:3773/soap/IIPSSOAPServer";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:UIPSTypes-IIPSSOAPServer#StartSession", RequestNamespace="urn:UIPSTypes-IIPSSOAPServer", ResponseNamespace="urn:UIPSTypes-IIPSSOAPServer")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string StartSession(TIPSFilterType FilterType) {
            object[] results = this.Invoke("StartSession", new object[] {
                        FilterType});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:UIPSTypes-IIPSSOAPServer#GetSessionMessages", RequestNamespace="urn:UIPSTypes-IIPSSOAPServer", ResponseNamespace="urn:UIPSTypes-IIPSSOAPServer")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public TIPSMessage[] GetSessionMessages(string SessionID) {
            object[] results = this.Invoke("GetSessionMessages", new object[] {
                        SessionID});
            return ((TIPSMessage[])(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:UIPSTypes")]
    public enum TIPSFilterType {
        
        /// <remarks/>
        ftIncludeFilter,
        
        /// <remarks/>
        ftExcludeFilter,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:UIPSTypes")]
    public partial class TIPSMessage {
        
        private int timeStampField;
        
        private ushort senderIDField;
        
        private int messageField;
        
        private object dataField;
        
        /// <remarks/>
        public int TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        /// <remarks/>
        public ushort SenderID {
            get {
                return this.senderIDField;
            }
            set {
                this.senderIDField = value;
            }
        }
        
        /// <remarks/>
        public int Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        public object Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
}

#pragma warning restore 1591
