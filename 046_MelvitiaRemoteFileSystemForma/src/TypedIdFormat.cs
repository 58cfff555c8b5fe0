/*
 * Kinds of typed id, with the same five levels as MetaDataFormat.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal enum TypedIdFormat
    {
        Root,
        Hub,
        Project,
        Folder,
        File
    }
}
