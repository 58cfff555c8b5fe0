/*
 * Decides from a path whether syncing should be avoided; unlike ISyncFilter, the answer is never
 * undecided.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core.Filter
{
    /// <summary>
    /// IFilenameSyncFilter
    /// </summary>
    internal interface IFilenameSyncFilter
    {
        bool AvoidSync(FileSystemPath path);
    }
}
