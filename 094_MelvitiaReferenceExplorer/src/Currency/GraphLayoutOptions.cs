namespace Melvitia.ReferenceExplorer.Currency
{
    /// <summary>
    ///     Layout options for the reference graph.
    /// </summary>
    public enum GraphLayoutOptions
    {
        /// <summary>
        ///     Organic layout, where the nodes are considered a system of
        ///     particles and repulsive and attractive forces act on them.
        /// </summary>
        Organic = 0,
        /// <summary>
        ///     A layout that arranges the vertices in the form of layers.
        /// </summary>
        Hierarchical = 1,
        /// <summary>
        ///     A layout that arranges the vertices as nodes of a tree.
        /// </summary>
        // Currently not in use.
        Tree = 2,
        /// <summary>
        ///     A layout that arranges the vertices orthogonally and connects
        ///     them with orthogonal lines.
        /// </summary>
        Orthogonal = 3,
        /// <summary>
        ///     A layout that arranges the vertices on the periphery of a single
        ///     or multiple circles.
        /// </summary>
        Circular = 4,
        /// <summary>
        ///     A layout that arranges the vertices on concentric circles around one
        ///     or more centers.
        /// </summary>
        // Currently not in use.
        Radial = 5,
        /// <summary>
        ///     A layout that arranges connected nodes in a circular sequence.
        /// </summary>
        // Currently not in use.
        Series = 6,
        /// <summary>
        ///     A layout that arranges circular sequences ( <see cref="Series"/>) into trees.
        /// </summary>
        // Currently not in use.
        Partial = 7,
        /// <summary>
        ///     Arranges a vertex and its element in a hierarchy approximately
        ///     circularly around this vertex.
        /// </summary>
        // Currently not in use.
        Family = 8,
    }
}
