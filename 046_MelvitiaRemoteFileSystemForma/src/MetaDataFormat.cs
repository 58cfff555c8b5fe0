/*
 * Kinds of metadata payload, from root through hub, project and folder to file.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal enum MetaDataFormat
    {
        Root,
        Hub,
        Project,
        Folder,
        File
    }
}
