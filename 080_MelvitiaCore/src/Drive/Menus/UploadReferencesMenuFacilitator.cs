/*
 * Offers an upload-with-references command on a single selected item that the data ingestion
 * location validator accepts as a destination folder. Running the command raises
 * UploadReferencesCommandExecuting and then shows the data ingestion presenter for that folder
 * through the UI context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.DataIngestion;

namespace Melvitia.Core.Drive.Menus;

/// <summary>
/// Contextual menu facilitator for data ingestion upload references scenario.
/// </summary>
internal sealed class UploadReferencesMenuFacilitator : IPartialMenuFacilitator, IMenuFacilitator, IUploadReferencesMenuFacilitator
{
    private readonly IDataIngestionPresenter _uploadPresenter;
    private readonly IDataIngestionLocationValidator _locationValidator;
    private readonly IUserInterfaceContext _userInterfaceContext;

    /// <summary>
    /// Initializes a new instance of the <see cref="UploadReferencesMenuFacilitator"/> class.
    /// </summary>
    /// <param name="uploadPresenter"><see cref="IDataIngestionPresenter"/></param>
    /// <param name="locationValidator"><see cref="IDataIngestionLocationValidator"/></param>
    /// <param name="userInterfaceContext"><see cref="IUserInterfaceContext"/></param>
    public UploadReferencesMenuFacilitator(IDataIngestionPresenter uploadPresenter, IDataIngestionLocationValidator locationValidator, IUserInterfaceContext userInterfaceContext)
    {
        _uploadPresenter = uploadPresenter;
        _locationValidator = locationValidator;
        _userInterfaceContext = userInterfaceContext;
    }

    /// <inheritdoc />
    public event Action UploadReferencesCommandExecuting;

    /// <inheritdoc />
    public MenuFacilitatorId Id => MenuFacilitatorId.UploadReferences;

    /// <summary>
    /// Exactly one item is required. Count enumerates the whole selection, and two or more items
    /// give no menu, just as none does.
    /// </summary>
    private bool CanExecuteCommand(IEnumerable<FileSystemPath> selection)
    {
        if (selection.Count() != 1)
        {
            return false;
        }

        // The selected path is treated as a folder path, and only IsValidLocation is used from the
        // validation result.
        var validationResult = _locationValidator.ValidateDestinationWithMessage(new FolderPath((string)selection.First()));

        return validationResult.IsValidLocation;
    }

    /// <inheritdoc />
    public IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
    {
        return CanExecuteCommand(selection) ? new[]
        {
            new MenuOption(Properties.Resources.CommandNameUploadWithReferences, MenuFacilitatorId.UploadReferences.ToString(), false)
        } : Array.Empty<IMenuOption>();
    }

    /// <inheritdoc />
    public Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct)
    {
        // The work is synchronous: the result is wrapped in a completed task, and the cancellation
        // token is not consulted.
        return Task.FromResult(TryExecuteCommand(menuOptionId, selection));
    }

    private bool TryExecuteCommand(string menuOptionId, IEnumerable<FileSystemPath> selection)
    {
        if (!menuOptionId.Equals(MenuFacilitatorId.UploadReferences.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // Raised before the presenter is handed to the UI context, so subscribers run first.
        UploadReferencesCommandExecuting?.Invoke();

        // Takes the first item as the destination, matching the single-item rule in
        // CanExecuteCommand, which is not re-run here.
        FolderPath destinationFolderPath = new ((string)selection.First());

        // The presenter is shown through the UI context's ExecuteOnUIThread instead of directly on
        // the calling thread.
        _userInterfaceContext.ExecuteOnUIThread(() => _uploadPresenter.Show(destinationFolderPath));
        return true;
    }
}
