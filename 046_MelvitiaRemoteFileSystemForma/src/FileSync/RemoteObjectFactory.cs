/*
 * Turns remote service document and folder responses into the sync layer's remote file and folder
 * objects. CreateRemoteFile and CreateRemoteFolder first screen out responses they cannot place in
 * the tree and return null for them. For the rest they build ids, parent ids, timestamps and a
 * case-insensitive property dictionary. Files go through GenerateFileFromVersion, which derives
 * lock and compliance state. The static value helpers pair each stored property value with an
 * optional display string. The only instance state is the logger and the naming-standard settings,
 * both fixed at construction.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Display;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Melvitia.RemoteFileSystem.Forma.Properties;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    /// <summary>
    /// Stateless apart from its two readonly fields, so one instance can serve any number of
    /// projects and users.
    /// </summary>
    internal sealed class RemoteObjectFactory : IRemoteObjectFactory
    {
        private readonly ILogger _logger;
        private readonly INamingStandardSettings _namingStandardSettings;

        public RemoteObjectFactory(
            ILogger logger,
            INamingStandardSettings namingStandardSettings)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(namingStandardSettings, nameof(namingStandardSettings));

            // Log lines from this class go through a logger tagged with the "RemoteObjectFactory"
            // context.
            this._logger = logger.CreateContextLogger("RemoteObjectFactory");
            this._namingStandardSettings = namingStandardSettings;
        }

        public IRemoteFile CreateRemoteFile(
            IDocumentResponse doc,
            string projectId,
            string userId,
            string rootFolderUniqueId)
        {
            // A null doc is rejected by Check.IsNotNull, while a doc lacking a parent folder or
            // included version yields null below instead.
            Check.IsNotNull(doc, nameof(doc));

            if (doc.ParentFolderUrn == null || doc.IncludedVersion == null)
            {
                // Missing parent folder Urn or version. Cannot construct a valid file system object, so skip it.
                return null;
            }

            // Only the tip version URN goes through GetNonNullOrThrow here; storage URN and name
            // fall back to empty strings.
            var tipVersionUrn = ExceptionUtils.GetNonNullOrThrow(doc.TipVersionUrn, nameof(doc.TipVersionUrn), nameof(this.CreateRemoteFile));

            // The id passed on uses the caller's rootFolderUniqueId string as the hub id.
            // GenerateFileFromVersion keeps only its UniqueId and rebuilds the metadata.
            var fileUniqueId = new FileSystemId(
                new SyncObjectId(doc.Urn),
                MetaData.CreateFileMetaData(
                    hubId: rootFolderUniqueId,
                    projectId: projectId,
                    parentFolderUrn: doc.ParentFolderUrn,
                    storageUrn: doc.IncludedVersion.StorageUrn ?? string.Empty,
                    name: doc.IncludedVersion.Name ?? string.Empty,
                    versionUrn: tipVersionUrn));

            // Lock state is decided here from the reservation owner. A reserved doc whose
            // ReservedBy matches userId regardless of letter case becomes LockedBySelf, and every
            // other reservation becomes LockedByOtherUser.
            var lockStatus = FileLockStatus.None;
            if (doc.Reserved)
            {
                lockStatus = string.Equals(userId, doc.ReservedBy, StringComparison.OrdinalIgnoreCase) ? FileLockStatus.LockedBySelf : FileLockStatus.LockedByOtherUser;
            }

            return GenerateFileFromVersion(fileUniqueId, projectId, userId, rootFolderUniqueId, doc, lockStatus);
        }

        public IRemoteFolder CreateRemoteFolder(IFolderResponse folder, string parentUrn, string projectId, string userId, string rootFolderId, FileSystemId rootFolderUniqueId)
        {
            Check.IsNotNull(folder, nameof(folder));

            // A folder with no parent URN or no name is dropped by returning null, so callers must
            // be ready to skip null results.
            if (parentUrn == null || folder.Name == null)
            {
                // System is generating out tenant level folders.
                // Return null in this case, as we do not want to sync them.
                return null;
            }

            // Folder ids carry only hub and project metadata, unlike file ids, which also carry
            // parent, storage, name and version.
            var remoteFolderUniqueId = new FileSystemId(
                new SyncObjectId(folder.Urn),
                MetaData.CreateFolderMetaData(hubId: rootFolderId, projectId: projectId));

            // Read once so that a folder missing both timestamps gets the same local-time value
            // for created and modified.
            var now = DateTimeOffset.Now;
            // For the root folder the parent is the caller's root id as given, so parentUrn is
            // used only for the Forma_ParentId property.
            var parentFolderId = folder.IsRoot
                ? rootFolderUniqueId
                : new FileSystemId(
                    new SyncObjectId(parentUrn),
                    MetaData.CreateFolderMetaData(hubId: rootFolderId, projectId: projectId));

            // RoundtripKind keeps any offset written in the string; a null or empty string falls
            // back to now instead of reaching Parse.
            var createdAt = string.IsNullOrEmpty(folder.CreatedAt)
                ? now
                : DateTimeOffset.Parse(folder.CreatedAt, null, System.Globalization.DateTimeStyles.RoundtripKind);
            var updatedAt = string.IsNullOrEmpty(folder.UpdatedAt)
                ? now
                : DateTimeOffset.Parse(folder.UpdatedAt, null, System.Globalization.DateTimeStyles.RoundtripKind);

            // Keys compare case-insensitively; the initializer adds each entry with Add, while the
            // optional entries below use the indexer.
            var properties = new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase)
            {
                { PropertyNames.CloudCreatedAt, new FileSystemPropertyValue(createdAt) },
                { PropertyNames.CloudLastModifiedAt, new FileSystemPropertyValue(updatedAt) },
                { PropertyNames.Forma_ItemId, new FileSystemPropertyValue(folder.Urn.ToString()) },
                { PropertyNames.Forma_HubId, new FileSystemPropertyValue(rootFolderId) },
                { PropertyNames.Forma_ProjectId, new FileSystemPropertyValue(projectId) },
                { PropertyNames.Forma_ParentId, new FileSystemPropertyValue(parentUrn) },
            };

            if (!string.IsNullOrEmpty(folder.CreatedByName))
            {
                properties[PropertyNames.AuthorProperty] = AuthorValue(folder.CreatedByName);
            }

            var description = folder.Description;
            if (!string.IsNullOrEmpty(description))
            {
                properties[PropertyNames.Forma_Description] = new FileSystemPropertyValue(description);
            }

            // When naming standards are disabled every folder gets FolderNamingStandard.Empty;
            // when enabled a folder with no standards gets an empty array rather than null.
            IFolderNamingStandard namingStandard = this._namingStandardSettings.IsNamingStandardEnabled
                ? new FolderNamingStandard(folder.NamingStandards ?? Array.Empty<NamingStandard>())
                : FolderNamingStandard.Empty;

            // Folders are never hidden and get delete, create-child and write-properties
            // capabilities.
            return new RemoteFolder(
                id: remoteFolderUniqueId,
                parentId: parentFolderId,
                name: new FileSystemName(folder.Name),
                createdAt: createdAt,
                modifiedAt: updatedAt,
                hidden: false,
                capabilities: RemoteFileCapabilities.DeleteFolder | RemoteFileCapabilities.CreateChildFolder | RemoteFileCapabilities.WriteProperties,
                properties: properties,
                namingStandard: namingStandard);
        }

        /// <summary>
        /// Called only from CreateRemoteFile after its null screening, so the checks below
        /// re-validate the same fields and add one on version.Urn.
        /// </summary>
        private RemoteFile GenerateFileFromVersion(FileSystemId originalFileId, string projectId, string userId, string rootFolderId, IDocumentResponse doc, FileLockStatus lockStatus)
        {
            var version = ExceptionUtils.GetNonNullOrThrow(doc.IncludedVersion, nameof(doc.IncludedVersion), nameof(this.GenerateFileFromVersion));
            var parentFolderUrn = ExceptionUtils.GetNonNullOrThrow(doc.ParentFolderUrn, nameof(doc.ParentFolderUrn), nameof(this.GenerateFileFromVersion));
            var versionUrn = ExceptionUtils.GetNonNullOrThrow(version.Urn, nameof(version.Urn), nameof(this.GenerateFileFromVersion));

            // Rebuilds the id from the included version's storage and name, keeping the caller's
            // doc.TipVersionUrn as the tip version even when the included version is older. Only
            // the unique id is kept from originalFileId.
            var fileUniqueId = new FileSystemId(
                originalFileId.UniqueId,
                MetaData.CreateFileMetaData(
                    hubId: rootFolderId,
                    projectId: projectId,
                    parentFolderUrn: parentFolderUrn,
                    storageUrn: version.StorageUrn ?? string.Empty,
                    name: version.Name ?? string.Empty,
                    versionUrn: doc.TipVersionUrn));

            var parentFolderId = new FileSystemId(
                new SyncObjectId(parentFolderUrn),
                MetaData.CreateFolderMetaData(
                    hubId: rootFolderId,
                    projectId: projectId));

            // Created and modified times are normalised to UTC DateTime values, while lockedOn
            // stays a DateTimeOffset for FileLockInformation.
            var createdOn = DateTimeOffset.Parse(doc.CreatedAt, null, System.Globalization.DateTimeStyles.RoundtripKind).UtcDateTime;
            var lastModifiedOn = DateTimeOffset.Parse(version.UpdatedAt, null, System.Globalization.DateTimeStyles.RoundtripKind).UtcDateTime;
            // With no reservation time lockedOn is DateTimeOffset.MinValue, which is also what
            // FileLockInformation receives for unreserved files.
            var lockedOn = !string.IsNullOrEmpty(doc.ReservedAt) ? DateTimeOffset.Parse(doc.ReservedAt, null, System.Globalization.DateTimeStyles.RoundtripKind) : DateTimeOffset.MinValue;

            // Numeric and boolean properties store the raw value and a separate display string; a
            // missing revision stores 0 as the version number.
            var properties = new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase)
            {
                { PropertyNames.VersionLabelProperty, VersionValue(doc.IncludedVersion?.Revision) },
                { PropertyNames.SizeProperty, FileSizeValue(doc.IncludedVersion?.StorageSize) },
                { PropertyNames.AuthorProperty, AuthorValue(doc.CreatedByName) },
                { PropertyNames.CloudCreatedAt, new FileSystemPropertyValue(createdOn) },
                { PropertyNames.CloudLastModifiedAt, new FileSystemPropertyValue(lastModifiedOn) },
                { PropertyNames.Forma_HubId, new FileSystemPropertyValue(rootFolderId) },
                { PropertyNames.Forma_ProjectId, new FileSystemPropertyValue(projectId) },
                { PropertyNames.Forma_ParentId, new FileSystemPropertyValue(doc.ParentFolderUrn ?? string.Empty) },
                { PropertyNames.Forma_ItemId, new FileSystemPropertyValue(doc.Urn) },
                { PropertyNames.Forma_VersionId, new FileSystemPropertyValue(doc.IncludedVersion?.Urn ?? string.Empty) },
                { PropertyNames.Forma_VersionNumber, new FileSystemPropertyValue(doc.IncludedVersion?.Revision ?? default) },
                { PropertyNames.ConformingStatus, ConformingStatusValue(doc.IncludedVersion?.ConformingStatus) },
                { PropertyNames.LockStatusProperty, LockStatusValue(doc.Reserved) },
                { PropertyNames.IsLockedProperty, LockedValue(doc.Reserved) },
                { PropertyNames.UpdatedByProperty, new FileSystemPropertyValue(doc.UpdatedByName ?? string.Empty, doc.UpdatedByName) },
            };

            var description = doc.Description;
            if (!string.IsNullOrEmpty(description))
            {
                properties[PropertyNames.Forma_Description] = new FileSystemPropertyValue(description);
            }

            // LockedBy is added only for reserved docs. LockedAt is added only when ReservedAt is
            // not null, so an empty ReservedAt stores MinValue as UTC.
            if (doc.Reserved)
            {
                properties.Add(PropertyNames.LockedByProperty, LockedByValue(doc.Reserved, doc.ReservedByName, doc.ReservedBy, userId));

                if (doc.ReservedAt != null)
                {
                    properties.Add(PropertyNames.LockedAtProperty, new FileSystemPropertyValue(lockedOn.UtcDateTime));
                }
            }

            // Stays None when naming standards are disabled, whatever the server reported.
            FileComplianceStatus complianceStatus = FileComplianceStatus.None;

            // Parses the mapped display string, such as "NonConforming", ignoring case. On failure
            // TryParse leaves the enum's default value and the raw status is logged.
            if (this._namingStandardSettings.IsNamingStandardEnabled && !Enum.TryParse(properties[PropertyNames.ConformingStatus].DisplayValue, true, out complianceStatus))
            {
                this._logger.Log(LogType.Error, null, null, "Unexpected File compliance status {0} returned", properties[PropertyNames.ConformingStatus].Value);
            }

            // The file name and size come from the included version, and its VersionNumber is
            // passed as the version, separate from the Revision used for properties.
            return new RemoteFile(
                id: fileUniqueId,
                parentId: parentFolderId,
                name: new FileSystemName(version.Name ?? string.Empty),
                fileSize: version.StorageSize ?? default,
                version: version.VersionNumber,
                lockInformation: new FileLockInformation(lockStatus, doc.ReservedByName ?? string.Empty, lockedOn),
                createdAt: createdOn,
                modifiedAt: lastModifiedOn,
                hidden: false,
                capabilities: RemoteFileCapabilities.DeleteFile | RemoteFileCapabilities.WriteContents | RemoteFileCapabilities.WriteProperties,
                properties: properties,
                complianceInformation: new FileComplianceInformation(complianceStatus));
        }

        /// <summary>
        /// Stores the author or an empty string; a display value is set only for a null author,
        /// which is shown as the service user.
        /// </summary>
        internal static FileSystemPropertyValue AuthorValue(string author)
        {
            string author_name = null;
            if (author == null)
            {
                author_name = Resources.ServiceUserName;
            }

            return new FileSystemPropertyValue(author ?? string.Empty, author_name);
        }

        internal static FileSystemPropertyValue VersionValue(int? versionNumber)
        {
            // A null versionNumber formats as an empty placeholder in the label while the stored
            // value becomes 0.
            var versionNumberDisplayString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.VersionLabelFormat, versionNumber);
            return new FileSystemPropertyValue(versionNumber ?? default, versionNumberDisplayString);
        }

        internal static FileSystemPropertyValue FileSizeValue(long? fileSize)
        {
            // A null size becomes 0 bytes, and the display text comes from FileSizeFormatProvider.
            long storageSize = fileSize ?? default;
            string displayValue = string.Format(new FileSizeFormatProvider(), "{0}", storageSize);
            return new FileSystemPropertyValue(storageSize, displayValue);
        }

        /// <summary>
        /// Stores the flag itself; the display text is the locked message only when true and empty
        /// otherwise.
        /// </summary>
        internal static FileSystemPropertyValue LockedValue(bool isLocked)
        {
            var lockMessage = isLocked ? Resources.IsLocked : string.Empty;
            return new FileSystemPropertyValue(isLocked, lockMessage);
        }

        /// <summary>
        /// Same shape as LockedValue but shows the lock-status message.
        /// </summary>
        internal static FileSystemPropertyValue LockStatusValue(bool isLocked)
        {
            var lockMessage = isLocked ? Resources.LockStatus : string.Empty;
            return new FileSystemPropertyValue(isLocked, lockMessage);
        }

        /// <summary>
        /// For example, with userId "u1", lockedByUserId "u1" and a name "X", the display becomes
        /// PersonalUserName. With a null name the service user name wins even over the personal
        /// match.
        /// </summary>
        internal static FileSystemPropertyValue LockedByValue(bool isLocked, string lockedByUserName, string lockedByUserId, string userId)
        {
            string lockedByDisplayValue = null;
            if (isLocked)
            {
                string user_display_value = lockedByUserName;

                // Exact, case-sensitive comparison of the two ids.
                if (userId == lockedByUserId)
                {
                    user_display_value = Resources.PersonalUserName;
                }

                if (lockedByUserName == null)
                {
                    user_display_value = Resources.ServiceUserName;
                }

                // No need to send user again if it's the same as lockedByUserName
                lockedByDisplayValue = lockedByUserName == user_display_value ? null : user_display_value;
            }

            // An unlocked file gets a null display value, and a null user name is stored as an
            // empty string.
            return new FileSystemPropertyValue(lockedByUserName ?? string.Empty, lockedByDisplayValue);
        }

        internal static FileSystemPropertyValue ConformingStatusValue(string conformingStatus)
        {
            // Maps the server's upper-case codes to enum-style names so the compliance parse can
            // match them. Unknown codes pass through unchanged, and null becomes an empty string,
            // which fails that parse.
            var displayValue = conformingStatus switch
            {
                "NONE" => "None",
                "NON_CONFORMING" => "NonConforming",
                "CONFORMING" => "Conforming",
                _ => conformingStatus ?? ""
            };

            return new FileSystemPropertyValue(conformingStatus ?? string.Empty, displayValue);
        }
    }
}
