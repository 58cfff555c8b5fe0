using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>An item's information plus its lock, compliance, naming standard and custom properties.</summary>
    public interface IFileSystemObjectExtendedInformation : IFileSystemObjectInformation
    {
        IFileLockInformation FileLockInformation { get; }

        IFileComplianceInformation FileComplianceInformation { get; }

        IFolderNamingStandard NamingStandard { get; }

        IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }
    }
}
