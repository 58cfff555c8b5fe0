namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileSystemPropertyValue
{
    object Value { get; }

    string DisplayValue { get; }
}
