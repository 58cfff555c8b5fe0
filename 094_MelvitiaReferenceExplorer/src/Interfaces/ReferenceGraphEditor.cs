using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.ReferenceExplorer.Interfaces
{
    /// <summary>
    /// Object that allows the user to edit an ILocalReferenceGraph.
    /// </summary>
    public class ReferenceGraphEditor : IReferenceGraphEditor
    {

        /// <summary>
        /// Creates a ReferenceGraphEditor using the given graph.
        /// </summary>
        /// <param name="graph">The graph to use.</param>
        public ReferenceGraphEditor(ILocalReferenceGraph graph)
        {
            // Stores the graph as given; a null graph is not rejected here, so callers must pass
            // one if list, tree or graph views are to be built from it.
            Graph = graph;
        }

        /// <summary>
        /// Gets the graph.
        /// </summary>
        /// <value>The graph.</value>
        public ILocalReferenceGraph Graph { get; }
    }
}
