namespace Brarovo.Front.Api.WelneTor.Properties {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brarovo.Front.Api.WelneTor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string BookingNotFound {
            get {
                return ResourceManager.GetString("BookingNotFound", resourceCulture);
            }
        }
        
        internal static string CheckOrderNum {
            get {
                return ResourceManager.GetString("CheckOrderNum", resourceCulture);
            }
        }
        
        internal static string CheckServerURLSetting {
            get {
                return ResourceManager.GetString("CheckServerURLSetting", resourceCulture);
            }
        }

        internal static string CloseOrderScreenWrn {
            get {
                return ResourceManager.GetString("CloseOrderScreenWrn", resourceCulture);
            }
        }
        
        internal static string CouldntBookOttobot {
            get {
                return ResourceManager.GetString("CouldntBookOttobot", resourceCulture);
            }
        }
        
        internal static string NoAvailability {
            get {
                return ResourceManager.GetString("NoAvailability", resourceCulture);
            }
        }
        
        internal static string OrderDeliveredString {
            get {
                return ResourceManager.GetString("OrderDeliveredString", resourceCulture);
            }
        }
        
        internal static string OrderStatusString {
            get {
                return ResourceManager.GetString("OrderStatusString", resourceCulture);
            }
        }
        
        internal static string OttobotAssigned {
            get {
                return ResourceManager.GetString("OttobotAssigned", resourceCulture);
            }
        }
        
        internal static string OttobotBooked {
            get {
                return ResourceManager.GetString("OttobotBooked", resourceCulture);
            }
        }
        
        internal static string OttobotWaiting {
            get {
                return ResourceManager.GetString("OttobotWaiting", resourceCulture);
            }
        }

        internal static string ObdetraDeliveryCanceled {
            get {
                return ResourceManager.GetString("ObdetraDeliveryCanceled", resourceCulture);
            }
        }

        internal static string ObdetraDeliveryInfoHeader {
            get {
                return ResourceManager.GetString("ObdetraDeliveryInfoHeader", resourceCulture);
            }
        }

        internal static string WelneTor {
            get {
                return ResourceManager.GetString("WelneTor", resourceCulture);
            }
        }
        
        internal static string PickupString {
            get {
                return ResourceManager.GetString("PickupString", resourceCulture);
            }
        }
        
        internal static string PluginButtonText {
            get {
                return ResourceManager.GetString("PluginButtonText", resourceCulture);
            }
        }
        
        internal static string PluginStartedSuccessfully {
            get {
                return ResourceManager.GetString("PluginStartedSuccessfully", resourceCulture);
            }
        }
        
        internal static string PluginStartedUnsuccessfully {
            get {
                return ResourceManager.GetString("PluginStartedUnsuccessfully", resourceCulture);
            }
        }
        
        internal static string TrialPerionExpiredString {
            get {
                return ResourceManager.GetString("TrialPerionExpiredString", resourceCulture);
            }
        }
        
        internal static string TrialVersionString {
            get {
                return ResourceManager.GetString("TrialVersionString", resourceCulture);
            }
        }
    }
}
