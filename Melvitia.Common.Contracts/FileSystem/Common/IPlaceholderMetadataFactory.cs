namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IPlaceholderMetadataFactory
{
}
