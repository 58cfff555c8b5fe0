namespace Melvitia.Core.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melvitia.Core.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string CmdCopyWebLink {
            get {
                return ResourceManager.GetString("CmdCopyWebLink", resourceCulture);
            }
        }
        
        public static string CmdDataPanel {
            get {
                return ResourceManager.GetString("CmdDataPanel", resourceCulture);
            }
        }
        
        public static string CmdLock {
            get {
                return ResourceManager.GetString("CmdLock", resourceCulture);
            }
        }
        
        public static string CmdNamingValidator {
            get {
                return ResourceManager.GetString("CmdNamingValidator", resourceCulture);
            }
        }
        
        public static string CmdProcessViewable {
            get {
                return ResourceManager.GetString("CmdProcessViewable", resourceCulture);
            }
        }
        
        public static string CmdTroubleshoot {
            get {
                return ResourceManager.GetString("CmdTroubleshoot", resourceCulture);
            }
        }
        
        public static string CmdUnLock {
            get {
                return ResourceManager.GetString("CmdUnLock", resourceCulture);
            }
        }
        
        public static string CmdViewOnline {
            get {
                return ResourceManager.GetString("CmdViewOnline", resourceCulture);
            }
        }
        
        public static string CommandNameUploadWithReferences {
            get {
                return ResourceManager.GetString("CommandNameUploadWithReferences", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalChangeDescription_Create_File {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalChangeDescription_Create_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalChangeDescription_Create_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalChangeDescription_Create_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalChangeDescription_Delete_File {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalChangeDescription_Delete_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalChangeDescription_Delete_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalChangeDescription_Delete_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalChangeDescription_Move_File {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalChangeDescription_Move_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalChangeDescription_Move_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalChangeDescription_Move_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalChangeDescription_Update_File {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalChangeDescription_Update_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalChangeDescription_Update_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalChangeDescription_Update_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalFileDelete_Description {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalFileDelete_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolver_LocalFolderDelete_Description {
            get {
                return ResourceManager.GetString("ConflictResolver_LocalFolderDelete_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolver_ModifyConflict_Description {
            get {
                return ResourceManager.GetString("ConflictResolver_ModifyConflict_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolver_MoveConflict_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolver_MoveConflict_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_MoveConflict_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_MoveConflict_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_MoveConflict_RemoteChangeDescription_File {
            get {
                return ResourceManager.GetString("ConflictResolver_MoveConflict_RemoteChangeDescription_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_MoveConflict_RemoteChangeDescription_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_MoveConflict_RemoteChangeDescription_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_NameConflict_Description_Create_File {
            get {
                return ResourceManager.GetString("ConflictResolver_NameConflict_Description_Create_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_NameConflict_Description_Create_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_NameConflict_Description_Create_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_NameConflict_Description_Modify_File {
            get {
                return ResourceManager.GetString("ConflictResolver_NameConflict_Description_Modify_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_NameConflict_Description_Move_File {
            get {
                return ResourceManager.GetString("ConflictResolver_NameConflict_Description_Move_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_NameConflict_Description_Move_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_NameConflict_Description_Move_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteChangeDescription_Create_File {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteChangeDescription_Create_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteChangeDescription_Create_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteChangeDescription_Create_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteChangeDescription_Delete_File {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteChangeDescription_Delete_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteChangeDescription_Delete_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteChangeDescription_Delete_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteChangeDescription_Move_File {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteChangeDescription_Move_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteChangeDescription_Move_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteChangeDescription_Move_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteChangeDescription_Update_File {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteChangeDescription_Update_File", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteChangeDescription_Update_Folder {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteChangeDescription_Update_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteFileDelete_Description {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteFileDelete_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolver_RemoteFolderDelete_Description {
            get {
                return ResourceManager.GetString("ConflictResolver_RemoteFolderDelete_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_AutoRename_NameConflict_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolverAction_AutoRename_NameConflict_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_AutoRename_NameConflict_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolverAction_AutoRename_NameConflict_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_AutoRename_Title {
            get {
                return ResourceManager.GetString("ConflictResolverAction_AutoRename_Title", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepBoth_ModifyConflict_Description {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepBoth_ModifyConflict_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepBoth_Title {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepBoth_Title", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepMine_LocalDelete_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepMine_LocalDelete_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepMine_LocalDelete_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepMine_LocalDelete_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepMine_ModifyConflict_Description {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepMine_ModifyConflict_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepMine_MoveConflict_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepMine_MoveConflict_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepMine_MoveConflict_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepMine_MoveConflict_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepMine_RemoteDelete_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepMine_RemoteDelete_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepMine_RemoteDelete_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepMine_RemoteDelete_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepMine_Title {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepMine_Title", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepTheirs_LocalDelete_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepTheirs_LocalDelete_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepTheirs_LocalDelete_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepTheirs_LocalDelete_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepTheirs_ModifyConflict_Description {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepTheirs_ModifyConflict_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepTheirs_MoveConflict_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepTheirs_MoveConflict_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepTheirs_MoveConflict_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepTheirs_MoveConflict_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepTheirs_RemoteDelete_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepTheirs_RemoteDelete_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepTheirs_RemotelDelete_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepTheirs_RemotelDelete_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_KeepTheirs_Title {
            get {
                return ResourceManager.GetString("ConflictResolverAction_KeepTheirs_Title", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_ResolveLater_Description {
            get {
                return ResourceManager.GetString("ConflictResolverAction_ResolveLater_Description", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_ResolveLater_Title {
            get {
                return ResourceManager.GetString("ConflictResolverAction_ResolveLater_Title", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_ResolveManually_NameConflict_Description_File {
            get {
                return ResourceManager.GetString("ConflictResolverAction_ResolveManually_NameConflict_Description_File", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_ResolveManually_NameConflict_Description_Folder {
            get {
                return ResourceManager.GetString("ConflictResolverAction_ResolveManually_NameConflict_Description_Folder", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_ResolveManually_Title {
            get {
                return ResourceManager.GetString("ConflictResolverAction_ResolveManually_Title", resourceCulture);
            }
        }
        
        public static string ConflictResolverAction_Unknown_Description {
            get {
                return ResourceManager.GetString("ConflictResolverAction_Unknown_Description", resourceCulture);
            }
        }
        
        public static string CreateFileJobCompletedDescription {
            get {
                return ResourceManager.GetString("CreateFileJobCompletedDescription", resourceCulture);
            }
        }
        
        public static string CreateFileJobErrorDescription {
            get {
                return ResourceManager.GetString("CreateFileJobErrorDescription", resourceCulture);
            }
        }
        
        public static string CreateFileJobHistoricalDescription {
            get {
                return ResourceManager.GetString("CreateFileJobHistoricalDescription", resourceCulture);
            }
        }
        
        public static string CreateFileJobQueuedDescription {
            get {
                return ResourceManager.GetString("CreateFileJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string CreateFileJobRunningDescription {
            get {
                return ResourceManager.GetString("CreateFileJobRunningDescription", resourceCulture);
            }
        }
        
        public static string CreateFileJobTitle {
            get {
                return ResourceManager.GetString("CreateFileJobTitle", resourceCulture);
            }
        }
        
        public static string CreateFileSyncConflictTitle {
            get {
                return ResourceManager.GetString("CreateFileSyncConflictTitle", resourceCulture);
            }
        }
        
        public static string CreateFolderJobCompletedDescription {
            get {
                return ResourceManager.GetString("CreateFolderJobCompletedDescription", resourceCulture);
            }
        }
        
        public static string CreateFolderJobErrorDescription {
            get {
                return ResourceManager.GetString("CreateFolderJobErrorDescription", resourceCulture);
            }
        }
        
        public static string CreateFolderJobHistoricalDescription {
            get {
                return ResourceManager.GetString("CreateFolderJobHistoricalDescription", resourceCulture);
            }
        }
        
        public static string CreateFolderJobQueuedDescription {
            get {
                return ResourceManager.GetString("CreateFolderJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string CreateFolderJobRunningDescription {
            get {
                return ResourceManager.GetString("CreateFolderJobRunningDescription", resourceCulture);
            }
        }
        
        public static string CreateFolderJobTitle {
            get {
                return ResourceManager.GetString("CreateFolderJobTitle", resourceCulture);
            }
        }
        
        public static string CreateFolderSyncConflictTitle {
            get {
                return ResourceManager.GetString("CreateFolderSyncConflictTitle", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationAttentionIncidentDescription {
            get {
                return ResourceManager.GetString("DeleteConfirmationAttentionIncidentDescription", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationAttentionIncidentResponseRemove {
            get {
                return ResourceManager.GetString("DeleteConfirmationAttentionIncidentResponseRemove", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationAttentionIncidentResponseRestore {
            get {
                return ResourceManager.GetString("DeleteConfirmationAttentionIncidentResponseRestore", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationAttentionIncidentTitle {
            get {
                return ResourceManager.GetString("DeleteConfirmationAttentionIncidentTitle", resourceCulture);
            }
        }
        
        public static string DeleteFileJobCompletedDescription {
            get {
                return ResourceManager.GetString("DeleteFileJobCompletedDescription", resourceCulture);
            }
        }
        
        public static string DeleteFileJobErrorDescription {
            get {
                return ResourceManager.GetString("DeleteFileJobErrorDescription", resourceCulture);
            }
        }
        
        public static string DeleteFileJobHistoricalDescription {
            get {
                return ResourceManager.GetString("DeleteFileJobHistoricalDescription", resourceCulture);
            }
        }
        
        public static string DeleteFileJobQueuedDescription {
            get {
                return ResourceManager.GetString("DeleteFileJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string DeleteFileJobRunningDescription {
            get {
                return ResourceManager.GetString("DeleteFileJobRunningDescription", resourceCulture);
            }
        }
        
        public static string DeleteFileJobTitle {
            get {
                return ResourceManager.GetString("DeleteFileJobTitle", resourceCulture);
            }
        }
        
        public static string DeleteFileSyncConflictTitle {
            get {
                return ResourceManager.GetString("DeleteFileSyncConflictTitle", resourceCulture);
            }
        }
        
        public static string DeleteFolderJobCompletedDescription {
            get {
                return ResourceManager.GetString("DeleteFolderJobCompletedDescription", resourceCulture);
            }
        }
        
        public static string DeleteFolderJobErrorDescription {
            get {
                return ResourceManager.GetString("DeleteFolderJobErrorDescription", resourceCulture);
            }
        }
        
        public static string DeleteFolderJobHistoricalDescription {
            get {
                return ResourceManager.GetString("DeleteFolderJobHistoricalDescription", resourceCulture);
            }
        }
        
        public static string DeleteFolderJobQueuedDescription {
            get {
                return ResourceManager.GetString("DeleteFolderJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string DeleteFolderJobRunningDescription {
            get {
                return ResourceManager.GetString("DeleteFolderJobRunningDescription", resourceCulture);
            }
        }
        
        public static string DeleteFolderJobTitle {
            get {
                return ResourceManager.GetString("DeleteFolderJobTitle", resourceCulture);
            }
        }
        
        public static string DeleteFolderSyncConflictTitle {
            get {
                return ResourceManager.GetString("DeleteFolderSyncConflictTitle", resourceCulture);
            }
        }
        
        public static string DriveExceptionErrorNotInDrive {
            get {
                return ResourceManager.GetString("DriveExceptionErrorNotInDrive", resourceCulture);
            }
        }
        
        public static string DriveExceptionErrorNotProjectDescendent {
            get {
                return ResourceManager.GetString("DriveExceptionErrorNotProjectDescendent", resourceCulture);
            }
        }
        
        public static string ExpectedExceptionMessage_FailedToCopyFile {
            get {
                return ResourceManager.GetString("ExpectedExceptionMessage_FailedToCopyFile", resourceCulture);
            }
        }
        
        public static string ExpectedExceptionMessage_FileInUse {
            get {
                return ResourceManager.GetString("ExpectedExceptionMessage_FileInUse", resourceCulture);
            }
        }
        
        public static string ExpectedExceptionMessage_FailedToCreateTempFolder {
            get {
                return ResourceManager.GetString("ExpectedExceptionMessage_FailedToCreateTempFolder", resourceCulture);
            }
        }
        
        public static string ExpectedExceptionMessage_FileSizeExceedsLimit {
            get {
                return ResourceManager.GetString("ExpectedExceptionMessage_FileSizeExceedsLimit", resourceCulture);
            }
        }
        
        public static string GoToFolderJobCommandTitle {
            get {
                return ResourceManager.GetString("GoToFolderJobCommandTitle", resourceCulture);
            }
        }
        
        public static string IOExceptionErrorNotFound {
            get {
                return ResourceManager.GetString("IOExceptionErrorNotFound", resourceCulture);
            }
        }
        
        public static string JobCancelledMessage {
            get {
                return ResourceManager.GetString("JobCancelledMessage", resourceCulture);
            }
        }
        
        public static string LockLongPathErrorDescription {
            get {
                return ResourceManager.GetString("LockLongPathErrorDescription", resourceCulture);
            }
        }
        
        public static string LongPathWarning_Details {
            get {
                return ResourceManager.GetString("LongPathWarning_Details", resourceCulture);
            }
        }
        
        public static string LongPathWarning_Message {
            get {
                return ResourceManager.GetString("LongPathWarning_Message", resourceCulture);
            }
        }
        
        public static string LongPathWarning_Title {
            get {
                return ResourceManager.GetString("LongPathWarning_Title", resourceCulture);
            }
        }
        
        public static string MoveFileJobCompletedDescription {
            get {
                return ResourceManager.GetString("MoveFileJobCompletedDescription", resourceCulture);
            }
        }
        
        public static string MoveFileJobErrorDescription {
            get {
                return ResourceManager.GetString("MoveFileJobErrorDescription", resourceCulture);
            }
        }
        
        public static string MoveFileJobHistoricalDescription {
            get {
                return ResourceManager.GetString("MoveFileJobHistoricalDescription", resourceCulture);
            }
        }
        
        public static string MoveFileJobQueuedDescription {
            get {
                return ResourceManager.GetString("MoveFileJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string MoveFileJobRunningDescription {
            get {
                return ResourceManager.GetString("MoveFileJobRunningDescription", resourceCulture);
            }
        }
        
        public static string MoveFileJobTitle {
            get {
                return ResourceManager.GetString("MoveFileJobTitle", resourceCulture);
            }
        }
        
        public static string MoveFileSyncConflictTitle {
            get {
                return ResourceManager.GetString("MoveFileSyncConflictTitle", resourceCulture);
            }
        }
        
        public static string MoveFolderJobCompletedDescription {
            get {
                return ResourceManager.GetString("MoveFolderJobCompletedDescription", resourceCulture);
            }
        }
        
        public static string MoveFolderJobErrorDescription {
            get {
                return ResourceManager.GetString("MoveFolderJobErrorDescription", resourceCulture);
            }
        }
        
        public static string MoveFolderJobHistoricalDescription {
            get {
                return ResourceManager.GetString("MoveFolderJobHistoricalDescription", resourceCulture);
            }
        }
        
        public static string MoveFolderJobQueuedDescription {
            get {
                return ResourceManager.GetString("MoveFolderJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string MoveFolderJobRunningDescription {
            get {
                return ResourceManager.GetString("MoveFolderJobRunningDescription", resourceCulture);
            }
        }
        
        public static string MoveFolderJobTitle {
            get {
                return ResourceManager.GetString("MoveFolderJobTitle", resourceCulture);
            }
        }
        
        public static string MoveFolderSyncConflictTitle {
            get {
                return ResourceManager.GetString("MoveFolderSyncConflictTitle", resourceCulture);
            }
        }
        
        public static string OnlineOnlyFileUploadNotSupported {
            get {
                return ResourceManager.GetString("OnlineOnlyFileUploadNotSupported", resourceCulture);
            }
        }
        
        public static string PermissionsJob_BlockedByOtherActivity {
            get {
                return ResourceManager.GetString("PermissionsJob_BlockedByOtherActivity", resourceCulture);
            }
        }
        
        public static string PermissionsJob_AccessDenied {
            get {
                return ResourceManager.GetString("PermissionsJob_AccessDenied", resourceCulture);
            }
        }
        
        public static string PermissionsJob_IOError {
            get {
                return ResourceManager.GetString("PermissionsJob_IOError", resourceCulture);
            }
        }
        
        public static string PermissionsJob_StorageError {
            get {
                return ResourceManager.GetString("PermissionsJob_StorageError", resourceCulture);
            }
        }
        
        public static string PermissionsJob_SyncStoreEmpty {
            get {
                return ResourceManager.GetString("PermissionsJob_SyncStoreEmpty", resourceCulture);
            }
        }
        
        public static string PermissionsJob_WorkspaceChanged {
            get {
                return ResourceManager.GetString("PermissionsJob_WorkspaceChanged", resourceCulture);
            }
        }
        
        public static string PermissionsJobCompletedDescription {
            get {
                return ResourceManager.GetString("PermissionsJobCompletedDescription", resourceCulture);
            }
        }
        
        public static string PermissionsJobCompletedTitle {
            get {
                return ResourceManager.GetString("PermissionsJobCompletedTitle", resourceCulture);
            }
        }
        
        public static string PermissionsJobErrorDescription {
            get {
                return ResourceManager.GetString("PermissionsJobErrorDescription", resourceCulture);
            }
        }
        
        public static string PermissionsJobErrorTitle {
            get {
                return ResourceManager.GetString("PermissionsJobErrorTitle", resourceCulture);
            }
        }
        
        public static string PermissionsJobQueuedDescription {
            get {
                return ResourceManager.GetString("PermissionsJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string PermissionsJobQueuedTitle {
            get {
                return ResourceManager.GetString("PermissionsJobQueuedTitle", resourceCulture);
            }
        }
        
        public static string PermissionsJobRunningDescription {
            get {
                return ResourceManager.GetString("PermissionsJobRunningDescription", resourceCulture);
            }
        }
        
        public static string PermissionsJobRunningTitle {
            get {
                return ResourceManager.GetString("PermissionsJobRunningTitle", resourceCulture);
            }
        }
        
        public static string PropertyDisplayName_Author {
            get {
                return ResourceManager.GetString("PropertyDisplayName_Author", resourceCulture);
            }
        }
        
        public static string PropertyDisplayName_LocalState {
            get {
                return ResourceManager.GetString("PropertyDisplayName_LocalState", resourceCulture);
            }
        }
        
        public static string PropertyDisplayName_Size {
            get {
                return ResourceManager.GetString("PropertyDisplayName_Size", resourceCulture);
            }
        }
        
        public static string RemoveSubscriptionErrorJobCommandTitle {
            get {
                return ResourceManager.GetString("RemoveSubscriptionErrorJobCommandTitle", resourceCulture);
            }
        }
        
        public static string ResolveConflictJobCommandTitle {
            get {
                return ResourceManager.GetString("ResolveConflictJobCommandTitle", resourceCulture);
            }
        }
        
        public static string ResubscribeToProjectCompletedDescription {
            get {
                return ResourceManager.GetString("ResubscribeToProjectCompletedDescription", resourceCulture);
            }
        }
        
        public static string ResubscribeToProjectErrorDescription {
            get {
                return ResourceManager.GetString("ResubscribeToProjectErrorDescription", resourceCulture);
            }
        }
        
        public static string ResubscribeToProjectHistoricalDescription {
            get {
                return ResourceManager.GetString("ResubscribeToProjectHistoricalDescription", resourceCulture);
            }
        }
        
        public static string ResubscribeToProjectQueuedDescription {
            get {
                return ResourceManager.GetString("ResubscribeToProjectQueuedDescription", resourceCulture);
            }
        }
        
        public static string ResubscribeToProjectRunningDescription {
            get {
                return ResourceManager.GetString("ResubscribeToProjectRunningDescription", resourceCulture);
            }
        }
        
        public static string RetryErrorJobCommandTitle {
            get {
                return ResourceManager.GetString("RetryErrorJobCommandTitle", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_AlreadyRunningError {
            get {
                return ResourceManager.GetString("ScanProjectJob_AlreadyRunningError", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_BlockedByOtherActivity {
            get {
                return ResourceManager.GetString("ScanProjectJob_BlockedByOtherActivity", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_BlockedByTroubleshooter {
            get {
                return ResourceManager.GetString("ScanProjectJob_BlockedByTroubleshooter", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_DatabaseChangedError {
            get {
                return ResourceManager.GetString("ScanProjectJob_DatabaseChangedError", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_DriveNotMountedError {
            get {
                return ResourceManager.GetString("ScanProjectJob_DriveNotMountedError", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_DuplicateIdsError {
            get {
                return ResourceManager.GetString("ScanProjectJob_DuplicateIdsError", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_InitialSyncPendingError {
            get {
                return ResourceManager.GetString("ScanProjectJob_InitialSyncPendingError", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_InvalidatedError {
            get {
                return ResourceManager.GetString("ScanProjectJob_InvalidatedError", resourceCulture);
            }
        }
        
        public static string ScanProjectJob_InvalidResultError {
            get {
                return ResourceManager.GetString("ScanProjectJob_InvalidResultError", resourceCulture);
            }
        }
        
        public static string ScanProjectJobCompletedTitle {
            get {
                return ResourceManager.GetString("ScanProjectJobCompletedTitle", resourceCulture);
            }
        }
        
        public static string ScanProjectJobCompletedTitleDescription {
            get {
                return ResourceManager.GetString("ScanProjectJobCompletedTitleDescription", resourceCulture);
            }
        }
        
        public static string ScanProjectJobErrorDescription {
            get {
                return ResourceManager.GetString("ScanProjectJobErrorDescription", resourceCulture);
            }
        }
        
        public static string ScanProjectJobErrorTitle {
            get {
                return ResourceManager.GetString("ScanProjectJobErrorTitle", resourceCulture);
            }
        }
        
        public static string ScanProjectJobQueuedDescription {
            get {
                return ResourceManager.GetString("ScanProjectJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string ScanProjectJobQueuedTitle {
            get {
                return ResourceManager.GetString("ScanProjectJobQueuedTitle", resourceCulture);
            }
        }
        
        public static string ScanProjectJobRunningDescription {
            get {
                return ResourceManager.GetString("ScanProjectJobRunningDescription", resourceCulture);
            }
        }
        
        public static string ScanProjectJobRunningTitle {
            get {
                return ResourceManager.GetString("ScanProjectJobRunningTitle", resourceCulture);
            }
        }
        
        public static string SubscribeToProjectCompletedDescription {
            get {
                return ResourceManager.GetString("SubscribeToProjectCompletedDescription", resourceCulture);
            }
        }
        
        public static string SubscribeToProjectErrorDescription {
            get {
                return ResourceManager.GetString("SubscribeToProjectErrorDescription", resourceCulture);
            }
        }
        
        public static string SubscribeToProjectHistoricalDescription {
            get {
                return ResourceManager.GetString("SubscribeToProjectHistoricalDescription", resourceCulture);
            }
        }
        
        public static string SubscribeToProjectQueuedDescription {
            get {
                return ResourceManager.GetString("SubscribeToProjectQueuedDescription", resourceCulture);
            }
        }
        
        public static string SubscribeToProjectRunningDescription {
            get {
                return ResourceManager.GetString("SubscribeToProjectRunningDescription", resourceCulture);
            }
        }
        
        public static string SubscribeToProjectTitle {
            get {
                return ResourceManager.GetString("SubscribeToProjectTitle", resourceCulture);
            }
        }
        
        public static string SubscriptionProjectJob_DriveNotMountedError {
            get {
                return ResourceManager.GetString("SubscriptionProjectJob_DriveNotMountedError", resourceCulture);
            }
        }
        
        public static string SubscriptionProjectJob_SubscribeError {
            get {
                return ResourceManager.GetString("SubscriptionProjectJob_SubscribeError", resourceCulture);
            }
        }

        public static string SubscriptionProjectJob_UnsubscribeError {
            get {
                return ResourceManager.GetString("SubscriptionProjectJob_UnsubscribeError", resourceCulture);
            }
        }
        
        public static string SupportDiagnosticsJobCommandTitle {
            get {
                return ResourceManager.GetString("SupportDiagnosticsJobCommandTitle", resourceCulture);
            }
        }
        
        public static string SyncConflictDescription_File {
            get {
                return ResourceManager.GetString("SyncConflictDescription_File", resourceCulture);
            }
        }
        
        public static string SyncConflictDescription_Folder {
            get {
                return ResourceManager.GetString("SyncConflictDescription_Folder", resourceCulture);
            }
        }
        
        public static string SyncManagerProjectActivityDetected {
            get {
                return ResourceManager.GetString("SyncManagerProjectActivityDetected", resourceCulture);
            }
        }
        
        public static string SyncManagerProjectActivityRefreshCountdown {
            get {
                return ResourceManager.GetString("SyncManagerProjectActivityRefreshCountdown", resourceCulture);
            }
        }
        
        public static string SyncManagerRefreshingJobs {
            get {
                return ResourceManager.GetString("SyncManagerRefreshingJobs", resourceCulture);
            }
        }
        
        public static string SyncManagerSyncingFromCloud {
            get {
                return ResourceManager.GetString("SyncManagerSyncingFromCloud", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_CannotResolveNow {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_CannotResolveNow", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FailedToCopyFile {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FailedToCopyFile", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FailedToDeleteFolder {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FailedToDeleteFolder", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FailedToDiscardLocalFile {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FailedToDiscardLocalFile", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FailedToMoveMultipleConflict {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FailedToMoveMultipleConflict", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FailedToRenameFile {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FailedToRenameFile", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FailedToRenameFolder {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FailedToRenameFolder", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FailedToRenameLocalFile {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FailedToRenameLocalFile", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FailedToUndo {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FailedToUndo", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_FileDoesNotExist {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_FileDoesNotExist", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_LocalFileRenamed {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_LocalFileRenamed", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_LocalFolderRenamed {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_LocalFolderRenamed", resourceCulture);
            }
        }
        
        public static string SyncManipulationStatus_PathError {
            get {
                return ResourceManager.GetString("SyncManipulationStatus_PathError", resourceCulture);
            }
        }
        
        public static string TrailingWhitespaceDialogMessage {
            get {
                return ResourceManager.GetString("TrailingWhitespaceDialogMessage", resourceCulture);
            }
        }
        
        public static string TrailingWhitespaceDialogSubtitle {
            get {
                return ResourceManager.GetString("TrailingWhitespaceDialogSubtitle", resourceCulture);
            }
        }
        
        public static string TrailingWhitespaceDialogTitle {
            get {
                return ResourceManager.GetString("TrailingWhitespaceDialogTitle", resourceCulture);
            }
        }
        
        public static string TrailingWhitespaceDialogViewListText {
            get {
                return ResourceManager.GetString("TrailingWhitespaceDialogViewListText", resourceCulture);
            }
        }
        
        public static byte[] TrashCan {
            get {
                object obj = ResourceManager.GetObject("TrashCan", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static string TroubleshootingCategoryCloudUpdatesDescription {
            get {
                return ResourceManager.GetString("TroubleshootingCategoryCloudUpdatesDescription", resourceCulture);
            }
        }
        
        public static string TroubleshootingCategoryCloudUpdatesName {
            get {
                return ResourceManager.GetString("TroubleshootingCategoryCloudUpdatesName", resourceCulture);
            }
        }
        
        public static string TroubleshootingCategoryUnsyncedFilesDescription {
            get {
                return ResourceManager.GetString("TroubleshootingCategoryUnsyncedFilesDescription", resourceCulture);
            }
        }
        
        public static string TroubleshootingCategoryUnsyncedFilesName {
            get {
                return ResourceManager.GetString("TroubleshootingCategoryUnsyncedFilesName", resourceCulture);
            }
        }
        
        public static string UndoJobCommandTitle {
            get {
                return ResourceManager.GetString("UndoJobCommandTitle", resourceCulture);
            }
        }
        
        public static string UnsubscribeFromProjectCompletedDescription {
            get {
                return ResourceManager.GetString("UnsubscribeFromProjectCompletedDescription", resourceCulture);
            }
        }
        
        public static string UnsubscribeFromProjectErrorDescription {
            get {
                return ResourceManager.GetString("UnsubscribeFromProjectErrorDescription", resourceCulture);
            }
        }
        
        public static string UnsubscribeFromProjectHistoricalDescription {
            get {
                return ResourceManager.GetString("UnsubscribeFromProjectHistoricalDescription", resourceCulture);
            }
        }
        
        public static string UnsubscribeFromProjectQueuedDescription {
            get {
                return ResourceManager.GetString("UnsubscribeFromProjectQueuedDescription", resourceCulture);
            }
        }
        
        public static string UnsubscribeFromProjectRunningDescription {
            get {
                return ResourceManager.GetString("UnsubscribeFromProjectRunningDescription", resourceCulture);
            }
        }
        
        public static string UnsubscribeFromProjectTitle {
            get {
                return ResourceManager.GetString("UnsubscribeFromProjectTitle", resourceCulture);
            }
        }
        
        public static string UnsubscribeFromProjectPreviousUserTitle {
            get {
                return ResourceManager.GetString("UnsubscribeFromProjectPreviousUserTitle", resourceCulture);
            }
        }
        
        public static string UpdateFileJobErrorDescription {
            get {
                return ResourceManager.GetString("UpdateFileJobErrorDescription", resourceCulture);
            }
        }
        
        public static string UpdateFileJobHistoricalDescription {
            get {
                return ResourceManager.GetString("UpdateFileJobHistoricalDescription", resourceCulture);
            }
        }
        
        public static string UpdateFileJobQueuedDescription {
            get {
                return ResourceManager.GetString("UpdateFileJobQueuedDescription", resourceCulture);
            }
        }
        
        public static string UpdateFileJobRunningDescription {
            get {
                return ResourceManager.GetString("UpdateFileJobRunningDescription", resourceCulture);
            }
        }
        
        public static string UpdateFileJobTitle {
            get {
                return ResourceManager.GetString("UpdateFileJobTitle", resourceCulture);
            }
        }
        
        public static string UpdateFileSyncConflictTitle {
            get {
                return ResourceManager.GetString("UpdateFileSyncConflictTitle", resourceCulture);
            }
        }
    }
}
