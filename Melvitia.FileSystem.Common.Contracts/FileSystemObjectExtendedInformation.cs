using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>A file or folder's information together with its lock, compliance, naming standard and properties.</summary>
    public class FileSystemObjectExtendedInformation : IFileSystemObjectExtendedInformation
    {
        private readonly IFileSystemObjectInformation _information;

        public FileSystemObjectExtendedInformation(IFileSystemObjectInformation information, IFileLockInformation fileLockInformation, IFileComplianceInformation fileComplianceInformation, IFolderNamingStandard namingStandard, IReadOnlyDictionary<string, IFileSystemPropertyValue> properties, bool isSubscriptionFolder)
        {
            _information = information ?? throw new ArgumentNullException(nameof(information));
            FileLockInformation = fileLockInformation;
            FileComplianceInformation = fileComplianceInformation;
            NamingStandard = namingStandard;
            Properties = properties;
            IsSubscriptionFolder = isSubscriptionFolder;
        }

        public FileSystemObjectExtendedInformation(IFileSystemObjectInformation information, FilePropertyInformation propertyInformation)
            : this(information, propertyInformation.LockInformation, propertyInformation.FileCompliance, propertyInformation.NamingStandard, propertyInformation.Properties, false)
        {
        }

        public IFileSystemObjectInformation.Type ObjectType => _information.ObjectType;

        public bool IsFile => _information.IsFile;

        public bool IsFolder => _information.IsFolder;

        public FileSystemId FileId => _information.FileId;

        public FileSystemName Name => _information.Name;

        public DateTimeOffset CreatedAt => _information.CreatedAt;

        public DateTimeOffset ModifiedAt => _information.ModifiedAt;

        public long Size => _information.Size;

        public RelativePath RelativePath => _information.RelativePath;

        public bool CanDelete => _information.CanDelete;

        public bool CanMove => _information.CanMove;

        public bool CanRename => _information.CanRename;

        public bool CanCreate => _information.CanCreate;

        /// <summary>The folder is the root folder of a subscription (a project folder).</summary>
        public bool IsSubscriptionFolder { get; }

        public IFileLockInformation FileLockInformation { get; }

        public IFileComplianceInformation FileComplianceInformation { get; }

        public IFolderNamingStandard NamingStandard { get; }

        public IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }
    }
}
