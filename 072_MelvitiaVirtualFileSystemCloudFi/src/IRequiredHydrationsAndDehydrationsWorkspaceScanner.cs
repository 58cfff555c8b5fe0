using System.Collections.Generic;
using System.Threading;
using Autodesk.Common.IO;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Finds the files of a workspace whose content must be downloaded (pinned) or freed (online-only).
    /// </summary>
    internal interface IRequiredHydrationsAndDehydrationsWorkspaceScanner
    {
        (IEnumerable<FilePath> toHydrate, IEnumerable<FilePath> toDehydrate) ScanForRequiredHydrationsAndDehydrations(FolderPath scanPath, CancellationToken? cancellationToken = null);
    }
}
