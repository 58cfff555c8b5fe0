/*
 * Defines how to get an edge's label text. The implementation receives a callback that returns the
 * label currently in effect.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Common.Contracts.Interfaces;

    internal interface IGraphEdgeLabelProvider
    {
        string GetLabel(ILocalFileEdge edge, Func<string> getCurrentLabel);
    }
}
