#pragma warning disable 1591

namespace Melvitia.Connector.Forge.Common.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    ///   この強く型付けされたリソース クラスは、ローカライズされた文字列を検索するためのものです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melvitia.Connector.Forge.Common.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please install Autodesk Drive Connector from the Autodesk Desktop App and sign in with your Autodesk account to access your {0}..
        /// </summary>
        public static string ADriveNotSetUpMessage {
            get {
                return ResourceManager.GetString("ADriveNotSetUpMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ADriveSubscriptionExpiredMessage {
            get {
                return ResourceManager.GetString("ADriveSubscriptionExpiredMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string BlockUploadFileExtensions {
            get {
                return ResourceManager.GetString("BlockUploadFileExtensions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon CompDesign {
            get {
                object obj = ResourceManager.GetObject("CompDesign", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Link.
        /// </summary>
        public static string CopyLinkCommandText {
            get {
                return ResourceManager.GetString("CopyLinkCommandText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was a problem copying the link for the selected item, check your network connectivity and try again later..
        /// </summary>
        public static string CopyLinkFailedText {
            get {
                return ResourceManager.GetString("CopyLinkFailedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy failed.
        /// </summary>
        public static string CopyLinkFailedTitle {
            get {
                return ResourceManager.GetString("CopyLinkFailedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created By.
        /// </summary>
        public static string CreatedByProperty {
            get {
                return ResourceManager.GetString("CreatedByProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cross hub references are not allowed..
        /// </summary>
        public static string CrossHubReferencesAreNotAllowed {
            get {
                return ResourceManager.GetString("CrossHubReferencesAreNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item cannot be moved into a different project..
        /// </summary>
        public static string CrossProjectMoveErrorMsg {
            get {
                return ResourceManager.GetString("CrossProjectMoveErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string CrossProjectReferencesAreNotAllowed {
            get {
                return ResourceManager.GetString("CrossProjectReferencesAreNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Accessible by {0}).
        /// </summary>
        public static string DuplicateFolderShareFormatString {
            get {
                return ResourceManager.GetString("DuplicateFolderShareFormatString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project and version information for the selected {0} cannot be found, it’s possible that it has been deleted..
        /// </summary>
        public static string DuplicateHubDialogContent {
            get {
                return ResourceManager.GetString("DuplicateHubDialogContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The {0} you tried to open is unavailable..
        /// </summary>
        public static string DuplicateHubDialogMainInstruction {
            get {
                return ResourceManager.GetString("DuplicateHubDialogMainInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}’s Cannot Be Opened.
        /// </summary>
        public static string DuplicateHubDialogTitle {
            get {
                return ResourceManager.GetString("DuplicateHubDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Accessed by {0}).
        /// </summary>
        public static string DuplicateSharedWithMeFormat {
            get {
                return ResourceManager.GetString("DuplicateSharedWithMeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} from {1} &apos;{2}&apos;.
        /// </summary>
        public static string DuplicateTooltipFormatString {
            get {
                return ResourceManager.GetString("DuplicateTooltipFormatString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create folder. Please select a project and try again.
        /// </summary>
        public static string ErrorGetOrCreateFolderAtHubOrRootLevel {
            get {
                return ResourceManager.GetString("ErrorGetOrCreateFolderAtHubOrRootLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is an error when uploading to {0}, please try again later..
        /// </summary>
        public static string ErrorUploadToFolder {
            get {
                return ResourceManager.GetString("ErrorUploadToFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Code: FH_1. Message: Sorry, Fusion failed to start..
        /// </summary>
        public static string FAIL_TO_START_FUSION {
            get {
                return ResourceManager.GetString("FAIL_TO_START_FUSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to file.
        /// </summary>
        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A file or folder named &apos;{0}&apos; already exists in this location..
        /// </summary>
        public static string FileOrFolderAlreadyExists {
            get {
                return ResourceManager.GetString("FileOrFolderAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File size.
        /// </summary>
        public static string FileSizeProperty {
            get {
                return ResourceManager.GetString("FileSizeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Files.
        /// </summary>
        public static string FilesString {
            get {
                return ResourceManager.GetString("FilesString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder.
        /// </summary>
        public static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon FolderIcon {
            get {
                object obj = ResourceManager.GetObject("FolderIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folders.
        /// </summary>
        public static string FoldersString {
            get {
                return ResourceManager.GetString("FoldersString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open in Autodesk Drive .
        /// </summary>
        public static string GoToCommandText {
            get {
                return ResourceManager.GetString("GoToCommandText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon hub {
            get {
                object obj = ResourceManager.GetObject("hub", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon hub_blue {
            get {
                object obj = ResourceManager.GetObject("hub_blue", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hubs.
        /// </summary>
        public static string HubsString {
            get {
                return ResourceManager.GetString("HubsString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string InvalidCharactersTooltip {
            get {
                return ResourceManager.GetString("InvalidCharactersTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last modified on.
        /// </summary>
        public static string LastModifiedDateProperty {
            get {
                return ResourceManager.GetString("LastModifiedDateProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File locking is not supported in the Autodesk Drive space..
        /// </summary>
        public static string LockingNotSupported {
            get {
                return ResourceManager.GetString("LockingNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to upload. The file must be less than {0}GB..
        /// </summary>
        public static string MaxFileSizeErrorMessage {
            get {
                return ResourceManager.GetString("MaxFileSizeErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string MyData {
            get {
                return ResourceManager.GetString("MyData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a project subfolder and retry uploading to the selected destination folder..
        /// </summary>
        public static string NeedProjectFolderErrorMsg {
            get {
                return ResourceManager.GetString("NeedProjectFolderErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No hub is selected, please navigate to hub folder and create folder..
        /// </summary>
        public static string NoHubException {
            get {
                return ResourceManager.GetString("NoHubException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Autodesk Drive in web.
        /// </summary>
        public static string OpenAutodeskDriveInBrowser {
            get {
                return ResourceManager.GetString("OpenAutodeskDriveInBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon PLM360 {
            get {
                object obj = ResourceManager.GetObject("PLM360", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon Projects {
            get {
                object obj = ResourceManager.GetObject("Projects", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projects.
        /// </summary>
        public static string ProjectsString {
            get {
                return ResourceManager.GetString("ProjectsString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autodesk Drive.
        /// </summary>
        public static string ProviderName {
            get {
                return ResourceManager.GetString("ProviderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Proxy configuration.
        /// </summary>
        public static string ProxyPromptText {
            get {
                return ResourceManager.GetString("ProxyPromptText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference File Missing.
        /// </summary>
        public static string ReferenceMissing {
            get {
                return ResourceManager.GetString("ReferenceMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Files and folders can only be moved or copied between projects within the same hub..
        /// </summary>
        public static string SameHubExportErrorMsg {
            get {
                return ResourceManager.GetString("SameHubExportErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shared with Me.
        /// </summary>
        public static string SharedWithMe {
            get {
                return ResourceManager.GetString("SharedWithMe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in.
        /// </summary>
        public static string SignIn {
            get {
                return ResourceManager.GetString("SignIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign out....
        /// </summary>
        public static string SignOut {
            get {
                return ResourceManager.GetString("SignOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Object Id.
        /// </summary>
        public static string SourceObjectIdProperty {
            get {
                return ResourceManager.GetString("SourceObjectIdProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Object Type.
        /// </summary>
        public static string SourceObjectTypeProperty {
            get {
                return ResourceManager.GetString("SourceObjectTypeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Object VersionId.
        /// </summary>
        public static string SourceObjectVersionIdProperty {
            get {
                return ResourceManager.GetString("SourceObjectVersionIdProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Title.
        /// </summary>
        public static string TitleProperty {
            get {
                return ResourceManager.GetString("TitleProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string TypeProperty {
            get {
                return ResourceManager.GetString("TypeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder.
        /// </summary>
        public static string TypeProperty_Folder {
            get {
                return ResourceManager.GetString("TypeProperty_Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select an existing folder and retry uploading to the selected destination.
        /// </summary>
        public static string UploadUnderRootErrorMsg {
            get {
                return ResourceManager.GetString("UploadUnderRootErrorMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon Warning {
            get {
                object obj = ResourceManager.GetObject("Warning", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in to your Autodesk drive account to access your files..
        /// </summary>
        public static string WIPDMAdapterDescription {
            get {
                return ResourceManager.GetString("WIPDMAdapterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon WIPDMIcon {
            get {
                object obj = ResourceManager.GetObject("WIPDMIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autodesk Drive.
        /// </summary>
        public static string WIPDMRootDisplayName {
            get {
                return ResourceManager.GetString("WIPDMRootDisplayName", resourceCulture);
            }
        }
    }
}
