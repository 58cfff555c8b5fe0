/*
 * Immutable remote file entry that adds size, version, lock state, hidden flag and compliance
 * information to the shared item fields. The two constructors differ in how the display name is
 * found and in which fields they set.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts
{
    public class RemoteFile : RemoteFileSystemItem, IRemoteFile
    {
        public RemoteFile(
            FileSystemId id,
            IFileSystemId parentId,
            FileSystemName name,
            long fileSize,
            long version,
            IFileLockInformation lockInformation,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt,
            bool hidden = false,
            RemoteFileCapabilities capabilities = RemoteFileCapabilities.DefaultForFile,
            IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> properties = null,
            IFileComplianceInformation complianceInformation = null
        ) : base(id, parentId, name, (string)(RelativePath)name, createdAt, modifiedAt, capabilities, properties)
        {
            FileSize = fileSize;
            LockInformation = lockInformation;
            Version = version;
            Hidden = hidden;
            // A null compliance argument is replaced with UnknownCompliance, so
            // ComplianceInformation is never null after construction.
            ComplianceInformation = complianceInformation ?? FileComplianceInformation.UnknownCompliance();
        }

        /// <summary>
        /// This overload takes an explicit display name and a FileSystemId parent. It has no hidden
        /// parameter, so Hidden keeps its default of false.
        /// </summary>
        public RemoteFile(
            FileSystemId id,
            FileSystemId parentId,
            FileSystemName name,
            string displayName,
            long fileSize,
            long version,
            IFileLockInformation lockInformation,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt,
            RemoteFileCapabilities capabilities = RemoteFileCapabilities.DefaultForFile,
            IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> properties = null,
            IFileComplianceInformation complianceInformation = null
        ) : base(id, parentId, name, displayName, createdAt, modifiedAt, capabilities, properties)
        {
            FileSize = fileSize;
            // LockInformation is stored as passed and may be null; no default is supplied for it.
            LockInformation = lockInformation;
            Version = version;
            ComplianceInformation = complianceInformation ?? FileComplianceInformation.UnknownCompliance();
        }

        public long FileSize { get; }

        public IFileLockInformation LockInformation { get; }

        public long Version { get; }

        public bool Hidden { get; }
        public IFileComplianceInformation ComplianceInformation { get; }
    }
}
