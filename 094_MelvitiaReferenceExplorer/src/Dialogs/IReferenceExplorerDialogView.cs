namespace Melvitia.ReferenceExplorer.Dialogs
{
    using Melvitia.ReferenceExplorer.Currency;
    using Interfaces;

    public interface IReferenceExplorerDialogView
    {
        /// <summary>
        /// Implementations may return null when the user cancels the file dialog.
        /// </summary>
        Autodesk.Common.IO.FilePath SelectFileToOpen();

        Autodesk.Common.IO.FilePath SelectFileToExportTo(string defaultExtension, string fileFilter);

        void ShowView(ViewTypes viewType);

        /// <summary>
        /// Replaces the shown graph with the one from the given editor.
        /// </summary>
        void LoadNewGraph(IReferenceGraphEditor editor);

        /// <summary>
        /// Changes the graph rendering style.
        /// </summary>
        /// <param name="option">The GraphLayoutOptions to dictate how the graph should be laid out.</param>
        void ChangeGraphLayout(GraphLayoutOptions option);

        /// <summary>
        /// Owner handle for dialogs such as progress and error messages.
        /// </summary>
        System.IntPtr ParentWindowHandle { get; }

        void ZoomIn();

        void ZoomOut();

        void ExportToFile(Autodesk.Common.IO.FilePath filePath);
    }
}
