/*
 * Read-only contract for metadata shared by remote items: identifier, name, created and updated
 * details, and a hidden flag.
 */
namespace Melvitia.RemoteFileSystem.AccDocs.FileSync
{
    internal interface IResponse
    {
        string Urn { get; }
        string CreatedAt { get; }
        string CreatedByName { get; }
        string Name { get; }
        string UpdatedAt { get; }
        string UpdatedByName { get; }
        bool Hidden { get; }
    }
}
