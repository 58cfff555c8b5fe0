/*
 * Holds where the job-history database lives and how long entries are kept. The shorter
 * constructors default to a file under the user's local application data folder and to a 24-hour
 * retention.
 */
using System;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.Core.JobHistorian.Persistence
{
    public class JobHistorianStorageOptions
    {
        public const string DatabaseName = "jobhistory-cache.db";

        public JobHistorianStorageOptions() :
            this(_defaultFilePath, TimeSpan.FromHours(24))
        {
        }

        public JobHistorianStorageOptions(TimeSpan retentionDuration) :
            this(_defaultFilePath, retentionDuration)
        {
        }

        public JobHistorianStorageOptions(FilePath databaseLocation) :
            this(databaseLocation, TimeSpan.FromHours(24))
        {
        }

        public JobHistorianStorageOptions(FilePath databaseLocation, TimeSpan retentionDuration)
        {
            DatabaseLocation = databaseLocation;
            RetentionDuration = retentionDuration;
        }

        public FilePath DatabaseLocation { get; }

        public TimeSpan RetentionDuration { get; }

        /// <summary>
        /// Being static, this path is built once, before any constructor reads it; DatabaseName
        /// supplies the file name at the end of the path.
        /// </summary>
        private static readonly FilePath _defaultFilePath =
            new FilePath(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                , "Contoso"
                , "Desktop Connector", "Data", DatabaseName));
    }
}
