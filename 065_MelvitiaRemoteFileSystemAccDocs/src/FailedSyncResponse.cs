/*
 * Pairs the ID of a sync folder with the exception that made its sync fail.
 */
using System;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.AccDocs
{
    internal sealed record FailedSyncResponse(FileSystemId SyncFolderId, Exception Exception) : IFailedSyncResponse;
}
