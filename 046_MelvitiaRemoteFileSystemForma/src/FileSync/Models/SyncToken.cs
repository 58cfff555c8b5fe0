/*
 * Immutable bundle of the three per-collection sync tokens, for folders, documents and
 * permissions. Json.NET builds it through the constructor.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

using Newtonsoft.Json;

internal sealed class SyncToken : ISyncToken
{
    public string FoldersSyncToken { get; }
    public string DocumentsSyncToken { get; }
    public string PermissionsSyncToken { get; }

    /// <summary>
    /// Json.NET matches the parameters to the JSON fields by name, so a missing field arrives as
    /// null.
    /// </summary>
    [JsonConstructor]
    public SyncToken(string foldersSyncToken, string documentsSyncToken, string permissionsSyncToken)
    {
        this.FoldersSyncToken = foldersSyncToken;
        this.DocumentsSyncToken = documentsSyncToken;
        this.PermissionsSyncToken = permissionsSyncToken;
    }
}
