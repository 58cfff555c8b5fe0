using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>Uploads a new file, or a new version of a file, with its references.</summary>
    internal interface IL2FSFileUpload
    {
        Task<FileSyncItem> UploadFileAsync(
            IProjectInfo projectInfo,
            SyncItem? syncItem,
            FileSystemName? name,
            IFileSystemId? parentIdOrFileId,
            FilePath tempFilePath,
            IEnumerable<IFileSystemReference>? referencedFileIds,
            IEnumerable<IFileSystemReference>? circularReferenceParentFileIds,
            IRequestIdBuilder requestIdBuilder,
            CancellationToken ct);
    }
}
