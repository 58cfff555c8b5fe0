namespace Melvitia.Common.Utilities.Reset.Utils;

/// <summary>A sync root that a reset unregistered.</summary>
public sealed class RemovedSyncRoot
{
    public RemovedSyncRoot(string id, string displayNameResource, string path)
    {
        Id = id;
        DisplayNameResource = displayNameResource;
        Path = path;
    }

    public string Id { get; }

    public string DisplayNameResource { get; }

    public string Path { get; }
}
