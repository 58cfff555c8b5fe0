using Autodesk.Common.IO;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// ISyncFilter
    /// </summary>
    public interface ISyncFilter
    {
        /// <summary>
        /// Determines if a given file should be avoided from the sync process.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>true if sync should be avoided, false if file should be synced, and null if not stated specifically.</returns>
        bool? AvoidSync(FileSystemPath filePath);
    }
}
