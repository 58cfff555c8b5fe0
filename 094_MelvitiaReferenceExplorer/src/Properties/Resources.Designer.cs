namespace Melvitia.ReferenceExplorer.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melvitia.ReferenceExplorer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string DirectoryColumn {
            get {
                return ResourceManager.GetString("DirectoryColumn", resourceCulture);
            }
        }
        
        public static string LanguageCode {
            get {
                return ResourceManager.GetString("LanguageCode", resourceCulture);
            }
        }
        
        public static string NameColumn {
            get {
                return ResourceManager.GetString("NameColumn", resourceCulture);
            }
        }
        
        public static string NumReferencesColumn {
            get {
                return ResourceManager.GetString("NumReferencesColumn", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerAcadEdgeOverlay {
            get {
                return ResourceManager.GetString("ReferenceExplorerAcadEdgeOverlay", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogCancel {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogCancel", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogExport {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogExport", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogFileOpen {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogFileOpen", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogGraphOptionsButton {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogGraphOptionsButton", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogGraphView {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogGraphView", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogHelp {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogHelp", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogHome {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogHome", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogListView {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogListView", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogMayTakeAMinute {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogMayTakeAMinute", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogProcessing {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogProcessing", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogTitle {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogTitle", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogTreeView {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogTreeView", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerDialogViewHeader {
            get {
                return ResourceManager.GetString("ReferenceExplorerDialogViewHeader", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerExportDialogDirectoryNotFoundError {
            get {
                return ResourceManager.GetString("ReferenceExplorerExportDialogDirectoryNotFoundError", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerExportDialogErrorTitle {
            get {
                return ResourceManager.GetString("ReferenceExplorerExportDialogErrorTitle", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerExportDialogMemoryError {
            get {
                return ResourceManager.GetString("ReferenceExplorerExportDialogMemoryError", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerExportDialogPathTooLongError {
            get {
                return ResourceManager.GetString("ReferenceExplorerExportDialogPathTooLongError", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerExportDialogPermissionError {
            get {
                return ResourceManager.GetString("ReferenceExplorerExportDialogPermissionError", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerExportPNGFileFilter {
            get {
                return ResourceManager.GetString("ReferenceExplorerExportPNGFileFilter", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerGraphViewCircularReference {
            get {
                return ResourceManager.GetString("ReferenceExplorerGraphViewCircularReference", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerGraphViewMissingFile {
            get {
                return ResourceManager.GetString("ReferenceExplorerGraphViewMissingFile", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerLandingPageOpenFileButton {
            get {
                return ResourceManager.GetString("ReferenceExplorerLandingPageOpenFileButton", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerLandingPageOr {
            get {
                return ResourceManager.GetString("ReferenceExplorerLandingPageOr", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerLandingPageTitle {
            get {
                return ResourceManager.GetString("ReferenceExplorerLandingPageTitle", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerLayoutCircular {
            get {
                return ResourceManager.GetString("ReferenceExplorerLayoutCircular", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerLayoutHierarchal {
            get {
                return ResourceManager.GetString("ReferenceExplorerLayoutHierarchal", resourceCulture);
            }
        }

        public static string ReferenceExplorerLayoutOrganic {
            get {
                return ResourceManager.GetString("ReferenceExplorerLayoutOrganic", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerLayoutOrthogonal {
            get {
                return ResourceManager.GetString("ReferenceExplorerLayoutOrthogonal", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerStatusBarNumberOfFiles {
            get {
                return ResourceManager.GetString("ReferenceExplorerStatusBarNumberOfFiles", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerStatusBarTotalBytes {
            get {
                return ResourceManager.GetString("ReferenceExplorerStatusBarTotalBytes", resourceCulture);
            }
        }
        
        public static string ReferenceExplorerStatusBarTotalMissingRefs {
            get {
                return ResourceManager.GetString("ReferenceExplorerStatusBarTotalMissingRefs", resourceCulture);
            }
        }
        
        public static string StatusBarPropertyFormatString {
            get {
                return ResourceManager.GetString("StatusBarPropertyFormatString", resourceCulture);
            }
        }
        
        public static string StatusColumn {
            get {
                return ResourceManager.GetString("StatusColumn", resourceCulture);
            }
        }

        public static string StatusMissingText {
            get {
                return ResourceManager.GetString("StatusMissingText", resourceCulture);
            }
        }
        
        public static string TitleBarPropertyFormatString {
            get {
                return ResourceManager.GetString("TitleBarPropertyFormatString", resourceCulture);
            }
        }
    }
}
