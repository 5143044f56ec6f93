#pragma warning disable 1591

namespace EnvioSMS.Ipipi {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://upsidewireless.com/webservice/sms", ConfigurationName="Ipipi.SMSSoap")]
    public interface SMSSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Test", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_Test(string token, string signature, string recipient, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Test", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_TestAsync(string token, string signature, string recipient, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_Plain(string token, string signature, string recipient, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_PlainAsync(string token, string signature, string recipient, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_MMS", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_MMS(string token, string signature, string recipient, string message, string mediaUrl, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_MMS", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_MMSAsync(string token, string signature, string recipient, string message, string mediaUrl, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Port", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_Port(string token, string signature, string recipient, int port, string encodedMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Port", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_PortAsync(string token, string signature, string recipient, int port, string encodedMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_Multiple", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendMultipleResult Send_Plain_Multiple(string token, string signature, string recipients, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_Multiple", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendMultipleResult> Send_Plain_MultipleAsync(string token, string signature, string recipients, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_Group", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendGroupResult Send_Plain_Group(string token, string signature, string groupName, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_Group", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendGroupResult> Send_Plain_GroupAsync(string token, string signature, string groupName, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_ServiceGroup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendServiceGroupResult Send_Plain_ServiceGroup(string token, string signature, string serviceName, string groupName, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_ServiceGroup", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendServiceGroupResult> Send_Plain_ServiceGroupAsync(string token, string signature, string serviceName, string groupName, string message, SmsEncoding encoding);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_Dedicated", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_Plain_Dedicated(string token, string signature, string recipient, string message, SmsEncoding encoding, string carrierCode, string dedicatedNumber, double tariff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_Dedicated", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_Plain_DedicatedAsync(string token, string signature, string recipient, string message, SmsEncoding encoding, string carrierCode, string dedicatedNumber, double tariff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Port_Dedicated", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_Port_Dedicated(string token, string signature, string recipient, int port, string encodedMessage, string carrierCode, string dedicatedNumber, double tariff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Port_Dedicated", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_Port_DedicatedAsync(string token, string signature, string recipient, int port, string encodedMessage, string carrierCode, string dedicatedNumber, double tariff);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_Deferred", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_Plain_Deferred(string token, string signature, string recipient, string message, SmsEncoding encoding, int DelayHours, int DelayMinutes, string label);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Plain_Deferred", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_Plain_DeferredAsync(string token, string signature, string recipient, string message, SmsEncoding encoding, int DelayHours, int DelayMinutes, string label);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Flash", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_Flash(string token, string signature, string recipient, string message);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_Flash", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_FlashAsync(string token, string signature, string recipient, string message);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_WAPPush", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSSendResult Send_WAPPush(string token, string signature, string recipient, string title, string url);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Send_WAPPush", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSSendResult> Send_WAPPushAsync(string token, string signature, string recipient, string title, string url);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/AddContact", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SMSContactResult AddContact(string token, string signature, string mobile, string type, string email, string firstname, string lastname, string address, string city, string zipcode, string landline, string title, string role, string organization);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/AddContact", ReplyAction="*")]
        System.Threading.Tasks.Task<SMSContactResult> AddContactAsync(string token, string signature, string mobile, string type, string email, string firstname, string lastname, string address, string city, string zipcode, string landline, string title, string role, string organization);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/HLR_Lookup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        HLRLookupResult HLR_Lookup(string token, string signature, string number);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/HLR_Lookup", ReplyAction="*")]
        System.Threading.Tasks.Task<HLRLookupResult> HLR_LookupAsync(string token, string signature, string number);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Number_Validator_Quick", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        NumberValidatorQuickResult Number_Validator_Quick(string token, string signature, string number);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Number_Validator_Quick", ReplyAction="*")]
        System.Threading.Tasks.Task<NumberValidatorQuickResult> Number_Validator_QuickAsync(string token, string signature, string number);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Number_Lookup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        NumberLookupResult Number_Lookup(string token, string signature, string number);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://upsidewireless.com/webservice/sms/Number_Lookup", ReplyAction="*")]
        System.Threading.Tasks.Task<NumberLookupResult> Number_LookupAsync(string token, string signature, string number);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2102.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://upsidewireless.com/webservice/sms")]
    public enum SmsEncoding {
        
        Seven,
        
        Eight,
        
        Sixteen,
    }
}

#pragma warning restore 1591
