namespace Branevik.Service1004mc.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsDescriptionAttribute("The state last chosen on the MLS page.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string State {
            get {
                return ((string)(this["State"]));
            }
            set {
                this["State"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsDescriptionAttribute("The MLS provider last chosen, as listed.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Mls {
            get {
                return ((string)(this["Mls"]));
            }
            set {
                this["Mls"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01")]
        [global::System.Configuration.SettingsDescriptionAttribute("The listing search date last chosen; the first day of year 1 when never saved.")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.DateTime ListingSearchDate {
            get {
                return ((global::System.DateTime)(this["ListingSearchDate"]));
            }
            set {
                this["ListingSearchDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool CountPendingSales {
            get {
                return ((bool)(this["CountPendingSales"]));
            }
            set {
                this["CountPendingSales"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool TransferToMarketAnalysisCharts {
            get {
                return ((bool)(this["TransferToMarketAnalysisCharts"]));
            }
            set {
                this["TransferToMarketAnalysisCharts"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8731/1004mc/Service.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServiceUrl {
            get {
                return ((string)(this["ServiceUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8731/files/1004mc-guide.htm")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string HelpUrl {
            get {
                return ((string)(this["HelpUrl"]));
            }
        }
    }
}
