namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// Where a version's content is stored.
    /// </summary>
    public enum StorageType
    {
        Object,
        Oss,
        FileStore,
        MongoDb,
        AmazonS3,
    }
}
