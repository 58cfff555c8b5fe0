using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.WorkspaceScan
{
    /// <summary>The outcome of scanning a subscription's folder on disk against the sync store.</summary>
    public interface IWorkspaceScanResult
    {
        public enum ItemState
        {
            Unknown,
            Synced,
            WaitingForSync,
            Untracked,
            Invalid,
            Duplicated,
            DuplicatesSameId = Duplicated,
            IllegalInFileSystemTarget,
        }

        public enum OperationType
        {
            Unknown,
            Add,
            Copy,
            Delete,
            Dehydrate,
            Download,
            Identity,
            InitializeFolder,
            Move,
            PartialFetch,
            Rename,
            Update,
            CloudUnsyncableExclude,
        }

        FolderPath ScannedFolderPath { get; }

        IEnumerable<FileSystemPath> ScannedPaths();

        /// <summary>The items the scan found out of sync, duplicated or invalid.</summary>
        IEnumerable<IWorkspaceScanEntity> AllWorkspaceScanIssues();
    }
}
