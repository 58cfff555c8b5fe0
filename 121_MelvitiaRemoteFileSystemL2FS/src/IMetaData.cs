namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>An item's metadata: what kind of item it describes and that kind's own data (JSON).</summary>
    public interface IMetaData
    {
        MetaDataFormat Format { get; }

        string Data { get; }
    }
}
