/*
 * Read-only view of one custom attribute entry on a document version.
 */
namespace Melvitia.RemoteFileSystem.AccDocs.FileSync.Models
{
    internal interface ICustomAttributeResponse
    {
        int Id { get; }
        string Name { get; }
        string Type { get; }
        string Value { get; }
        bool IsSystem { get; }
        string LocalId { get; }
    }
}
