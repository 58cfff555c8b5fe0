/*
 * Defines how to get an edge's polyline style. The implementation is given the edge and a callback
 * that returns the current edge style.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System;
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    internal interface IGraphNodeEdgeStyleProvider
    {
        PolylineEdgeStyle GetEdgeStyle(ILocalFileEdge edge,
                                       Func<PolylineEdgeStyle> getCurrentEdgeStyle);
    }
}
