/*
 * Gives typed access to three user-scoped values: each property reads or writes the
 * ApplicationSettingsBase indexer under its own name, and every caller shares the one instance
 * returned by Default.
 */
namespace NortaRel.Properties {
    
    
    /// <summary>
    ///   The user settings: installation and monitoring interval (combo box indexes) and the
    ///   last loaded module list. Kept per user and restored at start.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the new instance so that the same settings object can be used from
        /// several threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// When nothing is stored for the user, the default text "1" is converted to the int value
        /// 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int InstallIntervall {
            get {
                // The indexer returns an object of the property's declared type, so this cast
                // unboxes it; InstallIntervall and MonitoringIntervall read the same way under
                // their own keys.
                return ((int)(this["InstallIntervall"]));
            }
            set {
                this["InstallIntervall"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MonitoringIntervall {
            get {
                return ((int)(this["MonitoringIntervall"]));
            }
            set {
                this["MonitoringIntervall"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FileOpened {
            get {
                return ((string)(this["FileOpened"]));
            }
            set {
                this["FileOpened"] = value;
            }
        }
    }
}
