using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.VirtualFileSystem.Contracts;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core
{
    /// <summary>
    /// Responsible for querying the given path for extended information, which will include file lock information.
    /// With this information, we will try to update the file's lock icon such that it matches the lock icon within LifeCycle. 
    /// </summary>
    internal sealed class WorkspaceActivityImplicitLockingIconEnforcer : IWorkspaceActivityImplicitLockingIconEnforcer
    {
        private readonly IFileSystem _fileSystem;
        private readonly IMountedDrive _drive;
        private readonly IWriteOnlyCustomPropertyManager _propertyManager;
        private readonly ILogger _logger;

        public WorkspaceActivityImplicitLockingIconEnforcer(IFileSystem fileSystem, IMountedDrive drive, IWriteOnlyCustomPropertyManager propertyManager, ILogger logger)
        {
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(propertyManager, nameof(propertyManager));
            Check.IsNotNull(logger, nameof(logger));
            _fileSystem = fileSystem;
            _drive = drive;
            _propertyManager = propertyManager;
            _logger = logger.CreateContextLogger("WorkspaceActivityImplicitLockingIconEnforcer");
        }

        public async Task EnforceLockIconIfNeededAsync(IWorkspaceActivityHint hint)
        {
            // Only Locked and Updated events can change the lock state shown in the icon; others
            // are skipped.
            if (hint.EventType != WorkspaceActivityEventType.Locked && hint.EventType != WorkspaceActivityEventType.Updated)
            {
                return;
            }

            var fileExists = _fileSystem.FileExists(hint.Path);

            // We need to ignore the lock icon enforcement for items that don't exist.
            if (!fileExists)
            {
                return;
            }

            // Extended info is requested for a single path and looked up by the same path key; a
            // missing entry is logged and the icon left unchanged.
            var extendedInfos = _drive.GetFileSystemExtendedInfos(new[] { hint.Path });
            var tryGetExtendedInfo = extendedInfos.TryGetValue(hint.Path, out var extendedInfo);

            if (!tryGetExtendedInfo)
            {
                _logger.Log(LogType.Warn, "Failed to enforce lock icon for path {path}; could not retrieve existing info",
                            hint.Path.Value);
                return;
            }

            // Writes the lock state reported by the drive, so the icon follows the drive's record
            // rather than the event type.
            await _propertyManager.SetLockStatusPropertyAsync(hint.Path, extendedInfo.FileLockInformation).ConfigureAwait(false);
        }
    }
}
