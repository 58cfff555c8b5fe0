/*
 * Defines how to get an edge label's style. The implementation is given the edge and a callback
 * that returns the current label style.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    internal interface IGraphEdgeLabelStyleProvider
    {
        ILabelStyle GetEdgeLabelStyle(ILocalFileEdge edge, Func<ILabelStyle> getCurrentEdgeLabelStyle);
    }
}
