using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Melvitia.Server.Core.UnitTests.Tools")]
[assembly: InternalsVisibleTo("Melvitia.Server.Core.UnitTests.Tools.Notifiers")]
[assembly: InternalsVisibleTo("Melvitia.Server.Core.UnitTests.Drive")]
[assembly: InternalsVisibleTo("Melvitia.Server.Core.UnitTests.Drive.External")]

namespace Melvitia.Server.Core.Drive.Interfaces
{
    /// <summary>
    /// This looks up drives by id and re-raises the drives' item added or updated notifications as
    /// a single event.
    /// </summary>
    internal interface IDriveManager
    {
        /// <summary>
        /// Gets raised when an item gets added or updated.
        /// </summary>
        event EventHandler<AddOrUpdateEventArgs> ItemAddedOrUpdated;

        /// <summary>
        /// Gets the drive with the given id.
        /// </summary>
        /// <param name="driveId">The Id of the drive.</param>
        /// <returns>
        /// The IDrive.
        /// </returns>
        IDrive GetDrive(Guid driveId);
    }
}
