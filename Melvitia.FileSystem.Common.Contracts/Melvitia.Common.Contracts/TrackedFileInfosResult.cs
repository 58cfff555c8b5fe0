using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Common.Contracts;

/// <summary>
/// What the sync store knows of a tracked file: the remote state, the local state to fall back on,
/// and the long form of the path that was looked up. Both states are null for an untracked file.
/// </summary>
public sealed class TrackedFileInfosResult
{
    public TrackedFileInfosResult(IFileSystemObjectInformation? remoteInfo, IFileSystemObjectInformation? localFallbackInfo, FileSystemPath? resolvedPath)
    {
        RemoteInfo = remoteInfo;
        LocalFallbackInfo = localFallbackInfo;
        ResolvedPath = resolvedPath;
    }

    public IFileSystemObjectInformation? RemoteInfo { get; }

    public IFileSystemObjectInformation? LocalFallbackInfo { get; }

    public FileSystemPath? ResolvedPath { get; }
}
