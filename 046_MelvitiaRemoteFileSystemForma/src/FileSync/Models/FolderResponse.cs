/*
 * Json.NET target for one folder. Urn is a required constructor argument, and every other field is
 * optional and filled through setters after construction. Parents and Configurations hold the
 * concrete model types and are exposed through the interface as interface types.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models;

using Autodesk.HttpClient.Forma.Responses;

using Melvitia.Common.Contracts.FileSystem.Common;

using Newtonsoft.Json;

internal sealed class FolderResponse : IFolderResponse
{
    /// <summary>
    /// JsonRequired makes deserialization fail when the urn is absent, not leave it null.
    /// </summary>
    [JsonRequired]
    public string Urn { get; set; }
    /// <summary>
    /// Parents nests this same type, so each parent is deserialized with the same rules.
    /// </summary>
    public FolderResponse[]? Parents { get; set; }
    public FolderConfigurationResponse? Configurations { get; set; }
    public string? CreatedAt { get; set; }
    public string? CreatedByName { get; set; }
    public string? Description { get; set; }
    public string? FolderType { get; set; }
    public string? Name { get; set; }
    public string? ParentUrn { get; set; }
    public string? Path { get; set; }
    public string? PathIds { get; set; }
    public string? UpdatedAt { get; set; }
    public string? UpdatedByName { get; set; }
    /// <summary>
    /// These flags read false whenever the payload omits them.
    /// </summary>
    public bool Hidden { get; set; }
    public bool IsRoot { get; set; }
    public bool IsTop { get; set; }
    public NamingStandard[]? NamingStandards { get; set; }
    /// <summary>
    /// Array covariance returns the same array as IFolderResponse[]. Storing a different
    /// IFolderResponse implementation into it would throw ArrayTypeMismatchException.
    /// </summary>
    IFolderResponse[]? IFolderResponse.Parents => Parents;
    IFolderConfigurationResponse? IFolderResponse.Configurations => Configurations;

    [JsonConstructor]
    public FolderResponse(string urn)
    {
        this.Urn = urn;
    }
}
