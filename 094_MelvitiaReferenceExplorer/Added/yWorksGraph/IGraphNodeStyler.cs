namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    using Common.Contracts.Interfaces;
    using yWorks.Graph.Styles;

    internal interface IGraphNodeStyler
    {
        /// <summary>
        /// Returns the shape style used to draw the given vertex.
        /// </summary>
        ShapeNodeStyle GetNodeStyle(ILocalFileVertex vertex);
    }
}
