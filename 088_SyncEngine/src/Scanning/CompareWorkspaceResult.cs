using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.Common.IO;
using SyncEngine.Model;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Scanning;

namespace SyncEngine.Scanning
{
    /// <summary>
    /// Contains the workspace comparison result for the scanned path.
    /// </summary>
    public class CompareWorkspaceResult
    {
        /// <summary>
        /// Defines a workspace object status.
        /// </summary>
        public abstract class ObjectStatus
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ObjectStatus"/> class.
            /// </summary>
            /// <param name="path">The relative path of the object.</param>
            /// <param name="root">The workspace root.</param>
            private ObjectStatus(RelativePath path, FileSystemPath root)
            {
                // Both paths are cast to string and joined with Path.Combine. If the relative path
                // is rooted, Combine returns it unchanged and the root is dropped.
                Path = new FileSystemPath(System.IO.Path.Combine((string)root, (string)path));
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ObjectStatus"/> class.
            /// </summary>
            /// <param name="path">The absolute path of the object.</param>
            private ObjectStatus(FileSystemPath path)
            {
                // Used for entries that are already absolute and need no root.
                Path = path;
            }

            /// <summary>
            /// Gets the path of the object.
            /// </summary>
            public FileSystemPath Path { get; }

            /// <summary>
            /// Represents an object which has no sync object summary.
            /// </summary>
            [DebuggerDisplay("Untracked | {Value.GetType().Name} | {Path}")]
            public class Untracked: ObjectStatus
            {
                /// <summary>
                /// Initializes a new instance of the <see cref="Untracked"/> class.
                /// </summary>
                /// <param name="diff">The workspace change.</param>
                /// <param name="root">The root.</param>
                public Untracked(DiffRecord diff, FileSystemPath root)
                    : base(diff.Path, root)
                {
                    Value = diff;
                }

                /// <summary>
                /// The workspace difference.
                /// </summary>
                public DiffRecord Value { get; }
            }

            /// <summary>
            /// Represents an object which no longer future state sync object summary,
            /// or a pending status entry with a different hash than the record.
            /// </summary>
            [DebuggerDisplay("Pending | {Value.GetType().Name} | {Path}")]
            public class Pending : ObjectStatus
            {
                /// <summary>
                /// Initializes a new instance of the <see cref="Pending"/> class.
                /// </summary>
                /// <param name="diff">The current and new state of the object.</param>
                /// <param name="root">The workspace root.</param>
                public Pending(DiffRecord diff, FileSystemPath root)
                    : base(diff.Path, root)
                {
                    Value = diff;
                }

                /// <summary>
                /// Gets the state difference record.
                /// </summary>
                public DiffRecord Value { get; }
            }

            /// <summary>
            /// Represents an object with no file system change and a matching path in the sync object summary.
            /// </summary>
            [DebuggerDisplay("InSync | NoChange | {Path}")]
            public class InSync: ObjectStatus
            {
                /// <summary>
                /// Initializes a new instance of the <see cref="InSync"/> class.
                /// </summary>
                /// <param name="path">The absolute path.</param>
                /// <param name="syncObject">The sync state.</param>
                public InSync(FileSystemPath path, SyncObject syncObject)
                    : base(path)
                {
                    Value = syncObject;
                }

                /// <summary>
                /// Gets the in sync object summary of a workspace object.
                /// </summary>
                public SyncObject Value { get; }
            }

            /// <summary>
            /// Represents an unspecified error.
            /// </summary>
            [DebuggerDisplay("Invalid | {Path}")]
            public class Invalid : ObjectStatus
            {
                /// <summary>
                /// Initializes a new instance of the <see cref="Invalid"/> class.
                /// </summary>
                /// <param name="path">The absolute path.</param>
                /// <param name="syncObject">The in-sync object state.</param>
                public Invalid(FileSystemPath path, SyncObject syncObject)
                    : base(path)
                {
                    // syncObject may be null when no in-sync state exists, as the Value docs say
                    // with "if any".
                    Value = syncObject;
                }

                /// <summary>
                /// Initializes a new instance of the <see cref="Invalid"/> class.
                /// </summary>
                /// <param name="diff">The states of the object.</param>
                /// <param name="root">The workspace root.</param>
                /// <param name="syncObject">The in-sync object state.</param>
                public Invalid(DiffRecord diff, FileSystemPath root, SyncObject syncObject)
                    : base(diff.Path, root)
                {
                    // Only the path is taken from the diff; the diff itself is not kept.
                    Value = syncObject;
                }

                /// <summary>
                /// Gets the in-sync object state, if any.
                /// </summary>
                public SyncObject Value { get; }
            }
        }

        /// <summary>
        /// The workspace item state enum. Values of this enum create the
        /// <see cref="PathToObjectStatusList"/> of a <see cref="CompareWorkspaceResult"/>.
        /// </summary>
        /// <remarks>
        /// IMPORTANT: Make sure and understand the full range of consequences whenever you modify this enum.
        /// </remarks>
        public enum Status
        {
            /// <summary>
            /// The workspace item is untracked.
            /// </summary>
            Untracked,

            /// <summary>
            /// The workspace item is pending.
            /// </summary>
            Pending,

            /// <summary>
            /// The workspace item is in-sync.
            /// </summary>
            InSync,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareWorkspaceResult"/> class.
        /// </summary>
        /// <param name="success">If the scan request completed successfully.</param>
        /// <param name="scannedPath">The scanned root path.</param>
        /// <param name="localCommitHash">The commit hash downloaded from the sync branch.</param>
        /// <param name="sharedCommitHash">The commit hash downloaded from the share branch.</param>
        /// <param name="repairCommitHash">The commit hash to use as part of the repair process.</param>
        /// <param name="objectStatuses">Provides the path to object status dictionary.</param>
        /// <param name="scannedPaths">The file system paths scanned during the operation.</param>
        /// <param name="requestedDownloads">The file paths requested to be downloaded as part of the discovered workspace differences.</param>
        /// <param name="requestedDehydrations">The file paths requested to be dehydrated as part of the discovered workspace differences.</param>
        /// <param name="excludedPaths">The file paths that were untracked or included in the ignore list.</param>
        /// <param name="duplicateWorkspacePathsToRemove">
        /// The duplicate path entries to remove as part of the repair. Entries to remove could appear in the mixed
        /// state cases on mac where one uses a precomposed unicode and the other decomposed unicode.
        /// The original entry, named as EntityToKeep, is preserved.
        /// </param>
        /// <param name="workspaceScannerAnalyticsData">The workspace scanner analytic data to report.</param>
        /// <param name="placeholderOperations">The placeholder operations.</param>
        public CompareWorkspaceResult(
            bool success,
            FileSystemPath scannedPath,
            string localCommitHash,
            string sharedCommitHash,
            string repairCommitHash,
            IList<PlaceholderOperation> placeholderOperations,
            Dictionary<string, List<ObjectStatus>> objectStatuses,
            IList<FileSystemPath> scannedPaths,
            IList<FilePath> requestedDownloads,
            IList<FilePath> requestedDehydrations,
            IList<FilePath> excludedPaths,
            IList<DuplicateToRemove> duplicateWorkspacePathsToRemove,
            IWorkspaceScannerAnalyticsData workspaceScannerAnalyticsData)
        {
            // Collections are stored by reference, not copied, so changes the caller makes later
            // are visible through this result.
            Success = success;
            ScannedPath = scannedPath;
            LocalCommitHash = localCommitHash;
            SharedCommitHash = sharedCommitHash;
            RepairCommitHash = repairCommitHash;
            PlaceholderOperations = placeholderOperations;
            PathToObjectStatusList = objectStatuses;
            ScannedPaths = scannedPaths;
            RequestedDownloads = requestedDownloads;
            RequestedDehydrations = requestedDehydrations;
            ExcludedPaths = excludedPaths;
            DuplicateWorkspaceItemsToRemove = duplicateWorkspacePathsToRemove;
            WorkspaceScannerAnalyticsData = workspaceScannerAnalyticsData;

            // Environment.TickCount counts milliseconds since system start and wraps after about
            // 24.9 days. Compare ticks by unchecked subtraction, not by ordering.
            CompletionTickCount = System.Environment.TickCount;
        }

        /// <summary>
        /// Gets a value indicating whether the scan request completed successfully.
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// Gets the scanned path.
        /// </summary>
        public FileSystemPath ScannedPath { get; }

        /// <summary>
        /// Gets the local sync branch commit hash.
        /// </summary>
        public string LocalCommitHash { get; }

        /// <summary>
        /// Gets the sync branch commit hash.
        /// </summary>
        public string SharedCommitHash { get; }

        /// <summary>
        /// Gets the commit hash to use for repair operations, if any.
        /// </summary>
        public string RepairCommitHash { get; }

        /// <summary>
        /// Defines a placeholder operation in relative paths and ID.
        /// </summary>
        [DebuggerDisplay("{GetType().Name} {Path}")]
        public abstract class PlaceholderOperation
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="PlaceholderOperation"/> class.
            /// </summary>
            /// <param name="path">Paths relative to the workspace root.</param>
            /// <param name="id">The ID of the workspace object in our tree model.</param>
            protected PlaceholderOperation(
                FileSystemPath path,
                FileSystemId id)
            {
                Path = path;
                Id = id;
            }

            /// <summary>
            /// Gets the path.
            /// </summary>
            public FileSystemPath Path { get; }

            /// <summary>
            /// Gets the ID.
            /// </summary>
            public FileSystemId Id { get; }

            /// <summary>
            /// Represents a delete operation.
            /// </summary>
            public class Delete : PlaceholderOperation
            {
                /// <summary>
                /// Initializes a new instance of the <see cref="Delete"/> class.
                /// </summary>
                /// <param name="path">The path.</param>
                /// <param name="id">The object ID.</param>
                public Delete(FileSystemPath path, FileSystemId id) : base(path, id) { }
            }

            /// <summary>
            /// Represents a create or update operation.
            /// </summary>
            public class CreateOrReplace : PlaceholderOperation
            {
                /// <summary>
                /// Initializes a new instance of the <see cref="CreateOrReplace"/> class.
                /// </summary>
                /// <param name="path">The path.</param>
                /// <param name="id">The object ID.</param>
                public CreateOrReplace(FileSystemPath path, FileSystemId id) : base(path, id) { }
            }
        }

        /// <summary>
        /// Gets or sets the workspace scan data to be logged for analytics.
        /// </summary>
        public IWorkspaceScannerAnalyticsData WorkspaceScannerAnalyticsData { get; set; }

        /// <summary>
        /// Gets the placeholder operations.
        /// </summary>
        /// <remarks>
        /// This is an ordered list of operations. Don't change the order of this list.
        /// </remarks>
        public IList<PlaceholderOperation> PlaceholderOperations { get; }

        /// <summary>
        /// Gets the path to object status list.
        /// </summary>
        public Dictionary<string, List<ObjectStatus>> PathToObjectStatusList { get; }

        /// <summary>
        /// Gets the list of scanned paths.
        /// </summary>
        public IList<FileSystemPath> ScannedPaths { get; }

        /// <summary>
        /// Gets the list of requested downloads.
        /// </summary>
        public IList<FilePath> RequestedDownloads { get; }

        /// <summary>
        /// Gets the list of requested dehydrations.
        /// </summary>
        public IList<FilePath> RequestedDehydrations { get; }

        /// <summary>
        /// Gets the excluded paths.
        /// </summary>
        public IList<FilePath> ExcludedPaths { get; }

        /// <summary>
        /// Gets the duplicate workspace entries to remove.
        /// </summary>
        public IList<DuplicateToRemove> DuplicateWorkspaceItemsToRemove { get; }

        /// <summary>
        /// Gets the completion tick count at which this result was generated.
        /// </summary>
        public int CompletionTickCount { get; }
    }

    /// <summary>
    /// Represents a duplicate path in the workspace.
    /// </summary>
    public sealed class DuplicateToRemove
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateToRemove"/> class.
        /// </summary>
        /// <param name="entityToKeep">The workspace entity to keep.</param>
        /// <param name="entityToRemove">The workspace entity to remove.</param>
        public DuplicateToRemove(IWorkspaceGatheredEntity entityToKeep, IWorkspaceGatheredEntity entityToRemove)
        {
            // Either entity may be null; nothing here checks them.
            EntityToKeep = entityToKeep;
            EntityToRemove = entityToRemove;
        }

        /// <summary>
        /// Gets the workspace entity to keep.
        /// </summary>
        public IWorkspaceGatheredEntity EntityToKeep { get; }

        /// <summary>
        /// Gets the workspace entity to remove.
        /// </summary>
        public IWorkspaceGatheredEntity EntityToRemove { get; }
    }
}
