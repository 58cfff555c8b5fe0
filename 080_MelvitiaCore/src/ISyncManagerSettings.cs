/*
 * Extends the remote file system settings with per-file delta transfer support and a toggle for
 * project selection with search.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core
{
    internal interface ISyncManagerSettings : IRemoteFileSystemSettings
    {
        bool SupportsDeltaTransfer(FilePath filePath);
        bool EnableProjectSelectionWithSearch { get; }
    }
}
