using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using IFileSystemObjectExtendedInformation = Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.VirtualFileSystem.Contracts.Notifications;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>A mounted drive: its lifetime, events and the actions on its items.</summary>
    public interface IMountedDrive : IReadOnlyMountedDrive
    {
        event EventHandler<DriveEventArgs> DriveStarted;

        event EventHandler<DriveEventArgs> DriveDismounted;

        event EventHandler<DriveEventArgs> DriveShutdown;

        event EventHandler<LockObtainedEventArgs> LockObtained;

        event EventHandler<LockFailureEventArgs> LockFailed;

        event EventHandler<DownloadFailureEventArgs> DownloadFailed;

        event EventHandler<FileSystemItemEventArgs> DownloadStarted;

        event EventHandler<FileSystemItemEventArgs> DownloadCompleted;

        event Action<FolderPath> WorkspaceScanApplied;

        event Action StartupScanSettled;

        IMenuFacilitator MenuFacilitator { get; }

        IDropMenuFacilitator DropMenuFacilitator { get; }

        Task InitializeAsync();

        Task StartAsync();

        Task UnMountAsync();

        Task StopAsync();

        IDisposable PauseDrive();

        Task DownloadAsync(ExecutionContext executionContext, FilePath filePath, FileSystemId fileSystemId, Stream outputStream, CancellationToken ct);

        Task<IWorkspaceScanResult> ScanWorkspaceAsync(ScanSource scanSource, FolderPath subscriptionPath, IPathsRequiringScanTracker pathsRequiringScanTracker, CancellationToken cancellationToken);

        Task<IFileSystemObjectExtendedInformation> GetOrCreateFolderAsync(FolderRelativePath parentFolder, FolderRelativePath folderPath, CancellationToken ct);

        void DeleteItems(IEnumerable<FileSystemPath> items);

        void OnFileOpened(FilePath filePath);

        Task ApplyWorkspaceScanResultAsync(FolderPath subscriptionPath, IPathsRequiringScanTracker pathsRequiringScanTracker, IWorkspaceScanResult workspaceScanResult);
    }
}
