using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace Brarovo.Front.Api.WelneTor
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "18.10.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string APIKey => (string)this["APIKey"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string Courier => (string)this["Courier"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("55.283689162363551")]
        public double PickupLon => (double)this["PickupLon"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("25.040696966710815")]
        public double PickupLat => (double)this["PickupLat"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("300")]
        public int DeliveryWaitTimeOutInSec => (int)this["DeliveryWaitTimeOutInSec"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("300")]
        public int PickupWaitTimeOutInSec => (int)this["PickupWaitTimeOutInSec"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("https://sandbox.obdetra.io/")]
        public string ObdetraServerURL => (string)this["ObdetraServerURL"];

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
        [DefaultSettingValue("Order will be delivered by robot #Name#. Pin code: #Pin#\r\nTrack your order: #Link#")]
        public string DeliverySentText => (string)this["DeliverySentText"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("60")]
        public int StatusCheckDelayInSec => (int)this["StatusCheckDelayInSec"];

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("ROBOT has arrived. Pin code: #Pin#. Track your order: #Link#")]
        public string DeliveryArrivedText => (string)this["DeliveryArrivedText"];
    }
}
