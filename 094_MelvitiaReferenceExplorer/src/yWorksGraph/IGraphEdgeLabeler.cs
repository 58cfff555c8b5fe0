/*
 * Defines how to get an edge's label text from the edge alone.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    interface IGraphEdgeLabeler
    {
        string GetLabel(ILocalFileEdge edge);
    }
}
