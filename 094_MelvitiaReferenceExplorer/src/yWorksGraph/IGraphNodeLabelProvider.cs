/*
 * Defines how to get a vertex's label text. The implementation receives a callback that returns
 * the label currently in effect.
 */
namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System;
    using Common.Contracts.Interfaces;

    internal interface IGraphNodeLabelProvider
    {
        string GetLabel(ILocalFileVertex vertex, Func<string> getCurrentLabel);
    }
}
