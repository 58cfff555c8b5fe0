/*
 * Contract that builds reference metadata from a local file edge and a workspace path.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.RemoteFileSystem.Contracts;

public interface IFileReferenceMetaDataExtractor
{
    IFileReferenceMeta ExtractReferenceMetadata(ILocalFileEdge edge, string workspacePath);
}
