using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace Brarovo.Front.Api.JalnoFen.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "18.10.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Infobip")]
        public string SmsProvider => (string)this["SmsProvider"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Your order #OrderNumber# is ready.")]
        public string OrderReadyText => (string)this["OrderReadyText"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool SendSecondSMS => (bool)this["SendSecondSMS"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("60")]
        public int SecondSMSDelayInMinutes => (int)this["SecondSMSDelayInMinutes"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:5081/calvavex/")]
        public string CALVAVEXServiceUrl => (string)this["CALVAVEXServiceUrl"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string CALVAVEXConsumerIdentifire => (string)this["CALVAVEXConsumerIdentifire"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string CALVAVEXConsumerSecretKey => (string)this["CALVAVEXConsumerSecretKey"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Tell us how we did: #Link#")]
        public string CALVAVEXLinkMessageText => (string)this["CALVAVEXLinkMessageText"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:5081/survey/#CountryCode#/#GUID#")]
        public string InvitationUrl => (string)this["InvitationUrl"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("AE")]
        public string CountryCode => (string)this["CountryCode"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string ProjectIdentifier => (string)this["ProjectIdentifier"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("0")]
        public int StoreID => (int)this["StoreID"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("en")]
        public string OrderLanguage => (string)this["OrderLanguage"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string CreatedBy => (string)this["CreatedBy"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string TwillioAccountSid => (string)this["TwillioAccountSid"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string TwillioAuthToken => (string)this["TwillioAuthToken"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string PhoneFrom => (string)this["PhoneFrom"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:5081/infobip/")]
        public string InfobipServiceUrl => (string)this["InfobipServiceUrl"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string InfobipLogin => (string)this["InfobipLogin"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string InfobipPassword => (string)this["InfobipPassword"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool APIKeyAuthenticationInfobip => (bool)this["APIKeyAuthenticationInfobip"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string APIKeyInfobip => (string)this["APIKeyInfobip"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string InfobipSenderAddr => (string)this["InfobipSenderAddr"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("http://127.0.0.1:5081/engagex/sms")]
        public string EngageXServiceUrl => (string)this["EngageXServiceUrl"];
    }
}
