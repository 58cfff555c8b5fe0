/*
 * Contract that turns reference metadata into a string and rebuilds it from one.
 */
namespace Melvitia.RemoteFileSystem.Contracts;

public interface IFileReferenceMetaSerializer
{
    string Serialize(IFileReferenceMeta metaData);

    IFileReferenceMeta Deserialize(string jsonStr);
}
