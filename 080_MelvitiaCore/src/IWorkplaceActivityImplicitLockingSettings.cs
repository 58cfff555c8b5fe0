/*
 * Implicit locking settings: a root directory and a queue delay in seconds, held as a float.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core
{
    internal interface IWorkplaceActivityImplicitLockingSettings
    {
        FolderPath RootDirectory { get; }
        float QueueDelaySeconds { get; }
    }
}
