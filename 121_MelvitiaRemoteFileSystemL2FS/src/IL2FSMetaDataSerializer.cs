namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>Reads the file and folder data out of an item's metadata.</summary>
    internal interface IL2FSMetaDataSerializer
    {
        IFileMetaData DeserializeFileData(IMetaData metaData);

        IFolderMetaData DeserializeFolderData(IMetaData metaData);
    }
}
