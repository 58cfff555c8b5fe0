/*
 * Walks a folder tree depth-first and sorts its files into two lists: files to hydrate and files
 * to dehydrate. The choice rests on each file's attribute bits: pinned plus recall-on-data-access
 * means hydrate, and unpinned without recall means dehydrate if the sync filter allows it.
 * Cancellation is checked as each entry is read. When cancelled, the walk stops quietly and the
 * lists collected so far are returned, so callers get a partial result and no exception.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.VirtualFileSystem.Contracts;
using CloudFileApi;
using Melvitia.Common.Utilities.ExtensionMethods;
using Vanara.PInvoke;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <inheritdoc />
    internal class RequiredHydrationsAndDehydrationsWorkspaceScanner : IRequiredHydrationsAndDehydrationsWorkspaceScanner
    {
        private const uint FileAttributePinned = 0x00080000;
        private const uint FileAttributeUnpinned = 0x00100000;
        private const uint FileAttributeRecallOnDataAccess = 0x00400000;
        /// <summary>
        /// Both bits must be set, so an attribute value of 0x00480000 matches, while 0x00080000
        /// (pinned only) does not.
        /// </summary>
        private const uint RequiresHydrationAttributes = FileAttributePinned | FileAttributeRecallOnDataAccess;

        private readonly IKernel32 _kernel32;
        private readonly ICfapiSyncFilter _cfapiSyncFilter;

        public RequiredHydrationsAndDehydrationsWorkspaceScanner(IKernel32 kernel32, ICfapiSyncFilter cfapiSyncFilter)
        {
            Check.IsNotNull(kernel32, nameof(kernel32));
            Check.IsNotNull(cfapiSyncFilter, nameof(cfapiSyncFilter));

            _kernel32 = kernel32;
            _cfapiSyncFilter = cfapiSyncFilter;
        }

        /// <inheritdoc />
        public (IEnumerable<FilePath> toHydrate, IEnumerable<FilePath> toDehydrate) ScanForRequiredHydrationsAndDehydrations(FolderPath scanPath, CancellationToken? cancellationToken = null)
        {
            var filesToHydrate = new List<string>();
            var filesToDehydrate = new List<string>();
            // The walk works on the extended form of the path, so the returned FilePath values
            // carry that form as well.
            var extendedScanPath = scanPath.GetExtendedPath()!;

            Collect(extendedScanPath, filesToHydrate, filesToDehydrate);

            // ToArray copies the results now, so callers never see the working lists.
            return (
                filesToHydrate.Select(x => new FilePath(x)).ToArray(),
                filesToDehydrate.Select(x => new FilePath(x)).ToArray());

            // Recursive local function that captures cancellationToken. On cancellation it returns
            // only from its current folder, and each parent loop then checks the token again
            // before the next entry.
            void Collect(string path, ICollection<string> filesToHydrate, ICollection<string> filesToDehydrate)
            {
                // A folder path with trailing whitespace is skipped along with its whole subtree.
                if (path.HasTrailingWhitespace())
                    return;

                // The "*" pattern lists every entry. The using statement closes the search handle
                // on every return, including the early return on cancellation.
                using var handle = _kernel32!.FindFirstFileEx(
                    Path.Combine(path, "*"),
                    Kernel32.FINDEX_INFO_LEVELS.FindExInfoBasic,
                    out var findData,
                    Kernel32.FINDEX_SEARCH_OPS.FindExSearchNameMatch);

                // If the search can't be opened, this subtree adds nothing and no error reaches
                // the caller.
                if (handle.IsNull || handle.IsInvalid)
                    return;

                do
                {
                    if (cancellationToken is { IsCancellationRequested: true })
                        return;

                    // Cast to uint so the bit tests below line up with the uint constants.
                    var attributes = (uint)findData.dwFileAttributes;
                    var name = findData.cFileName;

                    if (name.HasTrailingWhitespace())
                        continue;

                    if (findData.dwFileAttributes.HasFlag(FileAttributes.Directory))
                    {
                        // Skipping "." and ".." prevents endless recursion into the same or parent
                        // folder.
                        if (name is not "." and not "..")
                            Collect(Path.Combine(path, name), filesToHydrate, filesToDehydrate);
                    }
                    else if ((attributes & RequiresHydrationAttributes) == RequiresHydrationAttributes)
                    {
                        var filePath = Path.Combine(path, name);

                        filesToHydrate.Add(filePath);
                    }
                    else if ((attributes & FileAttributeUnpinned) != 0
                                && (attributes & FileAttributeRecallOnDataAccess) == 0)
                    {
                        // Unpinned files without the RecallOnDataAccess attribute still hold their contents locally
                        // https://learn.microsoft.com/en-us/windows/win32/fileio/file-attribute-constants

                        var filePath = Path.Combine(path, name);

                        var shouldSync = _cfapiSyncFilter.AvoidSync(new FileSystemPath(filePath));
                        // Only a definite false adds the file; a null result leaves the file out
                        // of both lists.
                        if (shouldSync.HasValue && !shouldSync.Value)
                        {
                            filesToDehydrate.Add(filePath);
                        }
                    }
                }
                while (_kernel32.FindNextFile(handle, out findData));
            }
        }
    }
}
