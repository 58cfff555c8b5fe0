/*
 * A metadata payload made of a format tag and a data string, deserialized into project, file or
 * folder metadata.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface IMetaData
    {
        MetaDataFormat Format { get; }
        string Data { get; }

        IProjectMetaData DeserializeProjectData();
        IFileMetaData DeserializeFileData();
        IFolderMetaData DeserializeFolderData();
    }
}
