namespace Melvitia.Applications.Tray.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CallUpgrade {
            get {
                return ((bool)(this["CallUpgrade"]));
            }
            set {
                this["CallUpgrade"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string InventorProjectFile {
            get {
                return ((string)(this["InventorProjectFile"]));
            }
            set {
                this["InventorProjectFile"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Windows")]
        public global::Melvitia.Common.Utilities.Net.ProxyType ProxyType {
            get {
                return ((global::Melvitia.Common.Utilities.Net.ProxyType)(this["ProxyType"]));
            }
            set {
                this["ProxyType"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProxyHost {
            get {
                return ((string)(this["ProxyHost"]));
            }
            set {
                this["ProxyHost"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ProxyPort {
            get {
                return ((int)(this["ProxyPort"]));
            }
            set {
                this["ProxyPort"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastRunVersion {
            get {
                return ((string)(this["LastRunVersion"]));
            }
            set {
                this["LastRunVersion"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Online")]
        public global::Melvitia.Common.Utilities.Net.ConnectivityState ConnectivityState {
            get {
                return ((global::Melvitia.Common.Utilities.Net.ConnectivityState)(this["ConnectivityState"]));
            }
            set {
                this["ConnectivityState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.DateTime OfflineStartTimeUtc {
            get {
                return ((global::System.DateTime)(this["OfflineStartTimeUtc"]));
            }
            set {
                this["OfflineStartTimeUtc"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InitialLoginHasBeenShown {
            get {
                return ((bool)(this["InitialLoginHasBeenShown"]));
            }
            set {
                this["InitialLoginHasBeenShown"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsForcedOffline {
            get {
                return ((bool)(this["IsForcedOffline"]));
            }
            set {
                this["IsForcedOffline"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.DateTime LastUpdaterDisplayTime {
            get {
                return ((global::System.DateTime)(this["LastUpdaterDisplayTime"]));
            }
            set {
                this["LastUpdaterDisplayTime"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid LastUpdaterDisplayFingerprint {
            get {
                return ((global::System.Guid)(this["LastUpdaterDisplayFingerprint"]));
            }
            set {
                this["LastUpdaterDisplayFingerprint"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserRequestedWorkspace {
            get {
                return ((string)(this["UserRequestedWorkspace"]));
            }
            set {
                this["UserRequestedWorkspace"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("%UserProfile%\\DC")]
        public string CurrentWorkspaceV2 {
            get {
                return ((string)(this["CurrentWorkspaceV2"]));
            }
            set {
                this["CurrentWorkspaceV2"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastKnownUserId {
            get {
                return ((string)(this["LastKnownUserId"]));
            }
            set {
                this["LastKnownUserId"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        public string NamingStandardsMigrationStatus {
            get {
                return ((string)(this["NamingStandardsMigrationStatus"]));
            }
            set {
                this["NamingStandardsMigrationStatus"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AlwaysUploadWithReferences {
            get {
                return ((bool)(this["AlwaysUploadWithReferences"]));
            }
            set {
                this["AlwaysUploadWithReferences"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public ushort AlwaysUploadNotificationCountRemaining {
            get {
                return ((ushort)(this["AlwaysUploadNotificationCountRemaining"]));
            }
            set {
                this["AlwaysUploadNotificationCountRemaining"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IncludeSubFoldersWhenAutoResolvingMissingReferences {
            get {
                return ((bool)(this["IncludeSubFoldersWhenAutoResolvingMissingReferences"]));
            }
            set {
                this["IncludeSubFoldersWhenAutoResolvingMissingReferences"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowHomeScreenOnJobFailure {
            get {
                return ((bool)(this["ShowHomeScreenOnJobFailure"]));
            }
            set {
                this["ShowHomeScreenOnJobFailure"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowNamespaceExtensionProperties {
            get {
                return ((bool)(this["ShowNamespaceExtensionProperties"]));
            }
            set {
                this["ShowNamespaceExtensionProperties"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        public global::Melvitia.Core.Migrations.MigrationStatus CWMigrationStatus_Fusion {
            get {
                return ((global::Melvitia.Core.Migrations.MigrationStatus)(this["CWMigrationStatus_Fusion"]));
            }
            set {
                this["CWMigrationStatus_Fusion"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        public global::Melvitia.Core.Migrations.MigrationStatus CWMigrationStatus_Forma {
            get {
                return ((global::Melvitia.Core.Migrations.MigrationStatus)(this["CWMigrationStatus_Forma"]));
            }
            set {
                this["CWMigrationStatus_Forma"] = value;
            }
        }
    }
}
