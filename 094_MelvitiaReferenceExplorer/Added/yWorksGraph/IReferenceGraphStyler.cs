namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System.Windows.Controls;
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    /// <summary>
    /// Gives the graph view the styles, labels and tooltips of the reference graph's files and references.
    /// </summary>
    internal interface IReferenceGraphStyler
    {
        ILabelStyle GetNodeLabelStyle(ILocalFileVertex vertex);

        INodeStyle GetNodeStyle(ILocalFileVertex vertex);

        StackPanel GetToolTipStackPanel(ILocalFileVertex vertex);

        StackPanel GetCircularEdgeToolTipStackPanel(ILocalFileEdge edge);

        IEdgeStyle GetEdgeStyle(ILocalFileEdge edge);

        IEdgeStyle GetCircularEdgeStyle(ILocalFileEdge edge);

        string GetEdgeLabel(ILocalFileEdge edge);

        string GetNodeLabel(ILocalFileVertex vertex);

        ILabelStyle GetEdgeLabelStyle(ILocalFileEdge edge);
    }
}
