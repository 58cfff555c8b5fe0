/*
 * Offers a command that asks the remote file system to process viewables for the selected files.
 * The menu appears for any non-empty selection that contains no existing directory. On execution,
 * each selected path is mapped to its file id through the virtual file system's locally tracked
 * information, and untracked paths are dropped. The remaining ids go to the remote file system for
 * the configured drive type, in batches whose size comes from IProcessViewableSettings.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using FileSystemObjectExtendedInformationDictionary = System.Collections.Generic.IDictionary<Autodesk.Common.IO.FileSystemPath, Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation>;
using IFileSystem = Autodesk.Common.IO.IFileSystem;

namespace Melvitia.Core.Drive.Menus;

/// <summary>
/// The process viewable command facilitator
/// </summary>
internal sealed class ProcessViewableMenuFacilitator : IPartialMenuFacilitator, IMenuFacilitator
{
    private readonly IVirtualFileSystemDispatcher _dispatcher;
    private readonly IDriveSettings _driveSettings;
    private readonly IFileSystem _fileSystem;
    private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
    /// <summary>
    /// Supplies the batch size passed with each processing request; the ProcessViewableSettings
    /// implementation returns 20.
    /// </summary>
    private readonly IProcessViewableSettings _processViewableSettings;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessViewableMenuFacilitator"/> class
    /// </summary>
    /// <param name="dispatcher">The <see cref="IVirtualFileSystemDispatcher"/></param>
    /// <param name="driveSettings">The <see cref="IDriveSettings"/></param>
    /// <param name="fileSystem">The <see cref="IFileSystem"/></param>
    /// <param name="remoteFileSystemResolver"><see cref="IRemoteFileSystemResolver"/></param>
    /// <param name="processViewableSettings"><see cref="IProcessViewableSettings"/></param>
    public ProcessViewableMenuFacilitator(
        IVirtualFileSystemDispatcher dispatcher,
        IDriveSettings driveSettings,
        IFileSystem fileSystem,
        IRemoteFileSystemResolver remoteFileSystemResolver,
        IProcessViewableSettings processViewableSettings)
    {
        dispatcher.IsNotNull(nameof(dispatcher));
        driveSettings.IsNotNull(nameof(driveSettings));
        fileSystem.IsNotNull(nameof(fileSystem));
        remoteFileSystemResolver.IsNotNull(nameof(remoteFileSystemResolver));
        processViewableSettings.IsNotNull(nameof(processViewableSettings));

        _dispatcher = dispatcher;
        _driveSettings = driveSettings;
        _fileSystem = fileSystem;
        _remoteFileSystemResolver = remoteFileSystemResolver;
        _processViewableSettings = processViewableSettings;
    }

    /// <inheritdoc />
    public MenuFacilitatorId Id => MenuFacilitatorId.ProcessViewable;

    /// <inheritdoc />
    public IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
    {
        if (!ShouldShowMenu(selection))
        {
            return Enumerable.Empty<IMenuOption>();
        }

        return new MenuOption[]
        {
             new MenuOption(Properties.Resources.CmdProcessViewable,MenuFacilitatorId.ProcessViewable.ToString(),false)
        };
    }

    /// <summary>
    /// Whether the menu should be shown
    /// </summary>
    /// <param name="selection">The source path selection</param>
    /// <returns>A value that determines whether the menu should be shown</returns>
    private bool ShouldShowMenu(IEnumerable<FileSystemPath> selection)
    {
        // A null or empty selection shows no menu.
        if (selection is null || !selection.Any())
        {
            return false;
        }

        // One folder anywhere in the selection hides the menu for every item. Paths that do not
        // exist at all still pass, since only directory existence is tested.
        if (selection.Any(path => _fileSystem.DirectoryExists((string)path)))
        {
            return false;
        }

        return true;
    }

    /// <inheritdoc />
    public async Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct)
    {
        // Ids are compared case-insensitively with the enum name that GetMenus uses as the option
        // id.
        if (!menuOptionId.Equals(MenuFacilitatorId.ProcessViewable.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // No directory check is made here. Any path for which GetFileSystemId returns null is
        // simply skipped.
        var fileSystemIds = new List<FileSystemId>();
        foreach (var s in selection)
        {
            var id = GetFileSystemId(s);
            if (id is not null)
            {
                fileSystemIds.Add(id);
            }
        }

         // Short-circuits: when no id was found, the remote file system is never resolved and the
         // result is false. Otherwise the result is whatever ProcessFileViewablesAsync returns.
         return fileSystemIds.Any() && await _remoteFileSystemResolver.GetRemoteFileSystem(_driveSettings.DriveType).ProcessFileViewablesAsync(fileSystemIds, _processViewableSettings.ProcessViewableApiBatchSize, CancellationToken.None);
    }

    /// <summary>
    /// Queries the dispatcher for a single path. An empty result gives a default pair with a null
    /// Value, so the id comes back null instead of throwing.
    /// </summary>
    private FileSystemId GetFileSystemId(FileSystemPath path)
    {
        var info = _dispatcher.GetLocallyTrackedFileExtendedInfo(new[] { path });
        return info.FirstOrDefault().Value?.FileId;
    }
}
