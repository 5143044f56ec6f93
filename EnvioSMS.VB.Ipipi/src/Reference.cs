namespace EnvioSMS.VB.Ipipi {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://upsidewireless.com/webservice/sms")]
    public partial class SMSContactResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool isOkField;
        
        private string numberField;
        
        private string messageField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool isOk {
            get {
                return this.isOkField;
            }
            set {
                this.isOkField = value;
                this.RaisePropertyChanged("isOk");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
                this.RaisePropertyChanged("number");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
                this.RaisePropertyChanged("message");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://upsidewireless.com/webservice/sms")]
    public partial class SMSSendServiceGroupResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool isOkField;
        
        private string errorMessagesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool isOk {
            get {
                return this.isOkField;
            }
            set {
                this.isOkField = value;
                this.RaisePropertyChanged("isOk");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string errorMessages {
            get {
                return this.errorMessagesField;
            }
            set {
                this.errorMessagesField = value;
                this.RaisePropertyChanged("errorMessages");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://upsidewireless.com/webservice/sms")]
    public partial class SMSSendGroupResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool isOkField;
        
        private string errorMessagesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool isOk {
            get {
                return this.isOkField;
            }
            set {
                this.isOkField = value;
                this.RaisePropertyChanged("isOk");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string errorMessages {
            get {
                return this.errorMessagesField;
            }
            set {
                this.errorMessagesField = value;
                this.RaisePropertyChanged("errorMessages");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://upsidewireless.com/webservice/sms")]
    public partial class SMSSendMultipleResult : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool isOkField;
        
        private int successCountField;
        
        private int failedCountField;
        
        private string errorMessagesField;
        
        private string errorNumbersField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool isOk {
            get {
                return this.isOkField;
            }
            set {
                this.isOkField = value;
                this.RaisePropertyChanged("isOk");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int successCount {
            get {
                return this.successCountField;
            }
            set {
                this.successCountField = value;
                this.RaisePropertyChanged("successCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int failedCount {
            get {
                return this.failedCountField;
            }
            set {
                this.failedCountField = value;
                this.RaisePropertyChanged("failedCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string errorMessages {
            get {
                return this.errorMessagesField;
            }
            set {
                this.errorMessagesField = value;
                this.RaisePropertyChanged("errorMessages");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string errorNumbers {
            get {
                return this.errorNumbersField;
            }
            set {
                this.errorNumbersField = value;
                this.RaisePropertyChanged("errorNumbers");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SMSSoapClient : System.ServiceModel.ClientBase<SMSSoap>, SMSSoap {
        
        public SMSSoapClient() {
        }
        
        public SMSSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SMSSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SMSSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SMSSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public SMSSendResult Send_Test(string token, string signature, string recipient, string message, SmsEncoding encoding) {
            return base.Channel.Send_Test(token, signature, recipient, message, encoding);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_TestAsync(string token, string signature, string recipient, string message, SmsEncoding encoding) {
            return base.Channel.Send_TestAsync(token, signature, recipient, message, encoding);
        }
        
        public SMSSendResult Send_Plain(string token, string signature, string recipient, string message, SmsEncoding encoding) {
            return base.Channel.Send_Plain(token, signature, recipient, message, encoding);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_PlainAsync(string token, string signature, string recipient, string message, SmsEncoding encoding) {
            return base.Channel.Send_PlainAsync(token, signature, recipient, message, encoding);
        }
        
        public SMSSendResult Send_MMS(string token, string signature, string recipient, string message, string mediaUrl, SmsEncoding encoding) {
            return base.Channel.Send_MMS(token, signature, recipient, message, mediaUrl, encoding);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_MMSAsync(string token, string signature, string recipient, string message, string mediaUrl, SmsEncoding encoding) {
            return base.Channel.Send_MMSAsync(token, signature, recipient, message, mediaUrl, encoding);
        }
        
        public SMSSendResult Send_Port(string token, string signature, string recipient, int port, string encodedMessage) {
            return base.Channel.Send_Port(token, signature, recipient, port, encodedMessage);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_PortAsync(string token, string signature, string recipient, int port, string encodedMessage) {
            return base.Channel.Send_PortAsync(token, signature, recipient, port, encodedMessage);
        }
        
        public SMSSendMultipleResult Send_Plain_Multiple(string token, string signature, string recipients, string message, SmsEncoding encoding) {
            return base.Channel.Send_Plain_Multiple(token, signature, recipients, message, encoding);
        }
        
        public System.Threading.Tasks.Task<SMSSendMultipleResult> Send_Plain_MultipleAsync(string token, string signature, string recipients, string message, SmsEncoding encoding) {
            return base.Channel.Send_Plain_MultipleAsync(token, signature, recipients, message, encoding);
        }
        
        public SMSSendGroupResult Send_Plain_Group(string token, string signature, string groupName, string message, SmsEncoding encoding) {
            return base.Channel.Send_Plain_Group(token, signature, groupName, message, encoding);
        }
        
        public System.Threading.Tasks.Task<SMSSendGroupResult> Send_Plain_GroupAsync(string token, string signature, string groupName, string message, SmsEncoding encoding) {
            return base.Channel.Send_Plain_GroupAsync(token, signature, groupName, message, encoding);
        }
        
        public SMSSendServiceGroupResult Send_Plain_ServiceGroup(string token, string signature, string serviceName, string groupName, string message, SmsEncoding encoding) {
            return base.Channel.Send_Plain_ServiceGroup(token, signature, serviceName, groupName, message, encoding);
        }
        
        public System.Threading.Tasks.Task<SMSSendServiceGroupResult> Send_Plain_ServiceGroupAsync(string token, string signature, string serviceName, string groupName, string message, SmsEncoding encoding) {
            return base.Channel.Send_Plain_ServiceGroupAsync(token, signature, serviceName, groupName, message, encoding);
        }
        
        public SMSSendResult Send_Plain_Dedicated(string token, string signature, string recipient, string message, SmsEncoding encoding, string carrierCode, string dedicatedNumber, double tariff) {
            return base.Channel.Send_Plain_Dedicated(token, signature, recipient, message, encoding, carrierCode, dedicatedNumber, tariff);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_Plain_DedicatedAsync(string token, string signature, string recipient, string message, SmsEncoding encoding, string carrierCode, string dedicatedNumber, double tariff) {
            return base.Channel.Send_Plain_DedicatedAsync(token, signature, recipient, message, encoding, carrierCode, dedicatedNumber, tariff);
        }
        
        public SMSSendResult Send_Port_Dedicated(string token, string signature, string recipient, int port, string encodedMessage, string carrierCode, string dedicatedNumber, double tariff) {
            return base.Channel.Send_Port_Dedicated(token, signature, recipient, port, encodedMessage, carrierCode, dedicatedNumber, tariff);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_Port_DedicatedAsync(string token, string signature, string recipient, int port, string encodedMessage, string carrierCode, string dedicatedNumber, double tariff) {
            return base.Channel.Send_Port_DedicatedAsync(token, signature, recipient, port, encodedMessage, carrierCode, dedicatedNumber, tariff);
        }
        
        public SMSSendResult Send_Plain_Deferred(string token, string signature, string recipient, string message, SmsEncoding encoding, int DelayHours, int DelayMinutes, string label) {
            return base.Channel.Send_Plain_Deferred(token, signature, recipient, message, encoding, DelayHours, DelayMinutes, label);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_Plain_DeferredAsync(string token, string signature, string recipient, string message, SmsEncoding encoding, int DelayHours, int DelayMinutes, string label) {
            return base.Channel.Send_Plain_DeferredAsync(token, signature, recipient, message, encoding, DelayHours, DelayMinutes, label);
        }
        
        public SMSSendResult Send_Flash(string token, string signature, string recipient, string message) {
            return base.Channel.Send_Flash(token, signature, recipient, message);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_FlashAsync(string token, string signature, string recipient, string message) {
            return base.Channel.Send_FlashAsync(token, signature, recipient, message);
        }
        
        public SMSSendResult Send_WAPPush(string token, string signature, string recipient, string title, string url) {
            return base.Channel.Send_WAPPush(token, signature, recipient, title, url);
        }
        
        public System.Threading.Tasks.Task<SMSSendResult> Send_WAPPushAsync(string token, string signature, string recipient, string title, string url) {
            return base.Channel.Send_WAPPushAsync(token, signature, recipient, title, url);
        }
        
        public SMSContactResult AddContact(string token, string signature, string mobile, string type, string email, string firstname, string lastname, string address, string city, string zipcode, string landline, string title, string role, string organization) {
            return base.Channel.AddContact(token, signature, mobile, type, email, firstname, lastname, address, city, zipcode, landline, title, role, organization);
        }
        
        public System.Threading.Tasks.Task<SMSContactResult> AddContactAsync(string token, string signature, string mobile, string type, string email, string firstname, string lastname, string address, string city, string zipcode, string landline, string title, string role, string organization) {
            return base.Channel.AddContactAsync(token, signature, mobile, type, email, firstname, lastname, address, city, zipcode, landline, title, role, organization);
        }
        
        public HLRLookupResult HLR_Lookup(string token, string signature, string number) {
            return base.Channel.HLR_Lookup(token, signature, number);
        }
        
        public System.Threading.Tasks.Task<HLRLookupResult> HLR_LookupAsync(string token, string signature, string number) {
            return base.Channel.HLR_LookupAsync(token, signature, number);
        }
        
        public NumberValidatorQuickResult Number_Validator_Quick(string token, string signature, string number) {
            return base.Channel.Number_Validator_Quick(token, signature, number);
        }
        
        public System.Threading.Tasks.Task<NumberValidatorQuickResult> Number_Validator_QuickAsync(string token, string signature, string number) {
            return base.Channel.Number_Validator_QuickAsync(token, signature, number);
        }
        
        public NumberLookupResult Number_Lookup(string token, string signature, string number) {
            return base.Channel.Number_Lookup(token, signature, number);
        }
        
        public System.Threading.Tasks.Task<NumberLookupResult> Number_LookupAsync(string token, string signature, string number) {
            return base.Channel.Number_LookupAsync(token, signature, number);
        }
    }
}
