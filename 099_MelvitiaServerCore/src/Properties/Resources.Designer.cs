namespace Melvitia.Server.Core.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melvitia.Server.Core.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string AboutMenu {
            get {
                return ResourceManager.GetString("AboutMenu", resourceCulture);
            }
        }
        internal static string AddFilesIndeterminateProgressTitle {
            get {
                return ResourceManager.GetString("AddFilesIndeterminateProgressTitle", resourceCulture);
            }
        }
        internal static string AddressAlreadyInUseLongErrorMessage {
            get {
                return ResourceManager.GetString("AddressAlreadyInUseLongErrorMessage", resourceCulture);
            }
        }
        internal static string AddressAlreadyInUseShortErrorMessage {
            get {
                return ResourceManager.GetString("AddressAlreadyInUseShortErrorMessage", resourceCulture);
            }
        }
        internal static string WorkspaceUnavailableUserMessage {
            get {
                return ResourceManager.GetString("WorkspaceUnavailableUserMessage", resourceCulture);
            }
        }
        internal static string WorkspaceUnavailableShutdownMessage {
            get {
                return ResourceManager.GetString("WorkspaceUnavailableShutdownMessage", resourceCulture);
            }
        }
        internal static string DatabaseUnavailableUserMessage {
            get {
                return ResourceManager.GetString("DatabaseUnavailableUserMessage", resourceCulture);
            }
        }
        internal static string DatabaseAccessDeniedUserMessage {
            get {
                return ResourceManager.GetString("DatabaseAccessDeniedUserMessage", resourceCulture);
            }
        }
        internal static string DatabaseUnavailableShutdownMessage {
            get {
                return ResourceManager.GetString("DatabaseUnavailableShutdownMessage", resourceCulture);
            }
        }
        internal static string AttemptToStartDependentWindowsServicesWasCancelled {
            get {
                return ResourceManager.GetString("AttemptToStartDependentWindowsServicesWasCancelled", resourceCulture);
            }
        }
        internal static string AuthenticationFailedErrorMessage {
            get {
                return ResourceManager.GetString("AuthenticationFailedErrorMessage", resourceCulture);
            }
        }
        internal static string BalloonTitle_Error {
            get {
                return ResourceManager.GetString("BalloonTitle_Error", resourceCulture);
            }
        }
        internal static string BalloonTitle_Information {
            get {
                return ResourceManager.GetString("BalloonTitle_Information", resourceCulture);
            }
        }
        internal static string BalloonTitle_Warning {
            get {
                return ResourceManager.GetString("BalloonTitle_Warning", resourceCulture);
            }
        }
        internal static string CannotExportToReadonlyFolder {
            get {
                return ResourceManager.GetString("CannotExportToReadonlyFolder", resourceCulture);
            }
        }
        internal static string CheckingLatestVersion {
            get {
                return ResourceManager.GetString("CheckingLatestVersion", resourceCulture);
            }
        }
        internal static string ClearCacheCompleted {
            get {
                return ResourceManager.GetString("ClearCacheCompleted", resourceCulture);
            }
        }
        internal static string ClearCacheDialogCaption {
            get {
                return ResourceManager.GetString("ClearCacheDialogCaption", resourceCulture);
            }
        }
        internal static string ClearCacheDialogText {
            get {
                return ResourceManager.GetString("ClearCacheDialogText", resourceCulture);
            }
        }
        internal static global::System.Drawing.Icon Melvitia {
            get {
                object obj = ResourceManager.GetObject("Melvitia", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        internal static string CommandTextCache {
            get {
                return ResourceManager.GetString("CommandTextCache", resourceCulture);
            }
        }
        internal static string CommandTextClearCache {
            get {
                return ResourceManager.GetString("CommandTextClearCache", resourceCulture);
            }
        }
        internal static string CommandTextDelete {
            get {
                return ResourceManager.GetString("CommandTextDelete", resourceCulture);
            }
        }
        internal static string CommandTextDeleteOffline {
            get {
                return ResourceManager.GetString("CommandTextDeleteOffline", resourceCulture);
            }
        }
        internal static string CommandTextDownload {
            get {
                return ResourceManager.GetString("CommandTextDownload", resourceCulture);
            }
        }
        internal static string CommandTextExport {
            get {
                return ResourceManager.GetString("CommandTextExport", resourceCulture);
            }
        }
        internal static string CommandTextNewFolder {
            get {
                return ResourceManager.GetString("CommandTextNewFolder", resourceCulture);
            }
        }
        internal static string CommandTextNewFolderInPlace {
            get {
                return ResourceManager.GetString("CommandTextNewFolderInPlace", resourceCulture);
            }
        }
        internal static string CommandTextOpen {
            get {
                return ResourceManager.GetString("CommandTextOpen", resourceCulture);
            }
        }
        internal static string CommandTextRemoveDrive {
            get {
                return ResourceManager.GetString("CommandTextRemoveDrive", resourceCulture);
            }
        }
        internal static string CommandTextSendTo {
            get {
                return ResourceManager.GetString("CommandTextSendTo", resourceCulture);
            }
        }
        internal static string CommandTextUpdate {
            get {
                return ResourceManager.GetString("CommandTextUpdate", resourceCulture);
            }
        }
        internal static string CommunicationExceptionShutdownMessage {
            get {
                return ResourceManager.GetString("CommunicationExceptionShutdownMessage", resourceCulture);
            }
        }
        internal static string CommunicationExceptionUserMessage {
            get {
                return ResourceManager.GetString("CommunicationExceptionUserMessage", resourceCulture);
            }
        }
        internal static string ComputedOfflineChangesPendingTaskAction {
            get {
                return ResourceManager.GetString("ComputedOfflineChangesPendingTaskAction", resourceCulture);
            }
        }
        internal static string ComputedOfflineFoldersChangesPendingTaskAction {
            get {
                return ResourceManager.GetString("ComputedOfflineFoldersChangesPendingTaskAction", resourceCulture);
            }
        }
        internal static string ConfigurationErrorDiskDSICanNotHaveAWorkspace {
            get {
                return ResourceManager.GetString("ConfigurationErrorDiskDSICanNotHaveAWorkspace", resourceCulture);
            }
        }
        internal static string ConfigurationErrorInvalidWorkspaceId {
            get {
                return ResourceManager.GetString("ConfigurationErrorInvalidWorkspaceId", resourceCulture);
            }
        }
        internal static string ConfigurationErrorOverlappingDiskLocation {
            get {
                return ResourceManager.GetString("ConfigurationErrorOverlappingDiskLocation", resourceCulture);
            }
        }
        internal static string ConfigurationErrorWorkspaceAlreadyInUse {
            get {
                return ResourceManager.GetString("ConfigurationErrorWorkspaceAlreadyInUse", resourceCulture);
            }
        }
        internal static string ConfigurationErrorWorkspaceNotDiskDSI {
            get {
                return ResourceManager.GetString("ConfigurationErrorWorkspaceNotDiskDSI", resourceCulture);
            }
        }
        internal static string ConfigurationErrorWorkspaceRequired {
            get {
                return ResourceManager.GetString("ConfigurationErrorWorkspaceRequired", resourceCulture);
            }
        }
        internal static string ConfigurationManager_CreateStaticDataSourceInstance_WorkspaceAlreadyExists {
            get {
                return ResourceManager.GetString("ConfigurationManager_CreateStaticDataSourceInstance_WorkspaceAlreadyExists", resourceCulture);
            }
        }
        internal static string ConfigurationManager_DriveAlreadyExists {
            get {
                return ResourceManager.GetString("ConfigurationManager_DriveAlreadyExists", resourceCulture);
            }
        }
        internal static string CoreProvider_FailedToDeleteItems {
            get {
                return ResourceManager.GetString("CoreProvider_FailedToDeleteItems", resourceCulture);
            }
        }
        internal static string CoreProvider_FailedToMoveItems {
            get {
                return ResourceManager.GetString("CoreProvider_FailedToMoveItems", resourceCulture);
            }
        }
        internal static string CoreSyncHelper_FilesWillNotBeUploadedUntilApplicationIsClosed {
            get {
                return ResourceManager.GetString("CoreSyncHelper_FilesWillNotBeUploadedUntilApplicationIsClosed", resourceCulture);
            }
        }
        internal static string CoreSyncHelper_FilesWillNotBeUploadedUntilApplicationIsClosed_MultipleTopLevelItems {
            get {
                return ResourceManager.GetString("CoreSyncHelper_FilesWillNotBeUploadedUntilApplicationIsClosed_MultipleTopLevelItems" +
                        "", resourceCulture);
            }
        }
        internal static string CoreSyncHelper_FilesWillNotBeUploadedUntilApplicationIsClosedVerbose {
            get {
                return ResourceManager.GetString("CoreSyncHelper_FilesWillNotBeUploadedUntilApplicationIsClosedVerbose", resourceCulture);
            }
        }
        internal static string CreatingDrives {
            get {
                return ResourceManager.GetString("CreatingDrives", resourceCulture);
            }
        }
        internal static string DataSourceConfigurationDirectoryDoesNotExist {
            get {
                return ResourceManager.GetString("DataSourceConfigurationDirectoryDoesNotExist", resourceCulture);
            }
        }
        internal static string DataSourceHost_ConnectingTo {
            get {
                return ResourceManager.GetString("DataSourceHost_ConnectingTo", resourceCulture);
            }
        }
        internal static string DefaultNewFolderName {
            get {
                return ResourceManager.GetString("DefaultNewFolderName", resourceCulture);
            }
        }
        internal static global::System.Drawing.Bitmap Delete_16 {
            get {
                object obj = ResourceManager.GetObject("Delete_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        internal static string DownloadingFilesProgress {
            get {
                return ResourceManager.GetString("DownloadingFilesProgress", resourceCulture);
            }
        }
        internal static string DownloadingLatestVersion {
            get {
                return ResourceManager.GetString("DownloadingLatestVersion", resourceCulture);
            }
        }
        internal static string DrivesAdded {
            get {
                return ResourceManager.GetString("DrivesAdded", resourceCulture);
            }
        }
        internal static string DrivesRemoved {
            get {
                return ResourceManager.GetString("DrivesRemoved", resourceCulture);
            }
        }
        internal static string EditOpeningFile {
            get {
                return ResourceManager.GetString("EditOpeningFile", resourceCulture);
            }
        }
        internal static string EditOpeningFileTitle {
            get {
                return ResourceManager.GetString("EditOpeningFileTitle", resourceCulture);
            }
        }
        internal static string EditOperationFailed {
            get {
                return ResourceManager.GetString("EditOperationFailed", resourceCulture);
            }
        }
        internal static string ErrorGetOrCreateFolder {
            get {
                return ResourceManager.GetString("ErrorGetOrCreateFolder", resourceCulture);
            }
        }
        internal static string ErrorReadingPendingShutdownException {
            get {
                return ResourceManager.GetString("ErrorReadingPendingShutdownException", resourceCulture);
            }
        }
        internal static string ErrorWithColon {
            get {
                return ResourceManager.GetString("ErrorWithColon", resourceCulture);
            }
        }
        internal static string ExportErrorDialogCaption {
            get {
                return ResourceManager.GetString("ExportErrorDialogCaption", resourceCulture);
            }
        }
        internal static string ExportErrorSameDrive {
            get {
                return ResourceManager.GetString("ExportErrorSameDrive", resourceCulture);
            }
        }
        internal static string ExportErrorUploadNotSupported {
            get {
                return ResourceManager.GetString("ExportErrorUploadNotSupported", resourceCulture);
            }
        }
        internal static string FailedToExecuteCommand {
            get {
                return ResourceManager.GetString("FailedToExecuteCommand", resourceCulture);
            }
        }
        internal static string FailedToGetCommands {
            get {
                return ResourceManager.GetString("FailedToGetCommands", resourceCulture);
            }
        }
        internal static string FailedToGetItemByData {
            get {
                return ResourceManager.GetString("FailedToGetItemByData", resourceCulture);
            }
        }
        internal static string FailedToGetItemByIds {
            get {
                return ResourceManager.GetString("FailedToGetItemByIds", resourceCulture);
            }
        }
        internal static string FailedToGetItemsByPaths {
            get {
                return ResourceManager.GetString("FailedToGetItemsByPaths", resourceCulture);
            }
        }
        internal static string FailedToGetPermanentId {
            get {
                return ResourceManager.GetString("FailedToGetPermanentId", resourceCulture);
            }
        }
        internal static string FailedToGetPropertiesForItems {
            get {
                return ResourceManager.GetString("FailedToGetPropertiesForItems", resourceCulture);
            }
        }
        internal static string FailedToGetPropertyDefinitions {
            get {
                return ResourceManager.GetString("FailedToGetPropertyDefinitions", resourceCulture);
            }
        }
        internal static string FailureFixingReferences {
            get {
                return ResourceManager.GetString("FailureFixingReferences", resourceCulture);
            }
        }
        internal static string FailureGatheringReferences {
            get {
                return ResourceManager.GetString("FailureGatheringReferences", resourceCulture);
            }
        }
        internal static string FileDisplayText {
            get {
                return ResourceManager.GetString("FileDisplayText", resourceCulture);
            }
        }
        internal static string FileDoesNotExist {
            get {
                return ResourceManager.GetString("FileDoesNotExist", resourceCulture);
            }
        }
        internal static string FilesWithColon {
            get {
                return ResourceManager.GetString("FilesWithColon", resourceCulture);
            }
        }
        internal static string FolderDisplayText {
            get {
                return ResourceManager.GetString("FolderDisplayText", resourceCulture);
            }
        }
        internal static string JalvirexType {
            get {
                return ResourceManager.GetString("JalvirexType", resourceCulture);
            }
        }
        internal static string GatheringReferencesProgress {
            get {
                return ResourceManager.GetString("GatheringReferencesProgress", resourceCulture);
            }
        }
        internal static string InformationServiceStartupTime {
            get {
                return ResourceManager.GetString("InformationServiceStartupTime", resourceCulture);
            }
        }
        internal static string InteractiveHandlerDeletePromptCaption {
            get {
                return ResourceManager.GetString("InteractiveHandlerDeletePromptCaption", resourceCulture);
            }
        }
        internal static string InteractiveHandlerDeletePromptMessage {
            get {
                return ResourceManager.GetString("InteractiveHandlerDeletePromptMessage", resourceCulture);
            }
        }
        internal static string InvalidCharactersMessage {
            get {
                return ResourceManager.GetString("InvalidCharactersMessage", resourceCulture);
            }
        }
        internal static string InvalidCommandId {
            get {
                return ResourceManager.GetString("InvalidCommandId", resourceCulture);
            }
        }
        internal static string InvalidFileNameErrorMessage {
            get {
                return ResourceManager.GetString("InvalidFileNameErrorMessage", resourceCulture);
            }
        }
        internal static string LearnMore {
            get {
                return ResourceManager.GetString("LearnMore", resourceCulture);
            }
        }
        internal static string LearnMoreLink {
            get {
                return ResourceManager.GetString("LearnMoreLink", resourceCulture);
            }
        }
        internal static string LocalDisk {
            get {
                return ResourceManager.GetString("LocalDisk", resourceCulture);
            }
        }
        internal static string LocalStateColumnName {
            get {
                return ResourceManager.GetString("LocalStateColumnName", resourceCulture);
            }
        }
        internal static string LocalStateDisplayCached {
            get {
                return ResourceManager.GetString("LocalStateDisplayCached", resourceCulture);
            }
        }
        internal static string LocalStateDisplayConflict {
            get {
                return ResourceManager.GetString("LocalStateDisplayConflict", resourceCulture);
            }
        }
        internal static string LocalStateDisplayError {
            get {
                return ResourceManager.GetString("LocalStateDisplayError", resourceCulture);
            }
        }
        internal static string LocalStateDisplayModified {
            get {
                return ResourceManager.GetString("LocalStateDisplayModified", resourceCulture);
            }
        }
        internal static string LocalStateDisplayNew {
            get {
                return ResourceManager.GetString("LocalStateDisplayNew", resourceCulture);
            }
        }
        internal static string LocalStateDisplayNotApplicable {
            get {
                return ResourceManager.GetString("LocalStateDisplayNotApplicable", resourceCulture);
            }
        }
        internal static string LocalStateDisplayNotCached {
            get {
                return ResourceManager.GetString("LocalStateDisplayNotCached", resourceCulture);
            }
        }
        internal static string LocalStateDisplayStale {
            get {
                return ResourceManager.GetString("LocalStateDisplayStale", resourceCulture);
            }
        }
        internal static string LockBlockedByPendingAction {
            get {
                return ResourceManager.GetString("LockBlockedByPendingAction", resourceCulture);
            }
        }
        internal static string LockCloudItemDoesntExist {
            get {
                return ResourceManager.GetString("LockCloudItemDoesntExist", resourceCulture);
            }
        }
        internal static string LockNotificationMessage {
            get {
                return ResourceManager.GetString("LockNotificationMessage", resourceCulture);
            }
        }
        internal static string LockNotificationPrompt {
            get {
                return ResourceManager.GetString("LockNotificationPrompt", resourceCulture);
            }
        }
        internal static string MissingReferences {
            get {
                return ResourceManager.GetString("MissingReferences", resourceCulture);
            }
        }
        internal static string MultipleFilesProgressDialogHeader {
            get {
                return ResourceManager.GetString("MultipleFilesProgressDialogHeader", resourceCulture);
            }
        }
        internal static string NameIsAReservedProperty {
            get {
                return ResourceManager.GetString("NameIsAReservedProperty", resourceCulture);
            }
        }
        internal static string NoDriveChanges {
            get {
                return ResourceManager.GetString("NoDriveChanges", resourceCulture);
            }
        }
        internal static string NoFilesProgressDialogHeader {
            get {
                return ResourceManager.GetString("NoFilesProgressDialogHeader", resourceCulture);
            }
        }
        internal static string NotLoggedInExplorerText {
            get {
                return ResourceManager.GetString("NotLoggedInExplorerText", resourceCulture);
            }
        }
        internal static string NSEString_EmptyFolder {
            get {
                return ResourceManager.GetString("NSEString_EmptyFolder", resourceCulture);
            }
        }
        internal static string NSEString_Name {
            get {
                return ResourceManager.GetString("NSEString_Name", resourceCulture);
            }
        }
        internal static string NumberMore {
            get {
                return ResourceManager.GetString("NumberMore", resourceCulture);
            }
        }
        internal static string OutsideTheConeMessageFormatString {
            get {
                return ResourceManager.GetString("OutsideTheConeMessageFormatString", resourceCulture);
            }
        }
        internal static string PathTooLongForDownloadFormatString {
            get {
                return ResourceManager.GetString("PathTooLongForDownloadFormatString", resourceCulture);
            }
        }
        internal static string PathTooLongFormatString {
            get {
                return ResourceManager.GetString("PathTooLongFormatString", resourceCulture);
            }
        }
        internal static string PathTooLongTooltipFormatString {
            get {
                return ResourceManager.GetString("PathTooLongTooltipFormatString", resourceCulture);
            }
        }
        internal static string PendingTaskAddEmptyFoldersTaskName {
            get {
                return ResourceManager.GetString("PendingTaskAddEmptyFoldersTaskName", resourceCulture);
            }
        }
        internal static string PendingTaskAddFilesTaskName {
            get {
                return ResourceManager.GetString("PendingTaskAddFilesTaskName", resourceCulture);
            }
        }
        internal static string PendingTaskDidNotFinishSuccessfully {
            get {
                return ResourceManager.GetString("PendingTaskDidNotFinishSuccessfully", resourceCulture);
            }
        }
        internal static string PendingTaskErrorText {
            get {
                return ResourceManager.GetString("PendingTaskErrorText", resourceCulture);
            }
        }
        internal static string PendingTaskHasNoFiles {
            get {
                return ResourceManager.GetString("PendingTaskHasNoFiles", resourceCulture);
            }
        }
        internal static string PendingTasksExist {
            get {
                return ResourceManager.GetString("PendingTasksExist", resourceCulture);
            }
        }
        internal static string PreparingForOffline {
            get {
                return ResourceManager.GetString("PreparingForOffline", resourceCulture);
            }
        }
        internal static string PreparingForOnline {
            get {
                return ResourceManager.GetString("PreparingForOnline", resourceCulture);
            }
        }
        internal static string PreparingToDownloadFiles {
            get {
                return ResourceManager.GetString("PreparingToDownloadFiles", resourceCulture);
            }
        }
        internal static string PreparingToGatherReferences {
            get {
                return ResourceManager.GetString("PreparingToGatherReferences", resourceCulture);
            }
        }
        internal static string PreparingToUploadFiles {
            get {
                return ResourceManager.GetString("PreparingToUploadFiles", resourceCulture);
            }
        }
        internal static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        internal static string ProgressFileNameLabel {
            get {
                return ResourceManager.GetString("ProgressFileNameLabel", resourceCulture);
            }
        }
        internal static string ProgressItemsRemaining {
            get {
                return ResourceManager.GetString("ProgressItemsRemaining", resourceCulture);
            }
        }
        internal static string RecycleMultipleFileMessage {
            get {
                return ResourceManager.GetString("RecycleMultipleFileMessage", resourceCulture);
            }
        }
        internal static string RecyclePendingMultipleFileMessage {
            get {
                return ResourceManager.GetString("RecyclePendingMultipleFileMessage", resourceCulture);
            }
        }
        internal static string RecyclePendingSingleFileMessage {
            get {
                return ResourceManager.GetString("RecyclePendingSingleFileMessage", resourceCulture);
            }
        }
        internal static string RecycleSingleFileMessage {
            get {
                return ResourceManager.GetString("RecycleSingleFileMessage", resourceCulture);
            }
        }
        internal static string ReferenceErrors {
            get {
                return ResourceManager.GetString("ReferenceErrors", resourceCulture);
            }
        }
        internal static string RefreshingDrives {
            get {
                return ResourceManager.GetString("RefreshingDrives", resourceCulture);
            }
        }
        internal static string RemotingExceptionRetry {
            get {
                return ResourceManager.GetString("RemotingExceptionRetry", resourceCulture);
            }
        }
        internal static string RemoveDriveDialogCaption {
            get {
                return ResourceManager.GetString("RemoveDriveDialogCaption", resourceCulture);
            }
        }
        internal static string RemoveDriveDialogInstruction {
            get {
                return ResourceManager.GetString("RemoveDriveDialogInstruction", resourceCulture);
            }
        }
        internal static string RemoveDriveDialogText {
            get {
                return ResourceManager.GetString("RemoveDriveDialogText", resourceCulture);
            }
        }
        internal static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }
        internal static string RequiredDriveNotFound {
            get {
                return ResourceManager.GetString("RequiredDriveNotFound", resourceCulture);
            }
        }
        internal static string RequiredWindowsServiceIsNoLongerRunning {
            get {
                return ResourceManager.GetString("RequiredWindowsServiceIsNoLongerRunning", resourceCulture);
            }
        }
        internal static string SaveToReadOnlyFolderError {
            get {
                return ResourceManager.GetString("SaveToReadOnlyFolderError", resourceCulture);
            }
        }
        internal static global::System.Drawing.Icon SendToIcon {
            get {
                object obj = ResourceManager.GetObject("SendToIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        internal static string SendToProgress {
            get {
                return ResourceManager.GetString("SendToProgress", resourceCulture);
            }
        }
        internal static string ServiceConfigurationError {
            get {
                return ResourceManager.GetString("ServiceConfigurationError", resourceCulture);
            }
        }
        internal static string SetLockStatusLockedPendingTaskName {
            get {
                return ResourceManager.GetString("SetLockStatusLockedPendingTaskName", resourceCulture);
            }
        }
        internal static string SetLockStatusUnlockedPendingTaskName {
            get {
                return ResourceManager.GetString("SetLockStatusUnlockedPendingTaskName", resourceCulture);
            }
        }
        internal static string SignInMenu {
            get {
                return ResourceManager.GetString("SignInMenu", resourceCulture);
            }
        }
        internal static string SignOutMenu {
            get {
                return ResourceManager.GetString("SignOutMenu", resourceCulture);
            }
        }
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        internal static string SyncErrorDialogCaption {
            get {
                return ResourceManager.GetString("SyncErrorDialogCaption", resourceCulture);
            }
        }
        internal static global::System.Drawing.Icon SyncIcon {
            get {
                object obj = ResourceManager.GetObject("SyncIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        internal static string SyncThenQueueLockPendingTaskName {
            get {
                return ResourceManager.GetString("SyncThenQueueLockPendingTaskName", resourceCulture);
            }
        }
        internal static string SyncThenQueueUnlockPendingTaskName {
            get {
                return ResourceManager.GetString("SyncThenQueueUnlockPendingTaskName", resourceCulture);
            }
        }
        internal static string UnableToCreateShortcut {
            get {
                return ResourceManager.GetString("UnableToCreateShortcut", resourceCulture);
            }
        }
        internal static string UnableToDeleteItems {
            get {
                return ResourceManager.GetString("UnableToDeleteItems", resourceCulture);
            }
        }
        internal static string UnableToFindTheInstanceError {
            get {
                return ResourceManager.GetString("UnableToFindTheInstanceError", resourceCulture);
            }
        }
        internal static string UnableToGetDiskMapping {
            get {
                return ResourceManager.GetString("UnableToGetDiskMapping", resourceCulture);
            }
        }
        internal static string UnableToGetProviderName {
            get {
                return ResourceManager.GetString("UnableToGetProviderName", resourceCulture);
            }
        }
        internal static string UnableToLoadProviderError {
            get {
                return ResourceManager.GetString("UnableToLoadProviderError", resourceCulture);
            }
        }
        internal static string UnableToObtainIcon {
            get {
                return ResourceManager.GetString("UnableToObtainIcon", resourceCulture);
            }
        }
        internal static string UnableToObtainRoot {
            get {
                return ResourceManager.GetString("UnableToObtainRoot", resourceCulture);
            }
        }
        internal static string UnableToParseFileName {
            get {
                return ResourceManager.GetString("UnableToParseFileName", resourceCulture);
            }
        }
        internal static string UnableToRenameItem {
            get {
                return ResourceManager.GetString("UnableToRenameItem", resourceCulture);
            }
        }
        internal static string UnableToSetDiskMapping {
            get {
                return ResourceManager.GetString("UnableToSetDiskMapping", resourceCulture);
            }
        }
        internal static string UnableToSetRoot {
            get {
                return ResourceManager.GetString("UnableToSetRoot", resourceCulture);
            }
        }
        internal static string UnexpectedError {
            get {
                return ResourceManager.GetString("UnexpectedError", resourceCulture);
            }
        }
        internal static string UnlockCloudItemDoesntExist {
            get {
                return ResourceManager.GetString("UnlockCloudItemDoesntExist", resourceCulture);
            }
        }
        internal static string UploadingFileProgress {
            get {
                return ResourceManager.GetString("UploadingFileProgress", resourceCulture);
            }
        }
        internal static global::System.Drawing.Icon warning {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        internal static global::System.Drawing.Icon WarningOverlay {
            get {
                object obj = ResourceManager.GetObject("WarningOverlay", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        internal static string WarningUnableToFindConnector {
            get {
                return ResourceManager.GetString("WarningUnableToFindConnector", resourceCulture);
            }
        }
        internal static string WarningUnableToFindProviderToken {
            get {
                return ResourceManager.GetString("WarningUnableToFindProviderToken", resourceCulture);
            }
        }
        internal static string WarningUnableToLoadProvider {
            get {
                return ResourceManager.GetString("WarningUnableToLoadProvider", resourceCulture);
            }
        }
        internal static string WorkspaceMonitorPendingTaskActionName {
            get {
                return ResourceManager.GetString("WorkspaceMonitorPendingTaskActionName", resourceCulture);
            }
        }
        internal static string WorkspaceMonitorPendingTaskGroupedByProviderAction {
            get {
                return ResourceManager.GetString("WorkspaceMonitorPendingTaskGroupedByProviderAction", resourceCulture);
            }
        }
    }
}
