/*
 * Decides whether a sync diff record touches a path that still awaits a scan caused by user
 * activity. The record's relative path, and for a move its previous path as well, is joined to the
 * subscription root. The result is looked up in the tracker's set of changed paths. The options
 * object can switch the whole check off.
 */
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using SyncEngine.Model;

namespace Melvitia.Core
{
    internal sealed class ScanningDiffRecordFilter : IScanningDiffRecordFilter
    {
        private readonly IScanningDiffRecordFilterOptions _options;
        private readonly IPathsRequiringScanTracker _scanTracker;

        public ScanningDiffRecordFilter(IScanningDiffRecordFilterOptions options, IPathsRequiringScanTracker scanTracker)
        {
            Check.IsNotNull(options, nameof(options));
            Check.IsNotNull(scanTracker, nameof(scanTracker));

            _options = options;
            _scanTracker = scanTracker;
        }

        /// <inheritdoc />
        public bool CheckDiffRecordHasPendingScan(DiffRecord record, FileSystemPath subscriptionRoot)
        {
            bool CheckRelativePathHasPendingScan(RelativePath relativePath)
            {
                FileSystemPath fullPath = System.IO.Path.Combine((string)subscriptionRoot, (string)relativePath).ToFileSystemPath();
                return _scanTracker.ChangedPathsFromUserActivity.Contains(fullPath);
            }

            // With filtering disabled no record counts as pending, whatever the tracker holds.
            if (!_options.EnableFiltering)
            {
                return false;
            }

            // A move is pending if either its old or its new location is pending. The old path is
            // checked first, and the new path is only checked when the old one is not pending.
            if (record is DiffRecord.Move move && CheckRelativePathHasPendingScan(move.PrevPath))
            {
                return true;
            }
            return CheckRelativePathHasPendingScan(record.Path);
        }
    }
}
