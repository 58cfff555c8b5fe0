namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using System;
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    internal interface IGraphNodeStyleProvider
    {
        /// <summary>
        /// The callback yields the current style, which an implementation can keep or replace.
        /// </summary>
        ShapeNodeStyle GetNodeStyle(ILocalFileVertex vertex, Func<ShapeNodeStyle> getCurrentNodeStyle);
    }
}
