namespace CloudFileApi;

/// <summary>Name, times, identity and in-sync state of a placeholder to create or update.</summary>
public interface IPlaceholderMetadata
{
    string Name { get; set; }

    System.DateTimeOffset CreationTime { get; set; }

    System.DateTimeOffset LastAccessTime { get; set; }

    System.DateTimeOffset LastWriteTime { get; set; }

    System.DateTimeOffset ChangeTime { get; set; }

    IPlaceholderIdentity Identity { get; set; }

    bool InSync { get; set; }

    public interface IDirectory : IPlaceholderMetadata
    {
        bool OnDemandPopulation { get; set; }
    }

    public interface IFile : IPlaceholderMetadata
    {
        long Length { get; set; }

        bool ReadOnly { get; set; }
    }
}
