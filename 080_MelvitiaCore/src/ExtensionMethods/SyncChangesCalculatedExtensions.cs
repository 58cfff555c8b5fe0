/*
 * Builds a new SyncChangesCalculated limited to one base path. Local and remote changes are kept
 * when their path is under the base path. Conflicts are kept only when both their local and remote
 * paths are.
 */
using System.Linq;
using Autodesk.Common.IO;
using SyncEngine.Model;

namespace Melvitia.Core.ExtensionMethods;

public static class SyncChangesCalculatedExtensions
{
    public static SyncChangesCalculated FilteredByBasePath(this SyncChangesCalculated syncChangesCalculated, RelativePath basePath)
    {
        var conflicts = syncChangesCalculated.Conflicts
            .Where(c => c.Remote.Path.IsDescendentOf(basePath) && c.Local.Path.IsDescendentOf(basePath)).ToList();
        var changesToLocal = syncChangesCalculated.ChangesToLocal
            .Where(c => c.Path.IsDescendentOf(basePath)).ToList();
        var changesToRemote = syncChangesCalculated.ChangesToRemote
            .Where(c => c.Path.IsDescendentOf(basePath)).ToList();

        // The constructor takes the remote changes before the local ones, the reverse of the order
        // they are computed above.
        return new SyncChangesCalculated(basePath, conflicts, changesToRemote, changesToLocal);
    }
}
