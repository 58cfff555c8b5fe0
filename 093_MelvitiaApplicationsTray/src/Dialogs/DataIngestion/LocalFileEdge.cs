/*
 * Graph edge from a parent file to a child file that also carries a reference id and a
 * needs-fixing flag; a null path or id fails the checks.
 */
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.IO;
using Autodesk.Extensions;
namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class LocalFileEdge : Edge<FilePath>
    {
        public LocalFileEdge(FilePath parentPath, FilePath childPath, string referenceId, bool referenceNeedsFixing)
            : base(parentPath, childPath)
        {
            Check.IsNotNull(parentPath, nameof(parentPath));
            Check.IsNotNull(childPath, nameof(childPath));
            Check.IsNotNull(referenceId, nameof(referenceId));
            // Tag points back at this edge, so graph queries can cast it back to LocalFileEdge.
            Tag = this;
            ReferenceId = referenceId;
            ReferenceNeedsFixing = referenceNeedsFixing;
        }
        public string ReferenceId { get; }
        public bool ReferenceNeedsFixing { get; }
    }
}
