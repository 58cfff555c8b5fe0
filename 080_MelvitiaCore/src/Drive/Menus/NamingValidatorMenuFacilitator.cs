/*
 * Offers and runs a naming-validation command for files in the local drive. The menu entry appears
 * only when these all hold: naming standards are enabled in settings, the drive's remote file
 * system supports the ISO naming standard, at least one selected path is an existing file, and the
 * virtual file system reports a naming standard for the parent folder of the first selected item.
 * Running the command repeats that check. It then gathers the selected files that sit in the first
 * selected file's directory and hands them, with the folder's naming standard and file id, to the
 * rename wizard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;

using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.Drive.Menus;

/// <summary>
/// Represents the NamingValidatorMenuFacilitator class
/// </summary>
internal class NamingValidatorMenuFacilitator : IPartialMenuFacilitator, IMenuFacilitator
{
    private readonly IRenameWizardPresenter _renameWizardPresenter;
    private readonly IVirtualFileSystemDispatcher _virtualFileSystemDispatcher;
    private readonly INamingStandardSettings _namingStandardSettings;
    private readonly IFileSystem _fileSystem;
    private readonly bool _isISONamingStandardSupported;

    /// <summary>
    /// Initializes a new instance of the <see cref="NamingValidatorMenuFacilitator"/> class
    /// </summary>
    /// <param name="renameWizardPresenter"><see cref="IRenameWizardPresenter"/> instance</param>
    /// <param name="virtualFileSystemDispatcher"><see cref="IVirtualFileSystemDispatcher"/> instance</param>
    /// <param name="namingStandardSettings"><see cref="INamingStandardSettings"/> instance</param>
    /// <param name="fileSystem"><see cref="IFileSystem"/> instance</param>
    /// <param name="driveSettings"><see cref="IDriveSettings"/></param>
    /// <param name="remoteFileSystemResolver"><see cref="IRemoteFileSystemResolver"/></param>
    public NamingValidatorMenuFacilitator(
        IRenameWizardPresenter renameWizardPresenter, 
        IVirtualFileSystemDispatcher virtualFileSystemDispatcher, 
        INamingStandardSettings namingStandardSettings, 
        IFileSystem fileSystem, 
        IDriveSettings driveSettings,
        IRemoteFileSystemResolver remoteFileSystemResolver)
    {
        renameWizardPresenter.IsNotNull(nameof(renameWizardPresenter));
        virtualFileSystemDispatcher.IsNotNull(nameof(virtualFileSystemDispatcher));
        namingStandardSettings.IsNotNull(nameof(namingStandardSettings));
        fileSystem.IsNotNull(nameof(fileSystem));

        _renameWizardPresenter = renameWizardPresenter;
        _virtualFileSystemDispatcher = virtualFileSystemDispatcher;
        _namingStandardSettings = namingStandardSettings;
        _fileSystem = fileSystem;

        // ISO support is read once here, from the remote file system for the configured drive
        // type. The field is readonly, so a later change in drive settings does not affect this
        // instance.
        var currentRemoteFileSystem = remoteFileSystemResolver.GetRemoteFileSystem(driveSettings.DriveType);
        _isISONamingStandardSupported = currentRemoteFileSystem.SupportsISONamingStandard;
    }

    /// <inheritdoc />
    public MenuFacilitatorId Id => MenuFacilitatorId.NamingValidator;

    /// <inheritdoc/>
    public IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
    {
        // Returns one option or none, decided entirely by CanExecuteCommand.
        if (CanExecuteCommand(selection))
        {
            return new MenuOption[] { new MenuOption(Properties.Resources.CmdNamingValidator, MenuFacilitatorId.NamingValidator.ToString(), false) };
        }

        return Enumerable.Empty<IMenuOption>();
    }

    /// <inheritdoc />
    public async Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct)
    {
        //Get selected folder information from VFS
        var selectedFolderExtendedObjectInformation = GetFolderExtendedObjectInformation(selection);
        // The folder lookup runs here and again inside CanExecuteCommand. If either one fails, the
        // command returns false before any directory listing is made.
        if (selectedFolderExtendedObjectInformation is null || !CanExecuteCommand(selection))
        {
            return false;
        }

        // Materialised once, so the existence checks are not repeated for every entry of the
        // directory listing below.
        var selectedFiles = selection.Where(s => _fileSystem.FileExists(s.Value)).ToList();

        var fileList = new List<FileSystemPath>();
        var currentFilePath = selectedFiles.FirstOrDefault()?.Value;

        // Null when no selected path currently exists as a file.
        if (currentFilePath is null)
        {
            return false;
        }

        //Get list of files from folder
        var directoryName = new FileInfo(currentFilePath).DirectoryName;
        // Only files in the first selected file's directory are kept, matched case-insensitively
        // and in the order of the directory listing. For a selection of C:\A\x.dwg and C:\B\y.dwg,
        // the listing of C:\A yields only x.dwg, so y.dwg is not passed to the wizard.
        var allIFolderfiles = _fileSystem.GetDirectoryFiles(directoryName);
        fileList.AddRange(allIFolderfiles.Where(file => selectedFiles.Any(s => s.Value.Equals(file, StringComparison.OrdinalIgnoreCase)))
                                          .Select(file => new FileSystemPath(file)));
        //open wizard for rename folder based on naming standard
        await _renameWizardPresenter.CreateAndShowRenameDialogAsync(selectedFolderExtendedObjectInformation.NamingStandard, selectedFolderExtendedObjectInformation.FileId, fileList);
        return true;
    }

    /// <summary>
    /// All five conditions must hold. The folder information comes from the parent of the first
    /// selected item, even though the file test accepts any selected item.
    /// </summary>
    private bool CanExecuteCommand(IEnumerable<FileSystemPath> selection)
    {
        // Determine Naming Standard of selected folder
        var selectedFolderExtendedObjectInformation = GetFolderExtendedObjectInformation(selection);
        bool isFileSelected = selection.Any(s => _fileSystem.FileExists(s.Value));
        return _namingStandardSettings.IsNamingStandardEnabled &&
                _isISONamingStandardSupported &&
                isFileSelected &&                      
                selectedFolderExtendedObjectInformation is not null &&
                selectedFolderExtendedObjectInformation.NamingStandard.HasNamingStandard;
    }

    /// <summary>
    /// Looks up locally tracked virtual file system information for the parent folder of the first
    /// selected path. Returns null on an empty selection, a null parent, a null dictionary, or an
    /// empty one, because FirstOrDefault on an empty dictionary gives a pair whose Value is null.
    /// </summary>
    private IFileSystemObjectExtendedInformation GetFolderExtendedObjectInformation(IEnumerable<FileSystemPath> selection)
    {
        if (!selection.Any())
        {
            return null;
        }

        string currentFilePath = selection.First().Value;
        string parentFilePath = _fileSystem.GetParentDirectoryFullName(currentFilePath);

        if (parentFilePath is not null)
        {
          var parentFilePathObj = new FileSystemPath(parentFilePath);
          var parentFolderExtendedObjectInformations = _virtualFileSystemDispatcher.GetLocallyTrackedFileExtendedInfo(new FileSystemPath[] { parentFilePathObj });
          return parentFolderExtendedObjectInformations?.FirstOrDefault().Value;
        }
        return null;
    }
}
