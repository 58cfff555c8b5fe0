/*
 * Holds a drive's identity, paths and property settings, read from its virtual file system
 * configuration.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.VirtualFileSystem.Contracts;
using System;


namespace Melvitia.Core.Drive
{
    internal class DriveSettings : IDriveSettings
    {
        #region Constructor
        /// <summary>
        /// Each value is read from the configuration once, here. The properties have no setters, so
        /// values reassigned on the configuration later are not seen through this instance.
        /// </summary>
        public DriveSettings(IVirtualFileSystemConfiguration config, IDriveAdditionalPropertySettings additionalPropertySettings)
        {
            Check.IsNotNull(config, nameof(config));
            Check.IsNotNull(additionalPropertySettings, nameof(additionalPropertySettings));

            Id = config.DriveId;
            DriveType = config.DriveType;
            Name = config.DisplayName;
            ImmutableUniqueId = config.ImmutableUniqueId;
            WorkspaceLocation = config.WorkspaceLocation;
            IconPath = config.DriveIconPath;

            // Merges the drive's additional properties with the core set, so callers get both
            // through one object.
            PropertySettings = new DriveCompletePropertySettings(additionalPropertySettings);
        }
        #endregion

        #region IDriveSettings members
        public string DriveType { get; }
        public Guid Id { get; }
        public string Name { get; }
        public string ImmutableUniqueId { get; }
        public FolderPath WorkspaceLocation { get; }
        public FilePath IconPath { get; }
        public IDrivePropertySettings PropertySettings { get; }
        #endregion
    }
}
