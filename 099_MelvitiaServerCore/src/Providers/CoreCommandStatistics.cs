/*
 * Counts files, bytes to transfer, levels, failures and skipped files for a command run. Copy
 * overwrites every counter with the values from another instance.
 */
using Autodesk.Extensions;

namespace Melvitia.Server.Core.Providers
{
    internal class CoreCommandStatistics
    {
        public int TotalNumberOfFiles { get; set; }

        public long TotalNumberOfBytesToTransfer { get; set; }

        public int TotalNumberOfLevels { get; set; }

        public int TotalNumberOfFailures { get; set; }

        public int TotalNumberOfSkippedFiles { get; set; }

        /// <summary>
        /// Used by derived results to carry counters over from another result. The source must not
        /// be null, and the counters are replaced, not added.
        /// </summary>
        public void Copy(CoreCommandStatistics source)
        {
            Check.IsNotNull(source, "source");
            TotalNumberOfBytesToTransfer = source.TotalNumberOfBytesToTransfer;
            TotalNumberOfFailures = source.TotalNumberOfFailures;
            TotalNumberOfFiles = source.TotalNumberOfFiles;
            TotalNumberOfLevels = source.TotalNumberOfLevels;
            TotalNumberOfSkippedFiles = source.TotalNumberOfSkippedFiles;
        }
    }
}
