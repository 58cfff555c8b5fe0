/*
 * Copies a remote folder's id, capabilities, naming standard and properties into a
 * RemoteFolderProperties snapshot.
 */
using IRemoteFolder = Melvitia.FileSystem.Common.Contracts.IRemoteFolder;
using IFolderNamingStandard = Melvitia.Common.Contracts.FileSystem.Common.IFolderNamingStandard;
namespace Melvitia.Core.FileSystemProperties;

internal static class RemoteFolderExtensions
{
    public static RemoteFolderProperties ToRemoteFolderProperties(this IRemoteFolder folder)
    {
        return new RemoteFolderProperties(
            folder.Id,
            folder.Capabilities,
            folder.NamingStandard,
            folder.Properties);

    }
}
