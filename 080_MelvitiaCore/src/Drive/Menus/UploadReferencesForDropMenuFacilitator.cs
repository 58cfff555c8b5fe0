/*
 * Offers an upload-with-references option when files are dropped onto a folder in a drive, and
 * then carries out the drop. GetDropMenus gates the option on the drag-drop settings and on the
 * destination lying in a known drive. For sources already in a drive that share one parent, the
 * copy service's destination check also applies. Execution raises DragDropExecuted, converts paths
 * to long form, and validates and expands them through the copy service. It may then show a
 * notification and the upload wizard prompt and raises UploadOperationChosen. Finally it either
 * opens the data ingestion presenter or copies the files directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.DataIngestion;

namespace Melvitia.Core.Drive.Menus;

/// <summary>
/// Represents the UploadReferencesForDropMenuFacilitator class
/// </summary>
internal sealed class UploadReferencesForDropMenuFacilitator : IPartialDropMenuFacilitator, IDropMenuFacilitator, IUploadReferencesForDropMenu
{
    /// <summary>
    /// Provides DragDropCommandsEnabled for the menu gate and AlwaysAskToIncludeReferences for the
    /// execution flow.
    /// </summary>
    private readonly IReadOnlyDragDropHandlerSettings _dragDropHandlerSettings;
    private readonly ICopyService _copyService;
    private readonly IDataIngestionPresenter _dataIngestionPresenter;
    private readonly IDriveSelector _driveSelector;
    private readonly IDragDropDataIngestionPresenter _dragDropDataIngestionPresenter;
    /// <summary>
    /// Converts each dropped path before any copy service call made during execution.
    /// </summary>
    private readonly ILongPathHelper _longPathHelper;

    /// <summary>
    /// Initializes a new instance of the <see cref="UploadReferencesForDropMenuFacilitator"/> class
    /// </summary>
    /// <param name="dragDropHandlerSettings"><see cref="IReadOnlyDragDropHandlerSettings"/> instance</param>
    /// <param name="copyService"><see cref="ICopyService"/> instance</param>
    /// <param name="dataIngestionPresenter"><see cref="IDataIngestionPresenter"/> instance</param>
    /// <param name="driveSelector">The <see cref="IDriveSelector"/></param>
    /// <param name="dragDropDataIngestionPresenter">The <see cref="IDragDropDataIngestionPresenter"/></param>
    /// <param name="longPathHelper">The <see cref="ILongPathHelper"/></param>
    public UploadReferencesForDropMenuFacilitator(IReadOnlyDragDropHandlerSettings dragDropHandlerSettings, ICopyService copyService, IDataIngestionPresenter dataIngestionPresenter, IDriveSelector driveSelector, IDragDropDataIngestionPresenter dragDropDataIngestionPresenter, ILongPathHelper longPathHelper)
    {
        _dragDropHandlerSettings = dragDropHandlerSettings;
        _copyService = copyService;
        _dataIngestionPresenter = dataIngestionPresenter;
        _driveSelector = driveSelector;
        _dragDropDataIngestionPresenter = dragDropDataIngestionPresenter;
        _longPathHelper = longPathHelper;
    }

    /// <summary>
    /// Gets the id representing the facilitator
    /// </summary>
    public MenuFacilitatorId Id => MenuFacilitatorId.UploadReferencesForDrop;

    /// <summary>
    /// Occurs after the upload operation has been chosen but before the operation is performed
    /// </summary>
    public event Action<UploadOperationChoice> UploadOperationChosen;

    /// <inheritdoc />
    public event EventHandler<UploadReferencesDragDropExecutedEventArgs> DragDropExecuted;

    private bool CanExecuteCommand(IEnumerable<FileSystemPath> selection, FolderPath destinationPath)
    {
        // An empty selection or disabled drag-drop commands yield no menu.
        if (!selection.Any() || !_dragDropHandlerSettings.DragDropCommandsEnabled)
        {
            return false;
        }

        //DestinationPath must be a VFS Path
        var destinationDrive = _driveSelector.TryFindDriveByPath(destinationPath);
        // A destination outside every known drive gets no menu.
        if (destinationDrive is null)
        {
            return false;
        }

        var sourceDrive = _driveSelector.FindDriveForAny(selection); // nullable: can return null
        if (sourceDrive is not null)
        {
            // When the sources are in a drive and share a parent, the option is offered only if
            // ValidateDestinationPath with false returns false. Every other source case falls
            // through to true.
            if (_copyService.SourcePathsHaveSameParentFolder(selection))
            {
                return !_copyService.ValidateDestinationPath(destinationPath, false);
            }
        }

        return true;
    }

    /// <inheritdoc />
    public IEnumerable<IMenuOption> GetDropMenus(IEnumerable<FileSystemPath> selection, FolderPath destinationPath)
    {
        if (!CanExecuteCommand(selection, destinationPath))
        {
            return Array.Empty<IMenuOption>();
        }

        return new MenuOption[]
        {
                new MenuOption(Properties.Resources.CommandNameUploadWithReferences, MenuFacilitatorId.UploadReferencesForDrop.ToString(), false)
        };
    }

    /// <inheritdoc />
    public bool TryExecuteDropCommand(string menuOptionId, IEnumerable<FileSystemPath> selection, FolderPath destinationPath, bool moveSourceFiles)
    {
        if (!menuOptionId.Equals(MenuFacilitatorId.UploadReferencesForDrop.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // Returns true for any matching id, including when the implementation below stops early at
        // one of its checks.
        TryExecuteDropCommandImpl(selection, destinationPath, moveSourceFiles);

        return true;
    }


    /// <summary>Executes the copy operation and opens the _dataIngestionPresenter if applicable</summary>
    /// <param name="selection">Files or folders that will be copied to the destination path using the copyservice</param>
    /// <param name="destinationPath">The path that the source will be copied to</param>
    /// <param name="moveSourceFiles">Whether the source Files will be moved instead of copied</param>
    private void TryExecuteDropCommandImpl(IEnumerable<FileSystemPath> selection, FolderPath destinationPath, bool moveSourceFiles)
    {
        // The flag comes from AlwaysAskToIncludeReferences. It goes into the event arguments and
        // also decides whether references are considered at all.
        bool isAlwaysUploadWithReferencesSettingOn = _dragDropHandlerSettings.AlwaysAskToIncludeReferences;

        UploadReferencesDragDropExecutedEventArgs eventArgs = new(isAlwaysUploadWithReferencesSettingOn);
        // Raised before any path validation, so subscribers see every matching drop, including
        // ones that go no further.
        DragDropExecuted?.Invoke(this, eventArgs);

        // Every later step, including the copy and the presenter, works on these converted paths
        // instead of the original selection.
        var convertedPathPaths = (from path in selection select _longPathHelper.GetLongPath(path.Value)).ToFileSystemPaths();
        if (!_copyService.ValidateSourcePathsHaveSameParentFolder(convertedPathPaths))
        {
            return;
        }

        // A null expansion result ends the drop with no copy and no prompt.
        var numberOfFilesCopiedResult = _copyService.ExpandSourcePathsAndCheckAnyReferenceSupportedFiles(convertedPathPaths);
        if (numberOfFilesCopiedResult is null)
        {
            return;
        }

        // Reference-supported files count only when the flag is on. For example, with the flag off
        // and references present, this is false: no notification, no prompt, and the switch takes
        // the plain copy branch.
        bool containsReferenceSupportedFiles = numberOfFilesCopiedResult.ContainsReferenceSupportedFiles && isAlwaysUploadWithReferencesSettingOn;
        if (containsReferenceSupportedFiles)
        {
            _dragDropDataIngestionPresenter.ShowAlwaysUploadWithReferencesNotification();
        }

        // Checked after the notification, so the notification can appear even when the drop then
        // stops here.
        if (IsCloudSourceAndInvalidDestination(convertedPathPaths, destinationPath))
        {
            return;
        }

        UploadOperationChoice uploadOperation = containsReferenceSupportedFiles ?
            _dragDropDataIngestionPresenter.ShowUploadWizardPrompt() : UploadOperationChoice.CopyFilesDoNotIncludeReferences;

        // Subscribers hear the choice, including Cancel, before it is acted on.
        UploadOperationChosen?.Invoke(uploadOperation);

        switch (uploadOperation)
        {
            // References are included by handing the destination and converted paths to the data
            // ingestion presenter instead of copying here.
            case UploadOperationChoice.CopyFilesAndIncludeReferences:
                _dataIngestionPresenter.Show(destinationPath, convertedPathPaths);
                break;
            case UploadOperationChoice.CopyFilesDoNotIncludeReferences:
                // Passes the expansion result along with the moveSourceFiles flag.
                _copyService.CopyFiles(convertedPathPaths, destinationPath, numberOfFilesCopiedResult, moveSourceFiles);
                break;
            case UploadOperationChoice.Cancel:
                break;
            default:
                // Any enum value outside the three handled ones throws.
                throw new InvalidEnumArgumentException(nameof(uploadOperation));
        }
    }

    /// <summary>
    /// True only when some source lies in a drive and ValidateDestinationPath with true returns
    /// false.
    /// </summary>
    private bool IsCloudSourceAndInvalidDestination(IEnumerable<FileSystemPath> selection, FolderPath destinationPath)
    {
        return _driveSelector.FindDriveForAny(selection) is not null && !_copyService.ValidateDestinationPath(destinationPath, true);
    }
}
