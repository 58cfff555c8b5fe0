namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>The id checks as an injectable service.</summary>
    public interface IFileSystemIdMethods
    {
        TFileSystemId ThrowIfInvalidMetaData<TFileSystemId>(TFileSystemId fileSystemId, string relatedString)
            where TFileSystemId : IFileSystemId;
    }
}
