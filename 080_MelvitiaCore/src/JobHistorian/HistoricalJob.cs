/*
 * Immutable record of one completed job: its family, type, identifiers, title, description, path,
 * completion time and drive type. The three constructors chain into the full one, so omitted
 * arguments are filled in with DefaultDriveType and then with the current local time.
 */
using System;
using Autodesk.Common.IO;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.JobHistorian
{
    internal class HistoricalJob : IHistoricalJob
    {
        /// <summary>
        /// Drive type recorded when a caller does not supply one.
        /// </summary>
        public const string DefaultDriveType = "Autodesk.DataSourceType.BIMDocs";

        public HistoricalJob(JobFamily family, JobType type, Guid uniqueId, JobValueId valueId, string title,
            string description, FileSystemPath path, DateTime completedDateTime, string driveType)
        {
            Family = family;
            Type = type;
            UniqueId = uniqueId;
            ValueId = valueId;
            Title = title;
            Description = description;
            Path = path;
            CompletedDateTime = completedDateTime;
            DriveType = driveType;
        }

        public HistoricalJob(JobFamily family, JobType type, Guid uniqueId, JobValueId valueId, string title,
            string description, FileSystemPath path, DateTime completedDateTime) :
            this(family, type, uniqueId, valueId, title, description, path, completedDateTime, DefaultDriveType)
        {
            DriveType = DefaultDriveType;
        }

        public HistoricalJob(JobFamily family, JobType type, Guid uniqueId,
            JobValueId valueId, string title, string description, FileSystemPath path) :
            this(family, type, uniqueId, valueId, title, description, path, DateTime.Now)
        {
            Path = path;
        }

        public Guid UniqueId { get; }
        public JobValueId ValueId { get; }
        public JobFamily Family { get; }
        public JobType Type { get; }
        public string Title { get; }
        public string Description { get; }
        public DateTime CompletedDateTime { get; }
        public FileSystemPath Path { get; }
        public string DriveType { get; }
    }
}
