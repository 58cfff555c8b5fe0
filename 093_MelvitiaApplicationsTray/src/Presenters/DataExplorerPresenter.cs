/*
 * Opens one data explorer window at a time for the tray, seeded with a file selection. ShowAsync
 * moves to the UI thread, where ShowImpl either brings an existing window back to the front or
 * creates a new one, picking the window type from a feature flag. The open window is held in
 * _dialog, which the Closed handler and Dispose both dispose and clear, so the next call builds a
 * fresh window. The starting selection comes from the caller, or else from the current Explorer
 * selection, or else from the last non-empty caller selection kept in _lastKnownSelection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Applications.Tray.Dialogs.DataExplorer;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.DataPanel;
using Melvitia.Core.Drive;
using Melvitia.Wpf.Utils;

namespace Melvitia.Applications.Tray.Presenters
{
    sealed class DataExplorerPresenter : IDataPanelPresenter, IDisposable
    {
        readonly IDriveSelector _driveSelector;
        readonly IRemoteFileSystemResolver _remoteFileSystem;
        readonly IExplorerSelectionProvider _explorerSelectionProvider;
        readonly IDataExplorerGlobalController _globalController;
        readonly IUserInterfaceContext _userInterfaceContext;
        readonly IFeatureFlags _featureFlags;
        readonly ILogger _logger;
        /// <summary>
        /// The one open window, or null when none is shown.
        /// </summary>
        Window _dialog;
        /// <summary>
        /// The most recent non-empty selection passed by a caller, used when neither the caller nor
        /// Explorer supplies one.
        /// </summary>
        IReadOnlyList<FileSystemPath> _lastKnownSelection;

        public DataExplorerPresenter(
            IDriveSelector driveSelector,
            IRemoteFileSystemResolver remoteFileSystem,
            IExplorerSelectionProvider explorerSelectionProvider,
            IDataExplorerGlobalController globalController,
            IUserInterfaceContext userInterfaceContext,
            IFeatureFlags featureFlags,
            ILogger logger)
        {
            _driveSelector = driveSelector;
            _remoteFileSystem = remoteFileSystem;
            _explorerSelectionProvider = explorerSelectionProvider;
            _globalController = globalController;
            _userInterfaceContext = userInterfaceContext;
            _featureFlags = featureFlags;
            _logger = logger;
        }

        public void Dispose()
        {
            (_dialog as IDisposable)?.Dispose();
            _dialog = null;
        }

        public Task ShowAsync(IReadOnlyList<FileSystemPath> preselectedFiles = null)
        {
            return _userInterfaceContext.ExecuteOnUIThreadAsync(() => ShowImpl(preselectedFiles));
        }

        [SuppressMessage(
            "Usage",
            "VSTHRD010:Invoke single-threaded types on Main thread",
            Justification = "The UI parts from the Melvitia.Wpf.Utils are deemed single thread.")]
        [ExcludeFromCodeCoverage]
        void ShowImpl(IReadOnlyList<FileSystemPath> preselectedFiles)
        {
            // A window that is already open is restored if minimized and then activated, instead
            // of a second one being opened. The new preselection is not applied to it.
            if (_dialog != null)
            {
                if (_dialog.WindowState == WindowState.Minimized)
                {
                    _dialog.WindowState = WindowState.Normal;
                }

                WindowUtils.ActivateWithTopMostWorkaroundToBringWindowToFront(_dialog);
                _dialog.Focus();

                return;
            }

#pragma warning disable SA1116
            /* Q: Why preselect based on the Explorer selection?
               A: There are currently rules when clicking show extended app menu entries.
                  If you stay with the selection within the Shell Extension then the menu always should appear. */
            if (preselectedFiles != null && preselectedFiles.Count > 0)
            {
                // Only non-empty lists are remembered, so an empty argument never erases an
                // earlier selection.
                _lastKnownSelection = preselectedFiles;
            }

            // A null argument falls back first to Explorer and then to the remembered list. An
            // empty non-null list is used as is, because ?? only skips null.
            IReadOnlyList<FileSystemPath> selection = preselectedFiles ?? TryGetCurrentExplorerSelection() ?? _lastKnownSelection;
#pragma warning restore SA1116
            // Both window types get the same services and selection, and only UdaDetailsPanel also
            // receives the logger.
            _dialog = !_featureFlags.UseUdaDetailsPanel
                    ? new DataExplorer(_driveSelector, _remoteFileSystem, _explorerSelectionProvider, _globalController, selection)
                    : new UdaDetailsPanel(_driveSelector, _remoteFileSystem, _explorerSelectionProvider, _globalController, _logger, selection);

            // Clearing the field on close makes the next ShowImpl create a new window rather than
            // try to activate a closed one.
            _dialog.Closed += (_, _) =>
            {
                (_dialog as IDisposable)?.Dispose();
                _dialog = null;
            };

            // The front-bringing workaround is attached before Show so that it takes effect on the
            // first display.
            WindowUtils.UseTopMostWorkaroundToEnsureWindowBroughtToFrontWhenShown(_dialog);
            _dialog.Show();
        }

#pragma warning disable CA1030
        /// <summary>
        /// Per ShellExtension [Exploring], try and use currently selected files to drive the Data Explorer UI.
        /// </summary>
        /// <returns>A list of <see cref="FileSystemPath"/>, else null if no selected given criteria.</returns>
        [ExcludeFromCodeCoverage]
        internal IReadOnlyList<FileSystemPath> TryGetCurrentExplorerSelection()
        {
            // Returns null when Explorer has no selection, when filtering leaves no files, or when
            // the COM call into Explorer throws, so the caller's ?? chain moves on to the
            // remembered selection.
            try
            {
                var selection = _explorerSelectionProvider.GetAnyExplorerSelection();
                if (selection == null)
                {
                    return null;
                }

                var files = ExplorerSelectionPathFilter.GetFilteredSelectedFiles(selection.SelectedItems).ToArray();
                return files.Length != 0 ? files : null;
            }
            catch (COMException)
            {
                return null;
            }
        }
#pragma warning restore CA1030
    }
}
