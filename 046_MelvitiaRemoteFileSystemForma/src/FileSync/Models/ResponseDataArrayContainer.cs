/*
 * Generic holder for a nullable data array in sync responses.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

internal sealed class ResponseDataArrayContainer<T> : IResponseDataArrayContainer<T>
{
    /// <summary>
    /// Null when the payload has no data array. The factory treats that as zero items.
    /// </summary>
    public T[]? Data { get; set; }
}
