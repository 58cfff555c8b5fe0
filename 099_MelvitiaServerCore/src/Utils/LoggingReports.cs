namespace Melvitia.Server.Core.Utils
{
    using global::Melvitia.AddIns.Constants;

    /// <summary>
    /// A list of constants used within reports
    /// </summary>
    public static class LoggingReports
    {
        /// <summary>
        /// Groups the report keys for the first phase of adding files by drag and drop. Each
        /// constant is a property key, so renaming a value changes the key that every sent report
        /// carries.
        /// </summary>
        public static class AddFilesPhase1
        {
            /// <summary>
            /// The title of the operation that uses the Cancellation Summary Report.
            /// </summary>
            public const string Title = "Add Files via Drag and Drop: Phase 1";

            /// <summary>
            /// The number of files initially selected to be uploaded.
            /// </summary>
            public const string NumberOfFilesInSelectionSet = "NumberOfFilesInSelectionSet";

            /// <summary>
            /// The number of files within the selection set.
            /// </summary>
            public const string NumberOfFilesAfterFolderExpansion = "NumberOfFilesAfterFolderExpansion";

            /// <summary>
            /// The number of files within the selection set, including any xref and documents.
            /// </summary>
            public const string NumberOfFilesAfterReferenceExpansion = "NumberOfFilesAfterReferenceExpansion";

            /// <summary>
            /// The number of files copied to the workspace. Will differ And later
            /// </summary>
            /// <remarks>
            /// Uses a typo to align with the original version of the report in which
            /// the typo existed, and the end report will be sent to once location.
            /// </remarks>
            public const string NumberOfFilesCopiedToWorkspace = "NumberOfFilesCopiedToWorkspce";

            /// <summary>
            /// The number of reference levels after fetching all reference within the the file tree.
            /// </summary>
            public const string NumberOfLevelsCopiedToWorkspace = "NumberOfLevelsCopiedToWorkspace";

            /// <summary>
            /// The total number of bytes sent from the modeling application to the workspace.
            /// </summary>
            public const string TotalBytesSentToWorkspace = "TotalBytesSentToWorkspace";

            /// <summary>
            /// The file names the user chose for the add files operation.
            /// </summary>
            public const string FileNamesProperty = "FileNames";

            /// <summary>
            /// The complete drag and drop operation properties,
            /// which is used after the entire DnD operation completes.
            /// </summary>
            public static readonly string[] AdpProperties =
            {
                NumberOfFilesInSelectionSet,
                NumberOfFilesAfterFolderExpansion,
                NumberOfFilesAfterReferenceExpansion,
                NumberOfFilesCopiedToWorkspace,
                NumberOfLevelsCopiedToWorkspace,
                TotalBytesSentToWorkspace,
                CommonProperties.NameOfTargetConnector
            };
        }

        /// <summary>
        /// Groups the report keys for the second phase of adding files. FileNamesProperty and
        /// NumberOfSkippedFilesProperty carry the same string values as
        /// AddFilesPhase1.FileNamesProperty and SyncProperties.TotalNumberOfSkippedFiles, so
        /// reports from different operations share those keys.
        /// </summary>
        public static class AddFilesPhase2
        {
            /// <summary>
            /// The title of the operation that uses the Cancellation Summary Report.
            /// </summary>
            public const string Title = "Add Files via Drag and Drop: Phase 2";

            /// <summary>
            /// Whether the workflow completed or not.
            /// </summary>
            public const string WorkflowCompletedProperty = "WorkflowCompleted";

           /// <summary>
            /// The total number of files
            /// </summary>
            public const string NumberOfInitialFiles = "NumberOfInitialFiles";

            /// <summary>
            /// The strategy (upload or background) that Add Files processed.
            /// </summary>
            public const string AddFilesStrategyProperty = "AddFilesStrategy";

            /// <summary>
            /// The file names the user chose for the add files operation.
            /// </summary>
            public const string FileNamesProperty = "FileNames";

            /// <summary>
            /// The total number of bytes sent from the modeling application to the workspace. 
            /// </summary>
            public const string TotalNumberOfBytesToTransferProperty = "TotalNumberOfBytesToTransfer"; 

            /// <summary>
            /// The total number of levels
            /// </summary>
            public const string NumberOfLevelsProperty = "NumberOfLevels"; 

            /// <summary>
            /// The total number of files
            /// </summary>
            public const string TotalNumberOfFilesProperty = "TotalNumberOfFiles"; 

            /// <summary>
            /// The number of skipped files.
            /// </summary>
            public const string NumberOfSkippedFilesProperty = "NumberOfSkippedFiles";  
            
            /// <summary>
            /// The number of transferred files.
            /// </summary>
            public const string NumberOfTransferredFiles = "NumberOfTransferredFiles";

            /// <summary>
            /// The complete drag and drop operation properties,
            /// which is used after the entire DnD operation completes.
            /// </summary>
            public static readonly string[] AdpProperties =
            {
                WorkflowCompletedProperty,
                NumberOfInitialFiles,                
                TotalNumberOfFilesProperty,                
                TotalNumberOfBytesToTransferProperty,
                NumberOfSkippedFilesProperty,                
                NumberOfLevelsProperty,
                CommonProperties.NameOfTargetConnector,
                NumberOfTransferredFiles
            };
        }

        /// <summary>
        /// Groups the disk consumption report keys. Title holds a literal {drive} placeholder that
        /// callers are expected to replace with the drive name. CumulativeAdpProperties is
        /// AdpProperties without DriveNameProperty, because the cumulative report spans all drives.
        /// </summary>
        public static class DiskConsumption
        {
            /// <summary>
            /// Title for the report.
            /// </summary>
            public const string Title = "Workspace consumption report for {drive}";

            /// <summary>
            /// Title for the cumulative report.
            /// </summary>
            public const string CumulativeTitle = "Cumulative Workspace consumption report";

            /// <summary>
            /// The ADP category.
            /// </summary>
            public const string AdpCategory = "DiskConsumption";

            /// <summary>
            /// The ADP category for the cumulative report.
            /// </summary>
            public const string AdpCumulativeCategory = "CumulativeDiskConsumption";

            /// <summary>
            /// Title for the report
            /// </summary>
            public const string DriveNameProperty = "DriveName";

            /// <summary>
            /// The DriveSize parameter key.
            /// </summary>
            public const string DriveSizeProperty = "DriveSize";

            /// <summary>
            /// The DriveAvailableFreeSpace parameter key.
            /// </summary>
            public const string DriveAvailableFreeSpaceProperty = "DriveAvailableFreeSpace";

            /// <summary>
            /// The DriveTotalFreeSpace parameter key.
            /// </summary>
            public const string DriveTotalFreeSpaceProperty = "DriveTotalFreeSpace";

            /// <summary>
            /// The DriveType parameter key.
            /// </summary>
            public const string DriveTypeProperty = "DriveType";

            /// <summary>
            /// The WorkspaceLocation parameter key.
            /// </summary>
            public const string WorkspaceLocationProperty = "WorkspaceLocation";

            /// <summary>
            /// The WorkspaceSize parameter key.
            /// </summary>
            public const string WorkspaceSizeProperty = "WorkspaceSize";
            
            /// <summary>
            /// The number of workspace files on drive.
            /// </summary>
            public const string WorkspaceFilesProperty = "WorkspaceFiles";

            /// <summary>
            /// The list of report properties for the ADP report. 
            /// </summary>
            public static readonly string[] AdpProperties =
            {
                DriveNameProperty,
                DriveSizeProperty,
                DriveAvailableFreeSpaceProperty,
                DriveTotalFreeSpaceProperty,
                DriveTypeProperty,
                WorkspaceLocationProperty,
                WorkspaceSizeProperty,
                WorkspaceFilesProperty
            };

            /// <summary>
            /// The list of report properties for the cumulative ADP report. 
            /// </summary>
            public static readonly string[] CumulativeAdpProperties =
            {
                DriveSizeProperty,
                DriveAvailableFreeSpaceProperty,
                DriveTotalFreeSpaceProperty,
                DriveTypeProperty,
                WorkspaceLocationProperty,
                WorkspaceSizeProperty,
                WorkspaceFilesProperty,
            };
        }

        /// <summary>
        /// The names of the CommonPerformanceData entries
        /// </summary>
        public static class CommonPerformanceDataEntries
        {
            // general entries
            public const string GatheringReferences = "Gathering references";
            /// <summary>
            /// These values are display names for timing entries. Values that start with "UX:" mark
            /// time spent waiting on a user prompt rather than doing work.
            /// </summary>
            public const string FixReferences = "Fix References";
            public const string DownloadToTemp = "Download To Temp";
            public const string UploadFromTemp = "Upload From Temp";
            public const string UploadSingleItem = "Upload Single Item";
            public const string ExpandingFolders = "Expanding Folders";
            public const string CheckingForDuplicates = "Checking For Duplicates";
            public const string CheckingForDuplicatesUx = "UX: Checking For Duplicates Prompt";
            public const string BuildGraph = "Build Graph";
            public const string CombineGraph = "Combining graph";
            public const string ShouldUploadOptimization = "Should Upload Optimization";
            public const string GetInventorProjectFile = "UX: GetInventorProjectFile";
            public const string SyncingFiles = "Syncing Files";
            public const string SyncingLevel = "Syncing Level";
            public const string PendingTaskGroupByProviderSyncGroupedFiles = "Workspace Monitor Pending Task Grouped by Provider - SyncGroupedFiles";
        }

        /// <summary>
        /// The names of the CommonPerformanceData tags
        /// </summary>
        public static class CommonPerformanceDataTags
        {
            // general entries
            public const string FileExtension = "File Extension";
            /// <summary>
            /// TotalSizeOfFiles is measured in bytes. HostApplicationName has the same value as
            /// SyncProperties.HostApplicationName, so both write the same key.
            /// </summary>
            public const string TotalNumberOfFiles = "Total Number of Files";
            public const string TotalNumberOfReferences = "Total Number of References";
            public const string TotalNumberOfLevels = "Total Number of Levels";
            public const string TotalSizeOfFiles = "Total Size of File(s) in bytes";
            public const string TotalFilesSkipped = "Total Files Skipped";
            public const string HostApplicationName = "HostApplicationName";
            public const string SourceConnector = "Source Connector";
            public const string DestinationConnector = "Destination Connector";
            public const string TotalReferencesBeingFixed = "Number Of References Being Fixed";
            public const string TotalExistingItems = "Existing Items";
            public const string NumberOfInitialFiles = "Number Of Initial Files";
        }

        /// <summary>
        /// The common ADP report properties.
        /// </summary>
        public static class CommonProperties
        {
            /// <summary>
            /// The ADP report property.
            /// </summary>
            public const string AdpReportProperty = "AdpReport"; // Dependent on CMS schema! DO NOT CHANGE without updating the CMS AddAdpReport SP.

            /// <summary>
            /// The ADP category property.
            /// </summary>
            public const string AdpCategoryProperty = "AdpCategory"; // Dependent on CMS schema! DO NOT CHANGE without updating the CMS AddAdpReport SP.

            /// <summary>
            /// <para>
            /// The name of the connector associated with the target provider.
            /// </para>
            /// </summary>
            public const string NameOfTargetConnector = "NameOfTargetConnector";

            /// <summary>
            /// <para>
            /// Used for logging when Melvitia creates an operation report.
            /// </para>
            /// </summary>
            public const string ContextId = "ContextId";
        }

        /// <summary>
        /// The format strings used for the adp properties of the download operation.
        /// </summary>
        public static class DownloadProperties
        {
            /// <summary>
            /// The title used in the download summary dialog.
            /// </summary>
            public const string Title = "DownloadOperation";
        }

        /// <summary>
        /// The format strings used for the adp properties of the sync operation.
        /// </summary>
        public static class GraphProperties
        {
            /// <summary>
            /// An error message for references missing from the source host metadata.
            /// </summary>
            public const string MissingReferences = "Missing References";

            /// <summary>
            /// Reference error message.
            /// </summary>
            public const string ReferencesErrors = "Reference Errors";

            /// <summary>
            /// <para>
            /// The number of items already in the destination.
            /// </para>
            /// </summary>
            /// <remarks>
            /// This is blank if syncing to a new workspace.
            /// </remarks>
            public const string NumberOfItemsAlreadyInLocation = "Number Of Items Already In Location";

            /// <summary>
            /// The total number of root files selected for the operation.
            /// </summary>
            public const string TotalNumberOfRootFiles = "Number Of Root Items";
        }

        /// <summary>
        /// The format strings used for the adp properties of the sync operation.
        /// </summary>
        public static class SyncProperties
        {
            /// <summary>
            /// The title used in the sync summary dialog.
            /// </summary>
            public const string Title = "SyncOperation";

            /// <summary>
            /// The host application.
            /// </summary>
            public const string HostApplicationName = "HostApplicationName";

            /// <summary>
            /// The total number of files reported as synced during UploadFilesToWorkspace.
            /// </summary>
            public const string TotalNumberOfFilesSynced = "TotalNumberOfFilesSynced";

            /// <summary>
            /// The number of files selected
            /// </summary>
            public const string FileCountSelectionSize = "FileCountSelectionSize";

            /// <summary>
            /// A property indicating if this is a save operation.
            /// </summary>
            public const string IsSave = "IsSave";

            /// <summary>
            /// <para>
            /// The total number of failures.
            /// </para>
            /// </summary>
            /// <remarks>
            /// Failures are files that we could not sync. This number is useful to determine
            /// if the graph may be in an invalid state due to sync issues.
            /// </remarks>
            public const string TotalNumberOfFailures = "TotalNumberOfFailures";

            /// <summary>
            /// <para>
            /// The total number of levels.
            /// </para>
            /// </summary>
            public const string TotalNumberOfLevels = "NumberOfLevels";

            /// <summary>
            /// <para>
            /// The total number of files skipped.
            /// </para>
            /// </summary>
            public const string TotalNumberOfSkippedFiles = "NumberOfSkippedFiles";
        }
    }
}
