/*
 * Groups the per-drive services that the server, folders and thumbnails share: the host
 * application, drive identity, workspace folder, property and command mappers, thumbnail cache and
 * logger. The constructor rejects a null host application, property mapper, thumbnail cache or
 * workspace location. It does not check the drive name, command mapper or logger, and the logger
 * defaults to null. All properties are get-only, so one context stays fixed for the server's
 * lifetime.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.Shell.Interfaces;

namespace Melvitia.ShellBoost
{
    internal class ShellServerApplicationContext
    {
        public ShellServerApplicationContext(IShellHostApplication hostApplication,
            System.Guid hostDriveId,
            string hostDriveName,
            FolderPath workspaceLocation,
            IShellPropertyMapper propertyMapper,
            ShellCommandMapper commandMapper,
            IShellThumbnailCache thumbnailCache,
            ILogger logger = null)
        {
            Check.IsNotNull(hostApplication, "hostApplication");
            Check.IsNotNull(propertyMapper, "propertyMapper");
            Check.IsNotNull(thumbnailCache, "thumbnailCache");
            Check.IsNotNull(workspaceLocation, "workspaceLocation");

            HostApplication = hostApplication;
            HostDriveId = hostDriveId;
            HostDriveName = hostDriveName;
            WorkspaceLocation = workspaceLocation;
            PropertyMapper = propertyMapper;
            CommandMapper = commandMapper;
            ThumbnailCache = thumbnailCache;
            Logger = logger;
        }

        public IShellHostApplication HostApplication { get; }

        public System.Guid HostDriveId { get; }

        public string HostDriveName { get; }

        public FolderPath WorkspaceLocation { get; }

        public IShellPropertyMapper PropertyMapper { get; }

        public ShellCommandMapper CommandMapper { get; }

        public IShellThumbnailCache ThumbnailCache { get; }

        public ILogger Logger { get; }
    }
}
