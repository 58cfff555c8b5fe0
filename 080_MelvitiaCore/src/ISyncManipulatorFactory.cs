/*
 * Builds a sync manipulator for one subscription from the root folder, subscription path, sync
 * store, local actions and logger.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using SyncEngine;

namespace Melvitia.Core
{
    internal interface ISyncManipulatorFactory
    {
        ISyncManipulator Create(FileSystemPath rootFolderPath, IFolderRelativePath subscriptionPath, ISyncStore syncStore, ISyncLocalActions syncLocalActions, ILogger logger);
    }
}
