/*
 * Defines how to get an edge label's style from the edge alone, with no current-style callback.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    internal interface IGraphEdgeLabelStyler
    {
        ILabelStyle GetEdgeLabelStyle(ILocalFileEdge edge);
    }
}
