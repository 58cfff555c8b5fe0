using Autodesk.Common.IO;

using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;


using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// The change notifier for remote file system.  This acts as an underlying layer sitting below <see cref="IFileSystemManager"/>
/// which notifies changes to the underlying file system based on user action in Desktop's file tree context.
/// </summary>
public interface IRemoteFileSystemChangeNotifier
{
    /// <summary>
    /// Registers to observe the changes at a given location.
    /// </summary>
    void RegisterSubscription(FolderPath subscriptionRootPath);

    /// <summary>
    /// Unregisters observing the changes at a given location.
    /// </summary>
    void UnregisterSubscription(FolderPath subscriptionRootPath);

    /// <summary>
    /// Notifies when a file is created while syncing down.
    /// Saves the file content and properties for the remote file 
    /// identified by given <see cref="IRemoteFile"/> at the given file system location.
    /// </summary>
    Task<IApplyToDiskResult> OnFileCreatedAsync(FolderPath parentPath, IRemoteFile fileDetails);

    /// <summary>
    /// Notifies when items are created while syncing down.
    /// For each item, saves the content and properties for the remote file or folder
    /// identified by given <see cref="IRemoteFileSystemItem"/> at the given file system location.
    /// </summary>
    Task<Dictionary<IRemoteFileSystemItem, IApplyToDiskResult>> OnItemsCreatedAsync(FolderPath parentPath, IEnumerable<IRemoteFileSystemItem> itemsDetails);

    /// <summary>
    /// Notifies when a file is updated due to user edits.
    /// Updates the file content and properties for the remote file identified by the given
    /// <see cref="IRemoteFile"/> at the given file system location.
    /// Note: This does not update the remote file system; it is still "dirty" from the remote file system's perspective.
    /// </summary>
    IApplyToDiskResult OnFileUpdated(FilePath filePath, IRemoteFile fileDetails, bool fileContentChanged);

    /// <summary>
    /// Notifies when a file is updated due to user reverting.
    /// Updates the file contents and properties for the remote file identified by the given
    /// <see cref="IRemoteFile"/> at the given file system location.
    /// Note: This "revert" override is temporarily required so we can bypass a check that will hash the file (the "dirty" info is sent in the fileDetails)
    /// this check will throw an exception if your data source fails to properly revert attribute/properties   
    /// </summary>
    IApplyToDiskResult OnFileReverted(FilePath filePath, IRemoteFile fileDetails, bool fileContentChanged);

    /// <summary>
    /// Notifies when a file is deleted locally due to user action.
    /// This also sends the updated <see cref="IRemoteFile"/> of the deleted file.
    /// This does not notify the remote file sharing service of the deletion; the consumer does it asynchronously. 
    /// </summary>
    Task<IApplyToDiskResult> OnFileDeletedAsync(FilePath filePath, bool sendToRecycleBin, IRemoteFile fileDetails);

    /// <summary>
    /// Notifies when a file is moved and/or renamed locally due to user action.
    /// This method should not consider hydration and should not error if the file does not exist.
    /// </summary>
    Task<IApplyToDiskResult> OnFileMovedAsync(FilePath filePath, FilePath originalFilePath, IRemoteFile fileDetails);

    /// <summary>
    /// Seed operation so consumers can do any caching efforts before fetching children of the folder.
    /// E.g, the remote consumer can batch fetch file attributes of all files in the folder.
    /// </summary>
    Task OnFileAttributesChangedAsync(FilePath filePath, IEnumerable<IItemAttribute> previousAttributes, IEnumerable<IItemAttribute> changedAttributes);

    /// <summary>
    /// Seed operation so consumers can do any caching efforts before fetching children of the folder.
    /// E.g, the remote consumer can batch fetch folder attributes of all folders in the folder.
    /// </summary>
    Task OnFolderAttributesChangedAsync(FilePath filePath, IEnumerable<IItemAttribute> folderAttributes);
    
    /// <summary>
    /// Notifies a folder is created while syncing down.
    /// Creates a folder at the given file system location with the information in the given <see cref="IRemoteFolder"/>.
    /// </summary>
    Task<IApplyToDiskResult> OnFolderCreatedAsync(FolderPath folderPath, IRemoteFolder folderDetails);

    /// <summary>
    /// Notifies a folder is deleted locally or while syncing down.
    /// Deletes the folder at the given local file system location.
    /// </summary>
    Task<IApplyToDiskResult> OnFolderDeletedAsync(FolderPath folderPath, bool recursive = false, bool throwOnFailure = false);

    /// <summary>
    /// Deletes the given list of folder paths if they exist and are empty.
    /// </summary>
    Task OnFolderDeleteParentHierarchyIfEmptyAsync(IEnumerable<FolderPath> orderedFolderPaths);

    /// <summary>
    /// Notifies a folder is moved and or renamed locally or while syncing down.
    /// Moves and or renames the folder at the given local file system location.
    /// This method should not consider hydration and should not error if the folder does not exist.
    /// </summary>
    Task<IApplyToDiskResult> OnFolderMovedAsync(FolderPath folderPath, FolderPath originalFolderPath, RemoteFolder folderDetails);
}
