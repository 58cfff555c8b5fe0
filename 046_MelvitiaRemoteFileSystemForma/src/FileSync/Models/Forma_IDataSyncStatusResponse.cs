/*
 * Shape of a sync status reply: per-reference results with a token and flags for more data and
 * overwrite, plus errors that carry a reference id and a title.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models
{
    internal interface IDataSyncStatusError
    {
        string ReferenceId { get; }
        string Title { get; }
    }

    internal interface IDataSyncStatusResponse
    {
        IDataSyncStatusResult[] Results { get; }
        IDataSyncStatusError[] Errors { get; }
    }

    internal interface IDataSyncStatusResult
    {
        string SyncToken { get; }
        string ReferenceId { get; }
        bool MoreData { get; }
        bool Overwrite { get; }
    }
}
