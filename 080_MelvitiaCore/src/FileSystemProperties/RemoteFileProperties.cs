/*
 * Read-only snapshot of a remote file. It holds the file's id, lock status, lock owner and time,
 * capabilities, a map of property values and optional compliance information. The constructor sets
 * every value once, and no property has a setter.
 */
using System;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using IFileComplianceInformation = Melvitia.Common.Contracts.FileSystem.Common.IFileComplianceInformation;
using IFileSystemPropertyValue = Melvitia.Common.Contracts.FileSystem.Common.IFileSystemPropertyValue;
using System.Collections.Generic;
namespace Melvitia.Core.FileSystemProperties;

internal class RemoteFileProperties
{
    public RemoteFileProperties(FileSystemId fileId, 
        FileLockStatus lockStatus, 
        string lockOwner, 
        DateTimeOffset lockTime, 
        RemoteFileCapabilities capabilities, 
        IReadOnlyDictionary<string, IFileSystemPropertyValue?> properties, 
        IFileComplianceInformation? fileCompliance)
    {
        FileId = fileId;
        LockStatus = lockStatus;
        FileCompliance = fileCompliance;
        LockOwner = lockOwner;
        LockTime = lockTime;
        Capabilities = capabilities;
        Properties = properties;
    }

    public FileSystemId FileId { get; }
    public FileLockStatus LockStatus { get; }
    /// <summary>
    /// This may be null, the only reference-typed value here declared nullable, so check it before
    /// use.
    /// </summary>
    public IFileComplianceInformation? FileCompliance { get; }
    public string LockOwner { get; }
    public DateTimeOffset LockTime { get; }
    public RemoteFileCapabilities Capabilities { get; }
    /// <summary>
    /// A key may be present with a null value, so a found key does not guarantee a usable value.
    /// </summary>
    public IReadOnlyDictionary<string, IFileSystemPropertyValue?> Properties { get; }

}
