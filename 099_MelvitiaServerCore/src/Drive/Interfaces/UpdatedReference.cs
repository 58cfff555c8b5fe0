/*
 * Immutable pair of a reference id and a relative file path, which Drive converts to the
 * provider's host-view type before fixing references.
 */
namespace Melvitia.Server.Core.Drive.Interfaces
{
    using Autodesk.Common.IO;

    internal class UpdatedReference
    {
        public UpdatedReference(string referenceId, FileRelativePath path)
        {
            ReferenceId = referenceId;
            RelativePath = path;
        }

        public string ReferenceId { get; }
        public FileRelativePath RelativePath { get; }
    }
}
