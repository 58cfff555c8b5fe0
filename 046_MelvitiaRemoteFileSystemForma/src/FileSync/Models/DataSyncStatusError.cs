/*
 * Immutable error entry of a sync status response. Json.NET builds it through the constructor and
 * fails if referenceId is missing.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

using Newtonsoft.Json;

internal sealed class DataSyncStatusError : IDataSyncStatusError
{
    [JsonRequired]
    public string ReferenceId { get; }

    public string Title { get; }

    [JsonConstructor]
    public DataSyncStatusError(string referenceId, string title)
    {
        this.ReferenceId = referenceId;
        this.Title = title;
    }
}
