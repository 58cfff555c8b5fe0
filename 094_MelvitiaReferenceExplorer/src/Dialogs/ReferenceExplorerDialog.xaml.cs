/*
 * Hosts the reference explorer window and switches its content among list, tree and graph
 * controls, each built lazily over the current graph editor and cached until a new graph is
 * loaded. A view model created here drives the window through the view interface: the window shows
 * the file open and save dialogs through the injected presenters, passes dropped data to the view
 * model, and sends zoom, export and layout requests to the graph control. Until LoadNewGraph has
 * supplied an editor, ShowView checks the chosen button but sets the content to null.
 */
using System.Linq;
using System.Windows;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Common.Exceptions;
using Melvitia.ReferenceExplorer.Currency;
using Melvitia.ReferenceExplorer.Interfaces;

namespace Melvitia.ReferenceExplorer.Dialogs
{
    public partial class ReferenceExplorerDialog : Window, IReferenceExplorerDialogView
    {
        private readonly IReferenceGathererModel _model;
        private readonly ReferenceExplorerDialogViewModel _viewModel;
        private readonly IInteractive _interactiveHandler;
        private readonly IFileDialogPresenters _fileDialogPresenters;

        private IReferenceGraphEditor? _graphEditor;
        private Controls.ReferenceExplorerListControl? _listControl;
        private Controls.ReferenceExplorerTreeControl? _treeControl;
        private Controls.ReferenceExplorerGraphControl? _graphControl;

        /// <summary>
        /// Zoom and export go through this accessor rather than checking for a missing graph
        /// control, so they rely on the graph view having been shown since the last LoadNewGraph.
        /// </summary>
        private Controls.ReferenceExplorerGraphControl GraphControl =>
            this._graphControl.GetNonNullOrThrow(nameof(this._graphControl));

        public ReferenceExplorerDialog(
            IReferenceGathererModel model,
            IInteractive interactiveHandler,
            IFileDialogPresenters fileDialogPresenters)
        {
            Check.IsNotNull(model, nameof(model));
            Check.IsNotNull(interactiveHandler, nameof(interactiveHandler));
            Check.IsNotNull(fileDialogPresenters, nameof(fileDialogPresenters));

            _model = model;
            _interactiveHandler = interactiveHandler;

            InitializeComponent();
            // The view model gets this window as its view, and becoming the DataContext lets the
            // XAML bindings reach its properties.
            _viewModel = new ReferenceExplorerDialogViewModel(_model, this);
            this.DataContext = _viewModel;
            this._fileDialogPresenters = fileDialogPresenters;
        }

        public void ShowView(ViewTypes viewType)
        {
            if (viewType == ViewTypes.ListView)
            {
                // The ??= reuses a cached control. With no editor loaded, the result stays null,
                // so showing the list view before any graph leaves the content area empty.
                this._listControl ??= this._graphEditor != null ? new Controls.ReferenceExplorerListControl(this._graphEditor) : null;
                this.listViewButton.IsChecked = true;
                this.contentSwitcher.Content = this._listControl;
            }
            else if (viewType == ViewTypes.TreeView)
            {
                this._treeControl ??=
                    this._graphEditor != null ? new Controls.ReferenceExplorerTreeControl(this._graphEditor) : null;
                this.treeViewButton.IsChecked = true;
                this.contentSwitcher.Content = this._treeControl;
            }
            else if (viewType == ViewTypes.GraphView)
            {
                this._graphControl ??=
                    this._graphEditor != null ? new Controls.ReferenceExplorerGraphControl(this._graphEditor, GraphLayoutOptions.Hierarchical) : null;
                this.graphViewButton.IsChecked = true;
                this.contentSwitcher.Content = this._graphControl;
            }
        }

        public void LoadNewGraph(IReferenceGraphEditor editor)
        {
            // The cached controls are cleared so that the following ShowView builds fresh ones
            // over the new editor instead of showing the previous graph.
            this._listControl = null;
            this._treeControl = null;
            this._graphControl = null;
            this._graphEditor = editor;
            ShowView(this._viewModel.SelectedView);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            // The effect stays None unless the view model accepts the dragged data, and marking
            // the event handled stops further routing.
            e.Effects = DragDropEffects.None;
            if (this._viewModel.CanOpenFromDataObject(e.Data))
            {
                e.Effects = DragDropEffects.Copy;
            }

            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            this._viewModel.OpenFileFromDataObject(e.Data);
            e.Handled = true;
        }

        FilePath? IReferenceExplorerDialogView.SelectFileToOpen()
        {
            // The model's filters are joined with '|', the separator the file dialog filter syntax
            // uses between entries.
            var fileFilter = string.Join("|", this._model.FileFilters);

            var result = this._fileDialogPresenters.ShowOpenFileDialog(
                multiselect: false,
                checkFileExists: true,
                filter: fileFilter);

            // A null result, for example from a cancelled dialog, yields null. Because multiselect
            // is off, First picks the only selected file.
            return result?.First();
        }

        FilePath? IReferenceExplorerDialogView.SelectFileToExportTo(string defaultExtension, string fileFilter)
        {
            return this._fileDialogPresenters.ShowSaveFileDialog(defaultExtension, fileFilter);
        }

        void IReferenceExplorerDialogView.ZoomIn()
        {
            GraphControl.ZoomIn();
        }

        void IReferenceExplorerDialogView.ZoomOut()
        {
            GraphControl.ZoomOut();
        }

        void IReferenceExplorerDialogView.ExportToFile(FilePath filePath)
        {
            GraphControl.ExportToFile(filePath, this._interactiveHandler);
        }

        void IReferenceExplorerDialogView.ChangeGraphLayout(GraphLayoutOptions option)
        {
            // A layout change made before the graph view exists is dropped rather than stored.
            if (this._graphControl == null)
            {
                return;
            }

            this._graphControl.Layout = option;
        }

        public nint ParentWindowHandle
        {
            get
            {
                // This returns zero until the window's native handle has been created.
                return new System.Windows.Interop.WindowInteropHelper(this).Handle;
            }
        }
    }
}
