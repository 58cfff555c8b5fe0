/*
 * A WPF control that draws a reference graph with the yWorks graph library and offers zooming,
 * re-layout and PNG export. It does not draw anything when it is constructed. Its Loaded handler
 * builds the drawn graph once from the editor's graph: vertices, normal edges and removed edges,
 * each styled through the styler. It then sizes nodes and labels and applies an instant hierarchic
 * layout. After that, setting Layout re-arranges the same graph with an animated morph, and
 * tooltips are resolved per item from the data attached to each node or edge.
 */
namespace Melvitia.ReferenceExplorer.Controls
{
    using Currency;
    using Interfaces;
    using yWorksGraph;
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Security;
    using Melvitia.Common.Contracts.Interfaces;

    /// <summary>
    /// A visualization of a graph that the ReferenceExplorer uses to represent referenced files.
    /// </summary>
    public sealed partial class ReferenceExplorerGraphControl : UserControl
    {
        /// <summary>
        /// Source of the vertices, edges and removed edges. It is read through LocalReferenceGraph
        /// both when building the graph and when classifying edges for tooltips.
        /// </summary>
        private readonly IReferenceGraphEditor _editor;
        private readonly IReferenceGraphStyler _styler;
        /// <summary>
        /// Only remembers the last requested option. The constructor stores it without applying it,
        /// and the first drawing always uses the hierarchic layout in the Loaded handler.
        /// </summary>
        private GraphLayoutOptions _layout;

        /// <summary>
        /// Public entry point that supplies a new ReferenceGraphStyler, so callers only provide the
        /// editor and a layout option.
        /// </summary>
        public ReferenceExplorerGraphControl(IReferenceGraphEditor editor, GraphLayoutOptions layout)
            : this(editor, layout, new ReferenceGraphStyler())
        { }

        /// <summary>
        /// Private overload through which the styler is supplied. editor and styler are checked for
        /// null. layout is an enum and is not checked.
        /// </summary>
        private ReferenceExplorerGraphControl(IReferenceGraphEditor editor,
                                         GraphLayoutOptions layout,
                                         IReferenceGraphStyler styler)
        {
            Autodesk.Extensions.Check.IsNotNull(editor, nameof(editor));
            Autodesk.Extensions.Check.IsNotNull(styler, nameof(styler));

            InitializeComponent();

            _editor = editor;
            _layout = layout;
            _styler = styler;

            // Building waits for Loaded because the graph, label sizes and view fitting need the
            // control to be part of the visual tree.
            Loaded += ReferenceExplorerGraphControl_Loaded;
        }

        /// <summary>
        /// Gets or sets the desired <see cref="GraphLayoutOptions"/> to lay out the reference graph
        /// </summary>
        /// <value>
        /// The current layout of the graph.
        /// </value>
        public GraphLayoutOptions Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                _layout = value;
                // Any value other than Organic, Hierarchical, Orthogonal or Circular makes
                // SetLayout throw ArgumentOutOfRangeException.
                SetLayout(_layout);
            }
        }

        public void ZoomIn()
        {
            // Steps by 0.2 and is capped at MaximumZoom. For example, if MaximumZoom were 4 and
            // the zoom were 3.9, the result is 4 and not 4.1.
            graphControl.Zoom = Math.Min(graphControl.Zoom + 0.2,
                                         graphControl.MaximumZoom);
        }

        public void ZoomOut()
        {
            // Steps down by 0.2 and is floored at MinimumZoom, mirroring ZoomIn.
            graphControl.Zoom = Math.Max(graphControl.Zoom - 0.2,
                                         graphControl.MinimumZoom);
        }

        /// <summary>
        /// Writes the current graph content as a PNG image. FileMode.Create overwrites an existing
        /// file. The listed failures are reported to the user through interactiveHandler instead of
        /// being thrown.
        /// </summary>
        public void ExportToFile(Autodesk.Common.IO.FilePath filePath, Melvitia.Common.Contracts.Interfaces.IInteractive interactiveHandler)
        {
            void ShowErrorDialog(string specificErrorMessage)
            {
                // IntPtr.Zero is passed as the owner window handle, and the dialog offers no
                // cancel option.
                interactiveHandler.ShowMessage(IntPtr.Zero,
                                               Properties.Resources.ReferenceExplorerExportDialogErrorTitle,
                                               specificErrorMessage,
                                               allowCancel: false,
                                               iconOption: Melvitia.Common.Contracts.Currency.IconOption.InformationMessage);
            }

            // Renders the whole ContentRect at scale 1, not just the visible viewport, with a
            // 24-unit margin on each side.
            var exporter = new yWorks.Controls.PixelImageExporter(new yWorks.Controls.ContextConfigurator(graphControl.ContentRect, scale: 1)
            {
                Margins = new yWorks.Geometry.InsetsD(24)
            })
            {
                Background = Brushes.AliceBlue
            };

            // Export the image into a stream
            try
            {
                // The FileSystemPath class has an implicit operator, so it converts this to a string
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
                {
                    exporter.Export(graphControl, fileStream, "image/png");
                }
            }
            catch (DirectoryNotFoundException)
            {
                // The more specific IOException subclasses are caught before IOException so that
                // each one gets its own message.
                ShowErrorDialog(Properties.Resources.ReferenceExplorerExportDialogDirectoryNotFoundError);
            }
            catch (PathTooLongException)
            {
                ShowErrorDialog(Properties.Resources.ReferenceExplorerExportDialogPathTooLongError);
            }
            catch (IOException)
            {
                // Catches any other IOException that is not one of the two subclasses above.
                ShowErrorDialog(Properties.Resources.ReferenceExplorerExportDialogMemoryError);
            }
            catch (SecurityException)
            {
                ShowErrorDialog(Properties.Resources.ReferenceExplorerExportDialogPermissionError);
            }
        }


        private void SetLayout(GraphLayoutOptions option)
        {
            yWorks.Layout.ILayoutAlgorithm layout;
            // Stays null for every option except Hierarchical, which is the only case that
            // supplies layout data.
            yWorks.Layout.LayoutData layoutData = null;

            switch (option)
            {
                case GraphLayoutOptions.Organic:
                    layout = GetOrganicLayout();

                    break;

                case GraphLayoutOptions.Hierarchical:
                    layout = GetHierarchicLayout();

                    layoutData = GetHierarchicLayoutData();

                    break;

                case GraphLayoutOptions.Orthogonal:
                    layout = GetOrthogonalLayout();

                    break;

                case GraphLayoutOptions.Circular:
                    layout = GetCircularLayout();

                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(option));
            }

            // Animates from the current positions to the new layout over 500 ms.
            graphControl.MorphLayout(layout, TimeSpan.FromMilliseconds(500), layoutData);
        }

        private Melvitia.Common.Contracts.Interfaces.ILocalReferenceGraph LocalReferenceGraph => _editor.Graph;

        /// <summary>
        /// An edge counts as circular when it is one of the graph's RemovedEdges, so membership
        /// follows the edge type's equality.
        /// </summary>
        private bool IsCircularReferenceEdge(Melvitia.Common.Contracts.Interfaces.ILocalFileEdge edge)
        {
            return LocalReferenceGraph.RemovedEdges.Contains(edge);
        }

        private void ReferenceExplorerGraphControl_Loaded(object sender, RoutedEventArgs e)
        {
            yWorks.Graph.IGraph yWorksGraph = graphControl.Graph;

            // Loaded can fire again when the control is re-attached. An existing set of nodes
            // means the graph was already built, so it is not built a second time.
            if (yWorksGraph.Nodes.Any())
            {
                return;
            }

            var builder = new yWorks.Graph.DataBinding.GraphBuilder(yWorksGraph);

            // Nodes are keyed by file path. The edge sources below resolve their endpoints through
            // the same Parent.Path and Child.Path keys.
            var nodesSource = builder.CreateNodesSource(LocalReferenceGraph.Vertices,
                                                        nodeDataItem => nodeDataItem.Path);

            var edgesSource = builder.CreateEdgesSource(LocalReferenceGraph.Edges,
                                                        edgeDataItem => edgeDataItem.Parent.Path,
                                                        edgeDataItem => edgeDataItem.Child.Path);

            // Removed edges become ordinary drawn edges from a separate source so they can get the
            // circular edge style.
            var removedEdgesSource = builder.CreateEdgesSource(LocalReferenceGraph.RemovedEdges,
                                                        edgeDataItem => edgeDataItem.Parent.Path,
                                                        edgeDataItem => edgeDataItem.Child.Path);

            nodesSource.NodeCreator.StyleProvider = _styler.GetNodeStyle;

            var nodeLabelCreator = nodesSource.NodeCreator.CreateLabelBinding(_styler.GetNodeLabel);
            var edgeLabelCreator = edgesSource.EdgeCreator.CreateLabelBinding(_styler.GetEdgeLabel);
            // Removed edges use the same label text and label style as normal edges; only the edge
            // style differs.
            var circEedgeLabelCreator = removedEdgesSource.EdgeCreator.CreateLabelBinding(_styler.GetEdgeLabel);

            nodeLabelCreator.StyleProvider = _styler.GetNodeLabelStyle;
            edgesSource.EdgeCreator.StyleProvider = _styler.GetEdgeStyle;
            removedEdgesSource.EdgeCreator.StyleProvider = _styler.GetCircularEdgeStyle;
            edgeLabelCreator.StyleProvider = _styler.GetEdgeLabelStyle;
            circEedgeLabelCreator.StyleProvider = _styler.GetEdgeLabelStyle;

            // Creates every node, edge and label from the sources configured above.
            builder.BuildGraph();

            // Adjust label size after the nodes were created to get correct label size calculations
            foreach (var node in yWorksGraph.Nodes)
            {
                yWorks.Graph.ILabel firstLabel = node.Labels.FirstOrDefault();

                if (firstLabel != null)
                {
                    // Resizes the node around its existing center to fit its first label with
                    // padding. For example, a 100×16 label gives a node 120 wide and 28 tall.
                    // Nodes without labels keep their size.
                    yWorksGraph.SetNodeLayout(node, yWorks.Geometry.RectD.FromCenter(yWorks.Geometry.RectangleExtensions.GetCenter(node.Layout),
                                                                                     new yWorks.Geometry.SizeD(firstLabel.PreferredSize.Width + 20,
                                                                                                               firstLabel.PreferredSize.Height + 12)));
                }
            }
            // Adjust edge label size
            foreach (var edge in yWorksGraph.Edges)
            {
                yWorks.Graph.ILabel firstLabel = edge.Labels.FirstOrDefault();
                if (firstLabel != null)
                {
                    // Pads the first edge label by 8 in width and 1 in height, so a 40×14 label
                    // becomes 48×15. This gives the integrated edge labeling room around the text.
                    yWorksGraph.SetLabelPreferredSize(firstLabel,
                                                      new yWorks.Geometry.SizeD(firstLabel.PreferredSize.Width + 8,
                                                                                firstLabel.PreferredSize.Height + 1));
                }
            }

            // The layout runs after the sizing so that the hierarchic layout spaces the enlarged
            // nodes and labels. It applies immediately, without animation.
            yWorksGraph.ApplyLayout(GetHierarchicLayout(), GetHierarchicLayoutData());

            graphControl.Graph = builder.Graph;
            // Fits the view to the bounds after the layout has run.
            graphControl.FitGraphBounds();

            // A read-only viewer input mode. Tooltips are requested for nodes, edges and ports,
            // but the handler below only fills them for nodes and circular edges.
            yWorks.Controls.Input.GraphViewerInputMode inputMode = new yWorks.Controls.Input.GraphViewerInputMode()
            {
                ToolTipItems = yWorks.Graph.GraphItemTypes.Node
                             | yWorks.Graph.GraphItemTypes.Edge
                             | yWorks.Graph.GraphItemTypes.Port
            };

            inputMode.QueryItemToolTip += GraphViewerInputMode_QueryItemToolTip;

            graphControl.InputMode = inputMode;

            // Draws bridges where edges cross other edges, using the graph as the source of
            // obstacles.
            var bridgeManager = new yWorks.Controls.BridgeManager();
            bridgeManager.CanvasControl = graphControl;

            bridgeManager.AddObstacleProvider(new yWorks.Controls.GraphObstacleProvider());
        }

        private void GraphViewerInputMode_QueryItemToolTip(object sender,
                   yWorks.Controls.Input.QueryItemToolTipEventArgs<yWorks.Graph.IModelItem> queryItemToolTipEventArgs)
        {
            // Leaves a tooltip alone if another handler has already supplied it.
            if (queryItemToolTipEventArgs.Handled)
            {
                return;
            }

            if (queryItemToolTipEventArgs.Item is yWorks.Graph.INode node)
            {
                queryItemToolTipEventArgs.Handled = HandleNodeToolTip(queryItemToolTipEventArgs, node);
            }
            else if (queryItemToolTipEventArgs.Item is yWorks.Graph.IEdge edge)
            {
                queryItemToolTipEventArgs.Handled = HandleEdgeToolTip(queryItemToolTipEventArgs, edge);
            }
        }

        private bool HandleEdgeToolTip(yWorks.Controls.Input.QueryItemToolTipEventArgs<yWorks.Graph.IModelItem> queryItemToolTipEventArgs,
            yWorks.Graph.IEdge edge)
        {
            // Only circular edges get a tooltip. Other edges return false, which leaves the event
            // unhandled.
            if (edge.Tag is Melvitia.Common.Contracts.Interfaces.ILocalFileEdge localFileEdge && IsCircularReferenceEdge(localFileEdge))
            {
                StackPanel toolTipStackPanel = _styler.GetCircularEdgeToolTipStackPanel(localFileEdge);

                queryItemToolTipEventArgs.ToolTip = toolTipStackPanel;

                return true;
            }

            return false;
        }

        private bool HandleNodeToolTip(yWorks.Controls.Input.QueryItemToolTipEventArgs<yWorks.Graph.IModelItem> queryItemToolTipEventArgs,
            yWorks.Graph.INode node)
        {
            // The node's Tag holds the vertex it was built from, and every such node gets the
            // styler's tooltip panel.
            if (node.Tag is Melvitia.Common.Contracts.Interfaces.ILocalFileVertex localFileVertex)
            {
                queryItemToolTipEventArgs.ToolTip = _styler.GetToolTipStackPanel(localFileVertex);

                return true;
            }

            return false;
        }

        /// <summary>
        /// A new instance is created on each call. It uses 30 units between nodes and a minimum
        /// edge length of 30. Edges that point against the layer direction are routed as back
        /// loops, and both node and edge labels are taken into account.
        /// </summary>
        private yWorks.Layout.ILayoutAlgorithm GetHierarchicLayout()
        {
            return new yWorks.Layout.Hierarchic.HierarchicLayout
            {
                NodeToNodeDistance = 30,
                BackLoopRouting = true,
                EdgeLayoutDescriptor =
                {
                    MinimumLength = 30
                },
                IntegratedEdgeLabeling = true,
                ConsiderNodeLabels = true
            };
        }

        /// <summary>
        /// Empty hierarchic layout data. Both ApplyLayout and MorphLayout accept it.
        /// </summary>
        private static yWorks.Layout.LayoutData GetHierarchicLayoutData()
        {
            return new yWorks.Layout.Hierarchic.HierarchicLayoutData();
        }

        /// <summary>
        /// Orthogonal layout that reserves space for both node labels and edge labels.
        /// </summary>
        private yWorks.Layout.ILayoutAlgorithm GetOrthogonalLayout()
        {
            return new yWorks.Layout.Orthogonal.OrthogonalLayout
            {
                ConsiderNodeLabels = true,
                IntegratedEdgeLabeling = true
            };
        }
    }
}
