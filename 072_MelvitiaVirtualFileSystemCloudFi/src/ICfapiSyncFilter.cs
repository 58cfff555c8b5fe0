using Autodesk.Common.IO;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// The host's sync filter as the Cloud Files drive sees it: which paths are kept out of sync.
    /// </summary>
    public interface ICfapiSyncFilter
    {
        /// <summary>True when the path is kept out of sync, false when it is synced, null when the filter has no answer.</summary>
        bool? AvoidSync(FileSystemPath filePath);
    }
}
