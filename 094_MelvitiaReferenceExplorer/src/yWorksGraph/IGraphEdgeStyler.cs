/*
 * Defines how to map an edge to a polyline edge style, based only on the edge.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    internal interface IGraphEdgeStyler
    {
        PolylineEdgeStyle GetEdgeStyle(ILocalFileEdge edge);
    }
}
