using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>The properties, lock, naming standard and compliance known of one item.</summary>
public sealed class FilePropertyInformation
{
    public static readonly FilePropertyInformation EmptyAndUnknown = new FilePropertyInformation(
        new ReadOnlyDictionary<string, IFileSystemPropertyValue>(new Dictionary<string, IFileSystemPropertyValue>()),
        FileLockInformation.UnknownLockInformation,
        FolderNamingStandard.Empty,
        FileComplianceInformation.UnknownCompliance());

    public FilePropertyInformation(IReadOnlyDictionary<string, IFileSystemPropertyValue> properties, IFileLockInformation lockInformation, IFolderNamingStandard namingStandard, IFileComplianceInformation fileCompliance)
    {
        Properties = properties;
        LockInformation = lockInformation;
        NamingStandard = namingStandard;
        FileCompliance = fileCompliance;
    }

    public IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }

    public IFileLockInformation LockInformation { get; }

    public IFolderNamingStandard NamingStandard { get; }

    public IFileComplianceInformation FileCompliance { get; }
}
