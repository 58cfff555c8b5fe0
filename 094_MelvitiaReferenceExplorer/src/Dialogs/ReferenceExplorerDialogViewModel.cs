/*
 * Drives the reference explorer dialog. The dialog's commands are bound to this view model, and
 * ViewerState gates them, because its setter refreshes each command's CanExecute. A file path
 * comes from the open dialog or from a drag-and-drop. OpenFile loads its graph on a background
 * task, then hands it to the view, fills the status bar and switches to Loaded. A load and its
 * cancel command share _fileOpenTokenSource, whose reference identity tells an outdated load from
 * the current one. The layout menu items read GraphLayoutOption through IsGraphLayoutSelected and
 * are refreshed whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Display;
using Melvitia.ReferenceExplorer.Currency;
using Melvitia.ReferenceExplorer.Interfaces;
using Melvitia.ReferenceExplorer.Properties;
using Melvitia.ReferenceExplorer.Utils;
using Melvitia.Wpf;


namespace Melvitia.ReferenceExplorer.Dialogs
{
    internal class ReferenceExplorerDialogViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// The placeholder receives the upper-cased language code from resources in OnHelpCommand.
        /// </summary>
        private const string HelpLink = "https://help.product.example/view/CONNECT/{0}/?guid=About_Reference_Explorer";

        private readonly IReferenceGathererModel _model;
        private readonly IReferenceExplorerDialogView _view;
        
        private ViewerState _viewerState;
        private ViewTypes _selectedView = ViewTypes.ListView;
        private GraphLayoutOptions _graphLayoutOption = GraphLayoutOptions.Hierarchical;
        /// <summary>
        /// Source of the load in progress. OpenFile sets it and clears it when that load ends, and
        /// the cancel command reads it. Comparing references tells whether a newer load has
        /// replaced it.
        /// </summary>
        private CancellationTokenSource _fileOpenTokenSource;

        /// <summary>
        /// The three status fields hold text that is already formatted, so a getter returns the
        /// label plus the value given to its setter, not the raw value.
        /// </summary>
        private string _numberOfFilesStatus = string.Empty;
        private string _totalBytesStatus = string.Empty;
        private string _totalMissingRefs = string.Empty;
        private string _titleBar = Resources.ReferenceExplorerDialogTitle;

        public ReferenceExplorerDialogViewModel(IReferenceGathererModel model, IReferenceExplorerDialogView view)
        {
            Check.IsNotNull(model, nameof(model));
            Check.IsNotNull(view, nameof(view));

            _model = model;
            _view = view;

            // Open, Cancel, ChangeView and Export have predicates that read ViewerState and are
            // refreshed by its setter. Help and the zoom commands stay enabled.
            OpenCommand = new RelayCommand(OnOpenCommand, CanOpen);
            CancelOpenCommand = new RelayCommand(OnCancelOpenCommand, CanCancel);
            ChangeViewCommand = new RelayCommand(OnChangeViewCommand, CanChangeView);
            ExportCommand = new RelayCommand(OnExportCommand, CanExport);
            HelpCommand = new RelayCommand(OnHelpCommand);
            ZoomInCommand = new RelayCommand(OnZoomInCommand);
            ZoomOutCommand = new RelayCommand(OnZoomOutCommand);
            // All four items share the same two callbacks. IsSelected passes the item's own
            // Option, while the command's parameter comes from the view's binding.
            GraphLayoutMenuItems = new[]
            {
                new GraphLayoutMenuItem(Resources.ReferenceExplorerLayoutHierarchal, GraphLayoutOptions.Hierarchical, SelectGraphLayout, IsGraphLayoutSelected),
                new GraphLayoutMenuItem(Resources.ReferenceExplorerLayoutOrganic, GraphLayoutOptions.Organic, SelectGraphLayout, IsGraphLayoutSelected),
                new GraphLayoutMenuItem(Resources.ReferenceExplorerLayoutOrthogonal, GraphLayoutOptions.Orthogonal, SelectGraphLayout, IsGraphLayoutSelected),
                new GraphLayoutMenuItem(Resources.ReferenceExplorerLayoutCircular, GraphLayoutOptions.Circular, SelectGraphLayout, IsGraphLayoutSelected),
            };
        }

        public RelayCommand OpenCommand { get; }

        public RelayCommand CancelOpenCommand { get; }

        public RelayCommand ChangeViewCommand { get; }

        public RelayCommand ExportCommand { get; }

        public RelayCommand HelpCommand { get; }

        public RelayCommand ZoomInCommand { get; }

        public RelayCommand ZoomOutCommand { get; }

        public IEnumerable<GraphLayoutMenuItem> GraphLayoutMenuItems { get; }

        public string NumberOfFilesStatus
        {
            get => _numberOfFilesStatus;
            set
            {
                _numberOfFilesStatus = FormatStatusBarString(Resources.ReferenceExplorerStatusBarNumberOfFiles, value);
                InvokePropertyChangedEvent(nameof(NumberOfFilesStatus));
            }
        }

        public string TotalBytesStatus
        {
            get => _totalBytesStatus;

            set
            {
                _totalBytesStatus = FormatStatusBarString(Resources.ReferenceExplorerStatusBarTotalBytes, value);
                InvokePropertyChangedEvent(nameof(TotalBytesStatus));
            }
        }

        public string TotalMissingRefs
        {
            get => _totalMissingRefs;
            set
            {
                _totalMissingRefs = FormatStatusBarString(Resources.ReferenceExplorerStatusBarTotalMissingRefs, value);
                InvokePropertyChangedEvent(nameof(TotalMissingRefs));
            }
        }

        public string TitleBar
        {
            get => _titleBar;
            set
            {
                // Null or empty resets the title to the plain dialog title. Otherwise the title
                // and the value, such as the root file name, are joined by the resource format
                // string.
                _titleBar = string.IsNullOrEmpty(value) ? Resources.ReferenceExplorerDialogTitle : FormatTitleBarString(Resources.ReferenceExplorerDialogTitle, value);
                InvokePropertyChangedEvent(nameof(TitleBar));
            }
        }
        
        public ViewerState ViewerState
        {
            get => _viewerState;
            set
            {
                // Every command whose predicate depends on the state is refreshed here, so buttons
                // follow each state change.
                _viewerState = value;
                InvokePropertyChangedEvent(nameof(ViewerState));

                OpenCommand.UpdateCanExecute();
                CancelOpenCommand.UpdateCanExecute();
                ChangeViewCommand.UpdateCanExecute();
                ExportCommand.UpdateCanExecute();
            }
        }

        public ViewTypes SelectedView
        {
            get => _selectedView;
            set
            {
                _selectedView = value;
                InvokePropertyChangedEvent(nameof(SelectedView));
                // The view is told to switch on every set, even when the value is unchanged.
                _view.ShowView(_selectedView);
            }
        }

        public GraphLayoutOptions GraphLayoutOption
        {
            get => _graphLayoutOption;
            set
            {
                _graphLayoutOption = value;
                InvokePropertyChangedEvent(nameof(GraphLayoutOption));
                // Makes each menu item re-read IsSelected so only the new layout shows as checked.
                // This setter does not relayout the view.
                GraphLayoutMenuItems.ForEach(m => m.UpdateSelectionBinding());
            }
        }

        public bool CanOpenFromDataObject(IDataObject dataObject)
        {
            // Accepts a drop only when no load is running and exactly one path is dropped, and
            // that path contains a '.'. Dropping two files, for example, returns false.
            if (ViewerState != ViewerState.Loading)
            { 
                if (dataObject.GetDataPresent(DataFormats.FileDrop) && 
                    dataObject.GetData(DataFormats.FileDrop) is string[] droppedFile && 
                    droppedFile.Length == 1)
                {
                    return droppedFile[0].Contains(".");
                }
            }

            return false;
        }

        public void OpenFileFromDataObject(IDataObject dataObject)
        {
            // Anything that is not a non-empty string array gives a null path, which OpenFile
            // ignores.
            var droppedFile = dataObject.GetData(DataFormats.FileDrop) as string[];

            var fileName = droppedFile is { Length: > 0 } ? new FilePath(droppedFile[0]) : null;
            
            OpenFile(fileName);
        }

        private void OnOpenCommand(object commandParam)
        {
            // A null result from the file chooser is ignored by OpenFile.
            var selectedFilePath = _view.SelectFileToOpen();
            OpenFile(selectedFilePath);
        }

        private async void OpenFile(FilePath filePath)
        {
            if (filePath == null)
            { 
                return;
            }
            
            // Switching to Loading before the await disables Open and enables Cancel. The empty
            // title resets it to the plain dialog title.
            ViewerState = ViewerState.Loading;
            TitleBar = string.Empty;

            // Read on the calling thread before the work moves to the thread pool.
            var parentWindowHandle = _view.ParentWindowHandle;
            // The source is disposed when this method ends, so a cancel still running on another
            // thread may meet a disposed source; the cancel task catches that case.
            using var fileOpenTokenSource = new CancellationTokenSource();
            _fileOpenTokenSource = fileOpenTokenSource;
            var token = fileOpenTokenSource.Token;

            try
            {
                // The load runs on the thread pool, and the code after the await resumes on the
                // captured context.
                var fileGraph = await Task.Run(() => _model.LoadGraph(filePath, parentWindowHandle, token));
                // A cancel that arrives after LoadGraph returned still throws here, so the result
                // is dropped through the catch.
                token.ThrowIfCancellationRequested();

                OpenCommand.UpdateCanExecute();
                // The order matters. UpdateStatusBar also sets the title to the root name, and
                // Loaded enables export and view switching. Resetting the layout to Hierarchical
                // only updates the menu checks.
                _view.LoadNewGraph(new ReferenceGraphEditor(fileGraph));
                UpdateStatusBar(fileGraph);
                ViewerState = ViewerState.Loaded;
                GraphLayoutOption = GraphLayoutOptions.Hierarchical;
            }
            catch (Exception ex) when (ex is OperationCanceledException || ex is LocalReferenceGatheringException)
            {
                // Resets only if this load is still current. For example, if load A is cancelled
                // and load B then starts, A's late cancellation finds B's source here and leaves
                // B's state alone.
                if (_fileOpenTokenSource == fileOpenTokenSource)
                {
                    ViewerState = ViewerState.Empty;
                    TitleBar = string.Empty;
                }
            }

            // Cleared on every non-throwing exit, unless a newer load has replaced it, so a later
            // cancel finds no source. If an uncaught exception escapes, this line is skipped.
            if (_fileOpenTokenSource == fileOpenTokenSource)
            {
                _fileOpenTokenSource = null;
            }
        }

        private bool CanOpen(object commandParam) => ViewerState != ViewerState.Loading;

        private bool CanExport(object commandParam) => ViewerState == ViewerState.Loaded;

        private void OnCancelOpenCommand(object commandParam)
        {
            // Copied so the background task cancels this source even if a new load replaces the
            // field.
            var fileOpenTokenSource = _fileOpenTokenSource;
            if (fileOpenTokenSource == null)
            { 
                return;
            }

            // The UI resets at once rather than waiting for the load to notice the cancellation,
            // which also enables Open again.
            ViewerState = ViewerState.Empty;
            TitleBar = string.Empty;
            // Cancel runs on the thread pool, so callbacks registered on the token run there and
            // not on the calling thread.
            Task.Run(() =>
            {
                try
                {
                    fileOpenTokenSource.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // Ignore this exception as this most likely means the operation completed already and was disposed in between 
                    // the task being kicked off and executing this line.
                }
            });
        }

        private bool CanCancel(object commandParam) => ViewerState == ViewerState.Loading;

        private bool CanChangeView(object commandParam) => ViewerState == ViewerState.Loaded;

        /// <summary>
        /// The parameter must be a boxed ViewTypes; any other type makes the cast throw.
        /// </summary>
        private void OnChangeViewCommand(object commandParam) => SelectedView = (ViewTypes) commandParam;

        private void OnExportCommand(object commandParam)
        {
            // Export is limited to PNG. A null path from the chooser is ignored by ExportToFile.
            var filePath = _view.SelectFileToExportTo(".png", Resources.ReferenceExplorerExportPNGFileFilter);
            ExportToFile(filePath);
        }

        private void ExportToFile(FilePath filePath)
        {
            if (filePath == null)
            { 
                return;
            }
            
            _view.ExportToFile(filePath);
        }

        private static void OnHelpCommand(object commandParam)
        {
            // When LanguageCode is null, the conditional call yields null and string.Format fills
            // the placeholder with an empty string.
            System.Diagnostics.Process.Start(string.Format(CultureInfo.InvariantCulture, HelpLink, Resources.LanguageCode?.ToUpper(CultureInfo.InvariantCulture)));
        }
        private void OnZoomInCommand(object commandParam) => _view.ZoomIn();

        private void OnZoomOutCommand(object commandParam) => _view.ZoomOut();

        /// <summary>
        /// The parameter must be a boxed GraphLayoutOptions, as passed by
        /// GraphLayoutMenuItem.IsSelected.
        /// </summary>
        private bool IsGraphLayoutSelected(object option) => GraphLayoutOption == (GraphLayoutOptions) option;
        

        private void SelectGraphLayout(object option)
        {
            // The property is set first so the menu checks update, and then the view is asked to
            // lay the graph out again.
            GraphLayoutOption = (GraphLayoutOptions) option;
            _view.ChangeGraphLayout(GraphLayoutOption);
        }

        /// <summary>
        /// Counts every vertex in one pass, missing ones included, and sums all their sizes. For
        /// example, three vertices of sizes 100, 200 and 0 with one missing give files "3", a byte
        /// total formatted from 300, and missing "1".
        /// </summary>
        private void UpdateStatusBar(ILocalReferenceGraph graph)
        {
            long totalBytes = 0;
            int totalMissingRefs = 0;
            int totalFiles = 0;
            foreach (var file in graph.Vertices)
            {
                totalFiles++;
                totalBytes += file.Size;
                if (file.IsFileMissing)
                {
                    totalMissingRefs++;
                }
            }

            NumberOfFilesStatus = totalFiles.ToString(CultureInfo.InvariantCulture);
            // How the byte count is shown is left to FileSizeFormatProvider.
            TotalBytesStatus = string.Format(new FileSizeFormatProvider(), "{0}", totalBytes);
            TotalMissingRefs = totalMissingRefs.ToString(CultureInfo.InvariantCulture);
            // The root vertex's name goes through the TitleBar setter, which joins it with the
            // dialog title.
            TitleBar = graph.Root.Name;
        }

        private static string FormatStatusBarString(string title, string data)
        {
            // The label is the first format argument and the value the second, both formatted with
            // the invariant culture.
            return string.Format(CultureInfo.InvariantCulture, Resources.StatusBarPropertyFormatString, title, data);
        }

        private static string FormatTitleBarString(string title, string data)
        {
            return string.Format(CultureInfo.InvariantCulture, Resources.TitleBarPropertyFormatString, title, data);
        }
    }
}
