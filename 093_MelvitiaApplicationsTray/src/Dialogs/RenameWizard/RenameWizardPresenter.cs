using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    /// <summary>
    /// Presenter for the RenameWizardView. This class is responsible for managing the interactions between the RenameWizardView and the underlying data model.
    /// </summary>
    public class RenameWizardPresenter : IRenameWizardPresenter
    {
        private Window _renameWizard;
        private readonly string _driveType;
        private readonly IRemoteFileSystem _remoteFileSystem;
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly IRuleFormatBuilder _ruleFormatBuilder;
        private readonly ILogger _logger;
        private readonly INamingStandardValidatorAnalytics _namingStandardValidatorAnalytics;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameWizardPresenter"/> class.
        /// </summary>
        /// <param name="logger">The application logger used for diagnostics and error reporting.</param>
        /// <param name="driveSettings">Settings for the selected virtual drive (including its DriveType).</param>
        /// <param name="remoteFileSystemResolver">Used to resolve the drive's remote file system.</param>
        /// <param name="userInterfaceContext">Provides UI thread context used when showing the dialog.</param>
        /// <param name="ruleFormatBuilder">Builds format strings and default values that follow a naming standard.</param>
        /// <param name="namingStandardValidatorAnalytics">Collects analytics for naming standard validation.</param>
        /// <remarks>
        /// Validates required dependencies and stores the resolved remote file system and UI context for later use.
        /// </remarks>
        /// <exception cref="ArgumentNullException">Thrown when a required dependency is not provided.</exception>
        public RenameWizardPresenter(ILogger logger,
                                     IDriveSettings driveSettings,
                                     IRemoteFileSystemResolver remoteFileSystemResolver,
                                     IUserInterfaceContext userInterfaceContext,
                                     IRuleFormatBuilder ruleFormatBuilder,
                                     INamingStandardValidatorAnalytics namingStandardValidatorAnalytics)
        {
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
            Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
            Check.IsNotNull(ruleFormatBuilder, nameof(ruleFormatBuilder));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(namingStandardValidatorAnalytics, nameof(namingStandardValidatorAnalytics));

            _driveType = driveSettings.DriveType;
            // The remote file system is resolved once, here, for the drive type captured at
            // construction, and every later call uses that same instance.
            _remoteFileSystem = remoteFileSystemResolver.GetRemoteFileSystem(_driveType);
            _userInterfaceContext = userInterfaceContext;
            _ruleFormatBuilder = ruleFormatBuilder;
            // Every entry written through this logger carries the "RenameWizardPresenter" context.
            _logger = logger.CreateContextLogger(["RenameWizardPresenter"]);
            _namingStandardValidatorAnalytics = namingStandardValidatorAnalytics;
        }

        internal async Task<RenameWizardViewModel> CreateViewModelAsync(
            IFolderNamingStandard folderNamingStandard,
            IFileSystemId parentFolderId,
            IEnumerable<FileSystemPath> filesToRename)
        {
            try
            {
                // A fresh execution context is created for each view model, and the call is not
                // cancellable because CancellationToken.None is passed.
                var executionContext = new ExecutionContext();
                var convention =
                    await _remoteFileSystem.GetNamingStandardAsync(executionContext,
                                                                   parentFolderId,
                                                                   folderNamingStandard,
                                                                   CancellationToken.None);

                // The view model needs large-list attribute search, so a remote file system
                // without ILargeListItemSearch cannot open the wizard at all.
                if (_remoteFileSystem is not ILargeListItemSearch largeListSearch)
                {
                    throw new InvalidOperationException(
                        $"{_remoteFileSystem.GetType().Name} does not implement {nameof(ILargeListItemSearch)}. " +
                        $"Large-list attribute searching is not supported for this {_driveType}.");
                }

                return new RenameWizardViewModel(convention, filesToRename.Select(f => f.Value), _ruleFormatBuilder, largeListSearch);
            }
            catch (Exception exception)
            {
                // The file list is joined into the message so the failing batch can be identified.
                // The exception is then rethrown unchanged, leaving the caller's catch to decide
                // what the user sees.
                _logger.Log(LogType.Error, "Error occurred while creating the view model. Files to rename: {filesToRename}",
                    [exception.Message, string.Join<FileSystemPath>(", ", filesToRename), exception]);
                throw;
            }
        }

        /// <summary>
        /// Creates and shows the rename wizard dialog.
        /// </summary>
        /// <param name="namingStandard">The naming standard.</param>
        /// <param name="parentFolderId">The remote parent folder identifier.</param>
        /// <param name="filesToRename">The files to rename.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        public async Task CreateAndShowRenameDialogAsync(
            IFolderNamingStandard namingStandard,
            IFileSystemId parentFolderId,
            IEnumerable<FileSystemPath> filesToRename)
        {
            // The whole sequence runs on the UI thread because it creates and shows a WPF window.
            await _userInterfaceContext.ExecuteOnUIThreadAsync(async () =>
            {
                try
                {
                    // Ensure any previously opened rename wizard is closed before showing the new one.
                    if (_renameWizard != null)
                    {
                        Close();
                    }

                    // If building the view model throws, no window is created and _renameWizard
                    // stays null. The outer catch only logs the error, so the awaiting caller
                    // never sees a fault.
                    var viewModel = await CreateViewModelAsync(namingStandard, parentFolderId, filesToRename);
                    _renameWizard = new RenameWizardView(_logger, viewModel);
                    // Closing the window by any route clears the reference through Close(), so the
                    // next call starts with _renameWizard set to null.
                    _renameWizard.Closed += OnRenameWizardClosed;
                    // ShowDialog blocks here until the window closes. Analytics are therefore
                    // recorded only after the user has finished with the dialog.
                    var dialogResult = _renameWizard.ShowDialog();
                    AddNamingStandardAnalytics(dialogResult, viewModel.FilesToRename);
                }
                catch (Exception exception)
                {
                    _logger.Log(LogType.Error, "An error occurred while creating and showing the rename dialog.", [exception]);
                }
            });
        }

        /// <summary>
        /// Builds a RenameFilesResult for analytics. A null or false dialog result is recorded as
        /// "Cancel".
        /// </summary>
        internal void AddNamingStandardAnalytics(bool? dialogResult, IReadOnlyCollection<FileNameEditorViewModel> filesToRename)
        {
            var actionLabel = dialogResult == true ? "Save" : "Cancel";
            var totalFilesCount = filesToRename.Count;
            var successCount = 0;
            var failureCount = 0;
            var skippedCount = 0;
            // Each file is counted by its RenameStatus. A file that was never attempted stays at
            // None and is counted as skipped, so on a cancel every count lands in the skipped
            // bucket unless some renames already ran. A status other than these three is counted
            // in the total only.
            successCount = filesToRename.Count(f => f.RenameStatus == RenameStatus.Success);
            failureCount = filesToRename.Count(f => f.RenameStatus == RenameStatus.Failed);
            skippedCount = filesToRename.Count(f => f.RenameStatus == RenameStatus.None);
            _namingStandardValidatorAnalytics.TrackRenameWizardFiles(
                new RenameFilesResult(
                    actionLabel,
                    totalFilesCount,
                    successCount,
                    failureCount,
                    skippedCount
                )
            );
        }

        private void OnRenameWizardClosed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>Closes the rename dialog and releases the reference to it.</summary>
        public void Close()
        {
            // Calling Close on the window raises Closed, which calls back into this method. The
            // second pass finds the reference already null, because it is cleared only after the
            // window is closed.
            _renameWizard?.Close();
            _renameWizard = null;
        }
    }
}
