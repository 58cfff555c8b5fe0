namespace Melvitia.DiagnosticLogs.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Melvitia.DiagnosticLogs.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CtrlCToCopyDialogText {
            get { return ResourceManager.GetString("CtrlCToCopyDialogText", resourceCulture); }
        }

        internal static string DiagnosticLogFileCollectionWarning {
            get { return ResourceManager.GetString("DiagnosticLogFileCollectionWarning", resourceCulture); }
        }

        internal static string DiagnosticLogFilesDialogProgressText {
            get { return ResourceManager.GetString("DiagnosticLogFilesDialogProgressText", resourceCulture); }
        }

        internal static string DiagnosticLogFilesDialogText {
            get { return ResourceManager.GetString("DiagnosticLogFilesDialogText", resourceCulture); }
        }

        internal static string DiagnosticLogFilesDialogTitle {
            get { return ResourceManager.GetString("DiagnosticLogFilesDialogTitle", resourceCulture); }
        }

        internal static string DiagnosticLogFilesOpenFileLocationButtonText {
            get { return ResourceManager.GetString("DiagnosticLogFilesOpenFileLocationButtonText", resourceCulture); }
        }

        internal static string DiagnosticLogFilesOpenFileLocationError {
            get { return ResourceManager.GetString("DiagnosticLogFilesOpenFileLocationError", resourceCulture); }
        }

        internal static string DiagnosticLogZipCannotBeDeleted {
            get { return ResourceManager.GetString("DiagnosticLogZipCannotBeDeleted", resourceCulture); }
        }

        internal static string DiagnosticLogZipFileCreationError {
            get { return ResourceManager.GetString("DiagnosticLogZipFileCreationError", resourceCulture); }
        }

        internal static string ExceptionNumberFormatString {
            get { return ResourceManager.GetString("ExceptionNumberFormatString", resourceCulture); }
        }

        internal static string HideDetails {
            get { return ResourceManager.GetString("HideDetails", resourceCulture); }
        }

        internal static string ShowDetails {
            get { return ResourceManager.GetString("ShowDetails", resourceCulture); }
        }
    }
}
