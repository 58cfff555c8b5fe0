/*
 * One sync page: current and deleted items, more-data and overwrite flags, and the next token.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models
{
    internal interface IDataSyncResponse<out T>
    {
        IResponseDataArrayContainer<T> Current { get; }

        IResponseDataArrayContainer<T> Deleted { get; }

        bool MoreData { get; }

        bool Overwrite { get; }

        string NextSyncToken { get; }
    }
}
