using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Represents a Job type and the drive it belongs to
    /// </summary>
    public sealed class DriveJobFamily
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveJobFamily"/> class.
        /// </summary>
        public DriveJobFamily(JobFamily family, string driveType)
        {
            Family = family;
            DriveType = driveType;
        }

        /// <summary>
        /// An empty drive type acts as a wildcard that matches any drive.
        /// </summary>
        public static readonly string AllDrives = string.Empty;

        public JobFamily Family { get; }

        public string DriveType { get; }

        public bool IsSameJobFamily(JobFamily inputFamily, string inputDriveType)
        {
            // The family must always match; the drive types match if they are equal or either side
            // is the wildcard.
            return Family == inputFamily && (DriveType == AllDrives || inputDriveType == AllDrives || DriveType == inputDriveType);
        }
    }
}
