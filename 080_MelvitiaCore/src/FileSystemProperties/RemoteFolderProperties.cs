/*
 * Read-only snapshot of a remote folder. It holds the folder's id, capabilities, naming standard
 * and a property map, all set once by the constructor.
 */
using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using IFolderNamingStandard = Melvitia.Common.Contracts.FileSystem.Common.IFolderNamingStandard;
using IFileSystemPropertyValue = Melvitia.Common.Contracts.FileSystem.Common.IFileSystemPropertyValue;

namespace Melvitia.Core.FileSystemProperties;
internal class RemoteFolderProperties
{
    public RemoteFolderProperties(FileSystemId folderId, RemoteFileCapabilities capabilities, 
        IFolderNamingStandard namingStandard, 
        IReadOnlyDictionary<string, IFileSystemPropertyValue?> properties)
    {
        FolderId = folderId;
        Capabilities = capabilities;
        NamingStandard = namingStandard;
        Properties = properties;
    }

    public FileSystemId FolderId { get; }
    public RemoteFileCapabilities Capabilities { get; }
    public IFolderNamingStandard NamingStandard { get; }
    /// <summary>
    /// A key may map to a null value, so check the value as well as the key.
    /// </summary>
    public IReadOnlyDictionary<string, IFileSystemPropertyValue?> Properties { get; }

}
