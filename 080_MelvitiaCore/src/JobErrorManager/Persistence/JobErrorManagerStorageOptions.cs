using System;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.Core.JobErrorManager.Persistence
{
    /// <summary>
    /// Used to setup the job error manager cache.
    /// </summary>
    public class JobErrorManagerStorageOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobErrorManagerStorageOptions"/> class.
        /// </summary>
        public JobErrorManagerStorageOptions() => DatabaseLocation = new FilePath(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Fabrikam",
            "Desktop Connector",
            "Data",
            DatabaseName));

        /// <summary>
        /// Initializes a new instance of the <see cref="JobErrorManagerStorageOptions"/> class.
        /// </summary>
        /// <param name="databaseLocation">Signs into file system details used to locate the database.</param>
        public JobErrorManagerStorageOptions(FilePath databaseLocation) => DatabaseLocation = databaseLocation;

        /// <summary>
        /// The filename for the database.
        /// </summary>
        public const string DatabaseName = "joberror-cache.db";

        /// <summary>
        /// Gets the database location.
        /// </summary>
        /// <value>
        /// The database location.
        /// </value>
        public FilePath DatabaseLocation { get; }
    }
}
