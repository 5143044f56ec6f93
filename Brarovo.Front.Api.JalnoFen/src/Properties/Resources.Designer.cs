namespace Brarovo.Front.Api.JalnoFen.Properties {
    /// <summary>
    ///   Класс ресурса со строгими типами для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и перезапустите ResGen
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brarovo.Front.Api.JalnoFen.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгими типами.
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
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check EngageXServiceUrl setting in app.config.
        /// </summary>
        internal static string Check_EngageXServiceUrl_setting_in_app_config {
            get {
                return ResourceManager.GetString("Check_EngageXServiceUrl_setting_in_app_config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check CALVAVEXServiceUrl setting in app.config.
        /// </summary>
        internal static string Check_CALVAVEXServiceUrl_setting_in_app_config {
            get {
                return ResourceManager.GetString("Check_CALVAVEXServiceUrl_setting_in_app_config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Check CALVAVEXTwilioPlugin setting in app.config.
        /// </summary>
        internal static string Check_CALVAVEXTwilioPlugin_setting_in_app_config {
            get {
                return ResourceManager.GetString("Check_CALVAVEXTwilioPlugin_setting_in_app_config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на backup.folder.
        /// </summary>
        internal static string ConnectionString {
            get {
                return ResourceManager.GetString("ConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Database operation failed.
        /// </summary>
        internal static string Database_operation_failed {
            get {
                return ResourceManager.GetString("Database_operation_failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на false.
        /// </summary>
        internal static string FalseString {
            get {
                return ResourceManager.GetString("FalseString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин был запущен не на основном терминале.
        /// </summary>
        internal static string PluginCouldStartedOnlyTheMainTerminal {
            get {
                return ResourceManager.GetString("PluginCouldStartedOnlyTheMainTerminal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин запущен успешно.
        /// </summary>
        internal static string PluginStartedSuccessfully {
            get {
                return ResourceManager.GetString("PluginStartedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Response Status Code.
        /// </summary>
        internal static string ResposneStatusCode {
            get {
                return ResourceManager.GetString("ResposneStatusCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на true.
        /// </summary>
        internal static string TrueString {
            get {
                return ResourceManager.GetString("TrueString", resourceCulture);
            }
        }
    }
}
