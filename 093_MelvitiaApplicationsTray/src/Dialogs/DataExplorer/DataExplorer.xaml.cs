/*
 * Hosts the data explorer window: a timer reads the active Explorer selection once per second,
 * filters its folder and file paths, and passes them to the ViewModel, which decides what the pane
 * shows. The window also keeps the thumbnail row height set with a grid splitter. Each drag stores
 * that height, and when the file-or-folder content template is applied again, the stored height is
 * written onto the newly built grid. Dispose detaches the timer, the template handler and the
 * ViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Wpf.Utils;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    internal sealed partial class DataExplorer : IDisposable
    {
        /// <summary>
        /// Row 0 of the content grid is the thumbnail row, whose height the splitter changes.
        /// </summary>
        private const int ThumbnailCellIndex = 0;
        /// <summary>
        /// Only a grid with exactly this many rows gets a stored height restored.
        /// </summary>
        private const int NumberOfGridRows = 2;

        private readonly DispatcherTimer _timer;
        private readonly ViewModel _viewModel;
        private readonly IExplorerSelectionProvider _explorerSelectionProvider;
        /// <summary>
        /// Null until the first splitter drag; while it is null, nothing is restored.
        /// </summary>
        private GridLength? _lastSplitterHeight;
        private readonly DependencyPropertyDescriptor? _contentTemplatePropertyDescriptor;

        [ExcludeFromCodeCoverage]
        public DataExplorer(IDriveSelector driveSelector, IRemoteFileSystemResolver remoteFileSystemResolver, IExplorerSelectionProvider explorerSelectionProvider, IDataExplorerGlobalController globalController, IReadOnlyList<FileSystemPath>? initialSelection = null)
        {
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
            Check.IsNotNull(explorerSelectionProvider, nameof(explorerSelectionProvider));
            _explorerSelectionProvider = explorerSelectionProvider;
            InitializeComponent();
            _viewModel = new ViewModel(driveSelector, remoteFileSystemResolver, globalController);
            DataContext = _viewModel;
            // Polling stays cheap when the selection has not changed, because SetSelectionAsync
            // returns early for an equal selection.
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1000) };

            _timer.Tick += Timer_Tick;
            _timer.Start();

            // First we find the initial controlTemplate for the ContentControl. Then whenever the ContentControl.ContentTemplate changes
            // we know that the controlTemplate has been switched out showing the PropertyView. Then we can use this to manually restore the
            // correct state of the splitter.
            _contentTemplatePropertyDescriptor = DependencyPropertyDescriptor.FromProperty(ContentControl.ContentTemplateProperty, typeof(ContentControl));
            // Paired with RemoveValueChanged in Dispose; until then the descriptor keeps this
            // handler registered on contentControl.
            _contentTemplatePropertyDescriptor?.AddValueChanged(contentControl, OnContentTemplateChanged);

            if (initialSelection is { Count: > 0 })
            {
                // Deferred to Loaded so the selection the window was opened with is shown without
                // waiting for a timer tick.
                Loaded += (_, _) => _viewModel.LoadFromInitialSelectionAsync(initialSelection);
            }
        }

        private void Timer_Tick(object? sender, EventArgs e)
        {
            _ = LoadViewBasedOnExplorerSelectionAsync();
        }

        public void Dispose()
        {
            _timer.Tick -= Timer_Tick;
            _timer.Stop();
            _contentTemplatePropertyDescriptor?.RemoveValueChanged(contentControl, OnContentTemplateChanged);
            _viewModel.Dispose();
        }

        private async Task LoadViewBasedOnExplorerSelectionAsync()
        {
            try
            {
                // A COMException while reading or applying the selection is swallowed below, which
                // leaves the pane unchanged until the next tick.
                var activeExplorerSelection = _explorerSelectionProvider.GetActiveExplorerSelection();
                if (activeExplorerSelection is null)
                {
                    return;
                }

                var filteredFolderPath = ExplorerSelectionPathFilter.GetFilteredFolderPath(activeExplorerSelection.FolderPath);
                var filteredFiles = ExplorerSelectionPathFilter.GetFilteredSelectedFiles(activeExplorerSelection.SelectedItems);
                await _viewModel.SetSelectionAsync(filteredFolderPath, [.. filteredFiles]);
            }
            catch (COMException)
            {
            }
        }

        private void OnContentTemplateChanged(object? sender, EventArgs e)
        {
            // Queued at Loaded priority so the new template's visual tree exists before the grid
            // and splitter are searched for.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only the file-or-folder template carries the splitter grid; any other template
                // is left alone.
                if (contentControl.ContentTemplate != (DataTemplate)FindResource("DcFileOrFolderDataTemplate"))
                {
                    return;
                }

                var contentGrid = contentControl.FindVisualChild<Grid>();
                if (contentGrid == null)
                {
                    return;
                }

                // A template switch builds a new grid and splitter, so the height is restored and
                // the drag handler attached again each time.
                RestoreSplitterHeightIfNeeded(contentGrid);
                SubscribeToSplitterDrag(contentGrid);
            }), DispatcherPriority.Loaded);
        }

        private void RestoreSplitterHeightIfNeeded(Grid grid)
        {
            if (grid.RowDefinitions.Count != NumberOfGridRows ||
                _lastSplitterHeight == null)
            {
                return;
            }

            // Nothing is restored while no property content is loaded.
            if (_viewModel.PropertyViewModel != null)
            {
                SetSplitterHeight(grid, _lastSplitterHeight.Value);
            }
        }

        private void SubscribeToSplitterDrag(Grid grid)
        {
            var gridSplitter = grid.FindVisualChild<GridSplitter>();
            if (gridSplitter == null)
            {
                return;
            }

            // Removing first keeps a single subscription if the same splitter is found again.
            gridSplitter.DragDelta -= GridSplitter_DragDelta;
            gridSplitter.DragDelta += GridSplitter_DragDelta;
        }

        private void GridSplitter_DragDelta(object? sender, DragDeltaEventArgs e)
        {
            if (VisualTreeHelper.GetParent((GridSplitter)sender!) is Grid parentGrid &&
                parentGrid.RowDefinitions.Count > 0)
            {
                // Each drag step overwrites the stored height, so the last one is what a later
                // template switch restores.
                _lastSplitterHeight = GetSplitterHeight(parentGrid);
            }
        }

        private static void SetSplitterHeight(Grid grid, GridLength height)
        {
            grid.RowDefinitions[ThumbnailCellIndex].Height = height;
        }

        private static GridLength GetSplitterHeight(Grid grid)
        {
            return grid.RowDefinitions[ThumbnailCellIndex].Height;
        }
    }
}
