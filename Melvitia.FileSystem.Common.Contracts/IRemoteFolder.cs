using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.FileSystem.Common.Contracts
{
    public interface IRemoteFolder : IRemoteFileSystemItem
    {
        bool Hidden { get; }

        IFolderNamingStandard NamingStandard { get; }

        IItemIconInformation Icon { get; }
    }
}
