/*
 * Immutable per-collection result of a sync status call. Json.NET builds it through the
 * constructor and requires both the sync token and the reference id.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

using Newtonsoft.Json;

internal sealed class DataSyncStatusResult : IDataSyncStatusResult
{
    [JsonRequired]
    public string SyncToken { get; }

    [JsonRequired]
    public string ReferenceId { get; }

    /// <summary>
    /// Absent boolean fields deserialize as false.
    /// </summary>
    public bool MoreData { get; }

    public bool Overwrite { get; }

    [JsonConstructor]
    public DataSyncStatusResult(string syncToken, string referenceId, bool moreData, bool overwrite)
    {
        this.SyncToken = syncToken;
        this.ReferenceId = referenceId;
        this.MoreData = moreData;
        this.Overwrite = overwrite;
    }
}
