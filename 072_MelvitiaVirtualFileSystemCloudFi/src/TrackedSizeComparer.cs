/*
 * Decides whether a file's size on disk agrees with the size the dispatcher tracks for it. The
 * remote tree is checked first and the local tree only as a fallback, and each tree's result is
 * logged at debug level.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using CloudFileApi;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Compares a file's reparse-point tracked size against the size seen on disk.
    /// </summary>
    internal sealed class TrackedSizeComparer : ITrackedSizeComparer
    {
        private readonly IVirtualFileSystemDispatcher _dispatcher;
        private readonly ILogger _logger;

        public TrackedSizeComparer(IVirtualFileSystemDispatcher dispatcher, ILogger logger)
        {
            _dispatcher = dispatcher;
            _logger = logger.CreateContextLogger(new[] { nameof(TrackedSizeComparer) });
        }

        /// <inheritdoc/>
        public TrackedSizeMatchResult Compare(FileSystemPath path, long diskSize, IFileSystemId expectedId)
        {
            var result = _dispatcher.GetTrackedFileInfos(path, expectedId);
            // The dispatcher may report a different resolved path, which is used only for logging.
            var resolvedPath = result.ResolvedPath ?? path;

            // Prefer the remote tree; fall back to the local tree only when the remote
            // tree's size does not match.
            var matchResult = Evaluate(resolvedPath, diskSize, "remote", result.RemoteInfo);
            // Only SizeMismatch triggers the local check, so a remote NoTrackedEntry is returned
            // as is. Example: with disk 120, remote 100 and local 120, the remote check gives
            // SizeMismatch and the local check then gives Match.
            return matchResult != TrackedSizeMatchResult.SizeMismatch
                ? matchResult
                : Evaluate(resolvedPath, diskSize, "local", result.LocalFallbackInfo);
        }

        private TrackedSizeMatchResult Evaluate(FileSystemPath loggedPath, long size, string treeName, IFileSystemObjectInformation info)
        {
            var result = TrackedSizeMatchResult.NoTrackedEntry;
            // A missing entry, or one that is not a file, counts as NoTrackedEntry rather than as
            // a mismatch.
            if (info != null && info.IsFile)
            {
                result = info.Size == size ? TrackedSizeMatchResult.Match : TrackedSizeMatchResult.SizeMismatch;
            }

            _logger.Log(LogType.Debug, "Tracked size compare for {Path} against the {TreeName} tree returned {Result}. Disk size: {DiskSize}", loggedPath, treeName, result, size);
            return result;
        }
    }
}
