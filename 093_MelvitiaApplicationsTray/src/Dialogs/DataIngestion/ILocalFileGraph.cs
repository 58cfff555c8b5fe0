using Autodesk.Common.IO;
using System.Collections.Generic;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    /// <summary>
    /// The graph may have cycles. It is not a tree.
    /// </summary>
    internal interface ILocalFileGraph : IReadOnlyLocalFileGraph
    {
        /// <summary>
        /// Swaps oldVertex and what it reaches for newVertex and its graph; rootVertices bound the
        /// replaced part, which matters because of cycles.
        /// </summary>
        void ReplaceSubGraphFromVertex(IEnumerable<FilePath> rootVertices, FilePath oldVertex, FilePath newVertex, IReadOnlyLocalFileGraph newVertexGraph);
        /// <summary>
        /// Marks a file Missing or Resolved, for example after the user finds a new reference.
        /// </summary>
        void SetVertexStatus(FilePath vertex, VertexStatus status);
    }
}
