/*
 * An error tied to a reference id, with a title.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface ISyncError
    {
        string ReferenceId { get; }
        string Title { get; }
    }
}
