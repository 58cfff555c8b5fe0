/*
 * Defines how to get a vertex's label style. The implementation is given the vertex and a callback
 * that returns the current default label style.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System;
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    internal interface IGraphNodeLabelStyleProvider
    {
        DefaultLabelStyle GetNodeLabelStyle(ILocalFileVertex vertex,
                                            Func<DefaultLabelStyle> getCurrentLabelStyle);
    }
}
