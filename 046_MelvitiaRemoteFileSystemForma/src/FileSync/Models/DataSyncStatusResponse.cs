/*
 * Immutable sync status response holding result and error arrays. Json.NET fills it through the
 * constructor, and the arrays are re-exposed as interface arrays.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

using System;

using Newtonsoft.Json;

internal sealed class DataSyncStatusResponse : IDataSyncStatusResponse
{
    public const string StatusFolderKey = "folders";
    public const string StatusDocumentKey = "documents";
    public const string StatusPermissionsKey = "permissions";

    public DataSyncStatusResult[] Results { get; }
    public DataSyncStatusError[] Errors { get; }

    /// <summary>
    /// Array covariance lets the typed arrays be returned as interface arrays without copying.
    /// </summary>
    IDataSyncStatusResult[] IDataSyncStatusResponse.Results => Results;
    IDataSyncStatusError[] IDataSyncStatusResponse.Errors => Errors;

    [JsonConstructor]
    public DataSyncStatusResponse(DataSyncStatusResult[] results, DataSyncStatusError[] errors)
    {
        // A missing or null array in the payload becomes an empty one. For example, a payload with
        // only "results" yields Errors.Length == 0, so callers can iterate without null checks.
        this.Results = results ?? Array.Empty<DataSyncStatusResult>();
        this.Errors = errors ?? Array.Empty<DataSyncStatusError>();
    }
}
