namespace Melvitia.FileSystem.Common.Contracts
{
    public interface ISyncFile : ISyncObject
    {
        long Size { get; }

        long Version { get; }
    }
}
