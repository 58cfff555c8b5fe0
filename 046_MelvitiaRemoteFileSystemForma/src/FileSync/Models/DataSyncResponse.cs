/*
 * Mutable Json.NET target for one page of a data sync: current and deleted item containers, paging
 * and overwrite flags, and the next sync token. It exposes the containers through the interface.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

internal sealed class DataSyncResponse<T> : IDataSyncResponse<T>
{
    public ResponseDataArrayContainer<T>? Current { get; set; }
    public ResponseDataArrayContainer<T>? Deleted { get; set; }
    public bool MoreData { get; set; }
    public bool Overwrite { get; set; }
    public string NextSyncToken { get; set; }
    IResponseDataArrayContainer<T>? IDataSyncResponse<T>.Current => Current;
    IResponseDataArrayContainer<T>? IDataSyncResponse<T>.Deleted => Deleted;

    public DataSyncResponse() 
    {
        // Starts the token as empty rather than null when the payload has no token.
        NextSyncToken = string.Empty;
    }
}
