using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.ReferenceExplorer.yWorksGraph
{
    interface IGraphNodeLabeler
    {
        /// <summary>
        /// Returns the display text for the given vertex.
        /// </summary>
        string GetLabel(ILocalFileVertex vertex);
    }
}
