/*
 * Defines how to get a vertex's default label style from the vertex alone.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    internal interface IGraphNodeLabelStyler
    {
        DefaultLabelStyle GetNodeLabelStyle(ILocalFileVertex vertex);
    }
}
