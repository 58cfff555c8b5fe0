using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Utilities.Collections;
using System.Collections.Generic;

namespace Melvitia.Core.Drive
{
    /// <summary>
    /// Provides info on all known drives.
    /// </summary>
    public interface IDriveSettingsProvider
    {
        /// <summary>
        /// Get a collection of drives which have been defined by configuration
        /// along with any user definitions which override or invalidate those definitions.
        /// </summary>
        /// <returns>A collection of drives and settings.</returns>
        IReadOnlyCollection<IDriveSettings> GetAllDriveSettings();

        /// <summary>
        /// Get the drive settings for the given drive type.
        /// </summary>
        /// <param name="driveType"></param>
        /// <returns></returns>
        IDriveSettings FindDriveSettingsByDriveType(string driveType);
    }
}
