using CloudFileApi;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IPlaceholderIdentityFactory
{
    IPlaceholderIdentity CreatePlaceholderIdentity(byte[] identity);
}
