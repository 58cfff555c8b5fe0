/*
 * Decides whether a file's last write time on disk agrees with the time the dispatcher tracks for
 * it. The remote tree is checked first and the local tree only when the remote time differs, and
 * each result is logged at debug level.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using CloudFileApi;
using System;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Compares a file's reparse-point tracked LastWriteTime against the timestamp seen on
    /// disk.
    /// </summary>
    internal sealed class TrackedTimestampComparer : ITrackedTimestampComparer
    {
        private readonly IVirtualFileSystemDispatcher _dispatcher;
        private readonly ILogger _logger;

        public TrackedTimestampComparer(IVirtualFileSystemDispatcher dispatcher, ILogger logger)
        {
            _dispatcher = dispatcher;
            _logger = logger.CreateContextLogger(new[] { nameof(TrackedTimestampComparer) });
        }

        /// <inheritdoc/>
        public TrackedTimestampMatchResult Compare(FileSystemPath path, DateTime diskLastWriteUtc, IFileSystemId expectedId)
        {
            // The disk timestamp is passed to the dispatcher as well as being used in the
            // comparison below.
            var result = _dispatcher.GetTrackedFileInfosForTimestampComparison(path, diskLastWriteUtc, expectedId);
            var resolvedPath = result.ResolvedPath ?? path;

            // Prefer the remote tree; fall back to the local tree only when the remote
            // tree's timestamp does not match.
            var matchResult = Evaluate(resolvedPath, diskLastWriteUtc, "remote", result.RemoteInfo);
            // A remote NoTrackedEntry or Match is returned without looking at the local tree.
            return matchResult != TrackedTimestampMatchResult.TimestampMismatch
                ? matchResult
                : Evaluate(resolvedPath, diskLastWriteUtc, "local", result.LocalFallbackInfo);
        }

        private TrackedTimestampMatchResult Evaluate(FileSystemPath loggedPath, DateTime diskUtc, string treeName, IFileSystemObjectInformation info)
        {
            var result = TrackedTimestampMatchResult.NoTrackedEntry;
            if (info != null && info.IsFile)
            {
                // This is exact equality at tick precision. DateTime equality ignores Kind, so the
                // caller must pass a UTC value. A disk time truncated to whole seconds also
                // differs from a tracked time that has fractional ticks.
                result = info.ModifiedAt.UtcDateTime == diskUtc
                    ? TrackedTimestampMatchResult.Match
                    : TrackedTimestampMatchResult.TimestampMismatch;
            }

            _logger.Log(LogType.Debug, "Tracked timestamp compare for {Path} against the {TreeName} tree returned {Result}. Disk last write: {DiskLastWriteUtc}", loggedPath, treeName, result, diskUtc);
            return result;
        }
    }
}
