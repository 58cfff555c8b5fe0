/*
 * Supplies implicit-locking settings: the root folder is read once from the drive settings at
 * construction, and the queue delay is a fixed 0.3 seconds.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Core
{
    internal sealed class WorkplaceActivityImplicitLockingSettings : IWorkplaceActivityImplicitLockingSettings
    {
        public WorkplaceActivityImplicitLockingSettings(IDriveSettings driveSettings)
        {
            Check.IsNotNull(driveSettings, nameof(driveSettings));

            this.RootDirectory = driveSettings.WorkspaceLocation;
        }

        public FolderPath RootDirectory { get; }

        public float QueueDelaySeconds => 0.3f;
    }
}
