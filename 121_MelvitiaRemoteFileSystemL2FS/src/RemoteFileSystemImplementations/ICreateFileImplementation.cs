using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface ICreateFileImplementation
    {
        Task<SingleFileResponse> ExecuteAsync(IFileSystemId parentFolderorProjectId, FileSystemName name, FilePath tempFilePath, IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, IRequestIdBuilder requestIdBuilder, CancellationToken ct);
    }
}
