/*
 * Json.NET target for one permission entry. Urn is required through the constructor, the other
 * fields are optional setters, and Actions is read through a custom converter instead of default
 * enum handling.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

using Autodesk.HttpClient.Forma.Responses;

using Melvitia.RemoteFileSystem.Forma.Permissions;

using Newtonsoft.Json;

internal sealed class PermissionResponse : IPermissionResponse
{
    [JsonRequired]
    public string Urn { get; set; }
    public string? CreatedAt { get; set; }
    public string? CreatedByName { get; set; }
    public string? Name { get; set; }
    public string? UpdatedAt { get; set; }
    public string? UpdatedByName { get; set; }
    public bool Hidden { get; set; }
    public string? FolderId { get; set; }
    /// <summary>
    /// The converter decides how unexpected values in the actions array are mapped. The property
    /// stays nullable when the field is absent.
    /// </summary>
    [JsonConverter(typeof(TolerantPermissionTypeArrayConverter))]
    public PermissionType[]? Actions { get; set; }

    [JsonConstructor]
    public PermissionResponse(string urn)
    {
        this.Urn = urn;
    }
}
