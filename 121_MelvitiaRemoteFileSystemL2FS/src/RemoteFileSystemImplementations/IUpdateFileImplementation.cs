using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IUpdateFileImplementation
    {
        Task<SingleFileResponse> ExecuteAsync(IFileSystemId fileSystemId, FilePath tempFilePath, System.Collections.Generic.IEnumerable<Contracts.IFileSystemReference> referencedFileIds, System.Collections.Generic.IEnumerable<Contracts.IFileSystemReference> circularReferenceParentFileIds, IRequestIdBuilder requestIdBuilder, CancellationToken ct);
    }
}
