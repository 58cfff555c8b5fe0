namespace Melvitia.ReferenceExplorer.Controls
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic; 
    using System.Linq;
    using System.Windows;    
    using System.Windows.Controls;
    using Melvitia.ReferenceExplorer.Interfaces;
    using Autodesk.Common.IO;
    using Autodesk.Algorithms.Graphs;

    /// <summary>
    /// A user control that builds an explorer tree-style control based on a given reference graph.
    /// </summary>
    public partial class ReferenceExplorerTreeControl : UserControl
    {
        public ReferenceExplorerTreeControl(IReferenceGraphEditor editor)
        {
            Autodesk.Extensions.Check.IsNotNull(editor, nameof(editor));

            InitializeComponent();

            DataContext = new ReferenceExplorerTreeControlViewModel(editor);
        }
    }

    /// <summary>
    /// A view model that supplies data to <see cref="ReferenceExplorerTreeControl"/>.
    /// </summary>
    class ReferenceExplorerTreeControlViewModel
    {
        public IEnumerable<TreeItem> Items { get; private set; }

        public ReferenceExplorerTreeControlViewModel(IReferenceGraphEditor editor)
        {
            // A graph without a root has nothing to show at the top of the tree, so it is rejected
            // like a null editor.
            if (editor?.Graph?.Root == null)
            {
                throw new System.ArgumentNullException(nameof(editor));
            }

            // Build the tree view graph with the same topology as the local one.
            Graph<TreeItem> treeView = new Graph<TreeItem>();

            TreeItem rootTreeItem = new TreeItem(editor.Graph.Root);
            // The root is added separately; if it is also among the vertices, TreeItem equality by
            // path means the graph may treat them as one vertex.
            treeView.AddVertex(rootTreeItem);

            Dictionary<Common.Contracts.Interfaces.ILocalFileVertex,TreeItem> localToTreeItemVertexMap = new Dictionary<Common.Contracts.Interfaces.ILocalFileVertex, TreeItem>();
            foreach (Common.Contracts.Interfaces.ILocalFileVertex vertex in editor.Graph.Vertices)
            {
                TreeItem item = new TreeItem(vertex);
                treeView.AddVertex(item);
                localToTreeItemVertexMap.Add(vertex, item);
            }

            foreach(var edge in editor.Graph.Edges)
            {
                // Both endpoints must appear in Vertices, or the dictionary lookup throws
                // KeyNotFoundException.
                var parent = localToTreeItemVertexMap[edge.Parent];
                var child = localToTreeItemVertexMap[edge.Child];
                treeView.AddEdge(parent, child);
            }

            foreach(TreeItem vertex in treeView.GetVertices())
            {
                // GetChildren may return null for a leaf, so an empty sequence is used instead.
                var children = new List<TreeItem>(treeView.GetChildren(vertex) ?? Enumerable.Empty<TreeItem>());

                // Circular references were removed from Edges, so they are appended here as leaf
                // items that do not expand further.
                var missingEdges = editor.Graph.RemovedEdges.Where(e => e.Parent.Path.Equals(new FilePath(vertex.Path)));

                children.AddRange(missingEdges.Select(e => new TreeItem(e.Child)));

                vertex.Items = children;
            }

            // The tree shows a single top-level entry: the root, with everything else reached
            // through Items.
            Items = new TreeItem[] { rootTreeItem };
        }
    }

    /// <summary>
    /// A wrapper class to help the <see cref="ReferenceExplorerTreeControl"/> to plot a tree-style list of references.
    /// </summary>
    class TreeItem
    {
        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Gets the full path.
        /// </summary>
        public string Path { get; }
        /// <summary>
        /// Gets a value indicating whether the file is missing.
        /// </summary>
        public bool IsFileMissing { get; }
        /// <summary>
        /// Gets a reference to all the child references. These would be displayed 
        /// as the items that belong to the current node on the UI.
        /// </summary>
        public IEnumerable<TreeItem> Items { get; internal set; }

        /// <summary>
        /// Initializes new instance of <see cref="TreeItem"/>
        /// </summary>
        /// <param name="file">Local representation of referenced file.</param>
        public TreeItem(Common.Contracts.Interfaces.ILocalFileVertex file)
        {
            Name = file.Name;
            Path = file.Path;
            IsFileMissing = file.IsFileMissing;
            Items = Enumerable.Empty<TreeItem>();
        }

        /// <summary>
        /// Overrides Equals
        /// </summary>
        /// <param name="obj">Other obj</param>
        /// <returns>True only if paths are equal</returns>
        public override bool Equals(object obj)
        {
            // Paths compare without regard to case, so differently cased paths count as the same
            // file.
            return obj is TreeItem other && other.Path.Equals(this.Path, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Overrides GetHashCode
        /// </summary>
        /// <returns>Hashcode based on path</returns>
        public override int GetHashCode()
        {
            // The lowered invariant form keeps the hash consistent with the case-insensitive
            // Equals.
            return this.Path.ToLower(System.Globalization.CultureInfo.InvariantCulture).GetHashCode();
        }
    }
}
