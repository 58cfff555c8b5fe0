/*
 * A list view of the editor's graph. The control creates a view model and binds it through
 * DataContext. The view model copies each vertex into a ListViewControlLocalFile snapshot and
 * sorts the copies by Name. Each copy adds two display-only values: a missing-status text and the
 * directory that contains the file.
 */
using Melvitia.ReferenceExplorer.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Melvitia.ReferenceExplorer.Controls
{
    public partial class ReferenceExplorerListControl : UserControl
    {
        /// <summary>
        /// Created once in the constructor and used as the binding source for the XAML.
        /// </summary>
        private readonly ReferenceExplorerListControlViewModel _viewModel;

        public ReferenceExplorerListControl(IReferenceGraphEditor editor)
        {
            Autodesk.Extensions.Check.IsNotNull(editor, nameof(editor));

            InitializeComponent();

            _viewModel = new ReferenceExplorerListControlViewModel(editor);

            DataContext = _viewModel;
        }
    }

    /// <summary>
    /// Throws ArgumentNullException naming editor when the editor has no graph, so a list is never
    /// built without a graph.
    /// </summary>
    class ReferenceExplorerListControlViewModel
    {
        public ObservableCollection<Melvitia.Common.Contracts.Interfaces.ILocalFileVertex> Vertices { get; }

        public ReferenceExplorerListControlViewModel(IReferenceGraphEditor editor)
        {
            Autodesk.Extensions.Check.IsNotNull(editor, nameof(editor));

            if (editor.Graph == null)
            {
                throw new ArgumentNullException(nameof(editor));
            }

            // OrderBy uses the default string comparison on Name. Vertices with equal names keep
            // their graph order because OrderBy is a stable sort.
            Vertices = new ObservableCollection<Melvitia.Common.Contracts.Interfaces.ILocalFileVertex>
            (
                editor.Graph.Vertices.Select(vertex => new ListViewControlLocalFile(vertex))
                                     .OrderBy(vertex => vertex.Name)
            );
        }
    }
    /// <summary>
    /// A fixed copy of a vertex taken at construction. Later changes to the source vertex do not
    /// show in the list.
    /// </summary>
    class ListViewControlLocalFile : Melvitia.Common.Contracts.Interfaces.ILocalFileVertex
    {
        public bool IsFileMissing { get; }
        public int ReferenceCount { get; }
        public Autodesk.Common.IO.FilePath Path { get; }
        public string Name { get; }
        public string FileMissingString { get; }
        public string DirectoryName { get; }
        public long Size { get; }
        public bool IsSelectedFile { get; }

        public ListViewControlLocalFile(Melvitia.Common.Contracts.Interfaces.ILocalFileVertex localFile)
        {
            IsFileMissing = localFile.IsFileMissing;
            // Gives the missing-status resource text when the file is missing and an empty string
            // otherwise, so the list can show the text directly.
            FileMissingString = localFile.IsFileMissing ? Properties.Resources.StatusMissingText : string.Empty;
            ReferenceCount = localFile.ReferenceCount;
            Path = localFile.Path;
            Name = localFile.Name;
            Size = localFile.Size;
            IsSelectedFile = localFile.IsSelectedFile;

            // DirectoryName is worked out from the path string, so it is filled in even when the
            // file is missing.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(localFile.Path);
            DirectoryName = fileInfo.DirectoryName;
        }
    }
}
