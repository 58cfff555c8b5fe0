/*
 * Creates a remote file by uploading a local temporary file and wrapping the resulting sync item
 * in a single-file response. ExecuteAsync first resolves the project for the parent id from the
 * project-info cache. It then passes that project, the name, the temp path and both reference
 * lists to the upload service. Finally it hands the uploaded item, the parent id and the project's
 * id to the currency factory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Common.IO;
using Autodesk.HttpClient.L2FS;
using Autodesk.HttpClient.L2FS.Responses.Entities;

using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Melvitia.RemoteFileSystem.L2FS;
using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations;

using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;

#pragma warning disable SA1600  // Elements must be documented

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    // Implementation of CreateAsync for L2FS
    internal class CreateFileImplementation : ICreateFileImplementation
    {
        private IProjectInfoCacheReader projectInfoCache;
        private IL2FSFileUpload         l2FSfileUpload;
        private IRemoteFileSystemCurrencyFactory factory;

        public CreateFileImplementation(IProjectInfoCacheReader projectInfoCache, IL2FSFileUpload l2FSfileUpload, IRemoteFileSystemCurrencyFactory factory)
        {
            this.projectInfoCache = projectInfoCache;
            this.l2FSfileUpload = l2FSfileUpload;
            this.factory = factory;
        }

        public async Task<SingleFileResponse> ExecuteAsync(IFileSystemId parentFolderorProjectId, FileSystemName name, FilePath tempFilePath, IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, IRequestIdBuilder requestIdBuilder, CancellationToken ct)
        {
            // The project is looked up by the parent id itself, so the parent must already be
            // known to the cache before a file can be created under it.
            IProjectInfo projectInfo = this.projectInfoCache.Get(parentFolderorProjectId);

            // The second argument is passed as null, and the reference lists are forwarded
            // unchanged. ConfigureAwait(false) lets the rest of the method run without the
            // caller's synchronization context.
            FileSyncItem item = await this.l2FSfileUpload
                .UploadFileAsync(projectInfo, null, name, parentFolderorProjectId, tempFilePath, referencedFileIds, circularReferenceParentFileIds, requestIdBuilder, ct)
                .ConfigureAwait(false);

            // The project id comes from the project info resolved above, so the remote file is
            // tied to the same project the upload used.
            return new SingleFileResponse(this.factory.CreateRemoteFile(item, parentFolderorProjectId, projectInfo.ProjectId));
        }
    }
}
