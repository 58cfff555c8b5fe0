using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Common;

/// <summary>
/// Object Created for the Checkout.
/// When getting the reservation from the BE we will get this back
/// </summary>
[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Converter Not going to change name, renaming struct")]
public sealed record ExternalData
{
    /// <summary>
    ///  Gets or Sets the ApiVersion
    /// </summary>
    [JsonProperty("apiVersion")]
    public string? ApiVersion { get; init; }

    /// <summary>
    /// Gets or Sets the userObject, nested object
    /// </summary>
    [JsonProperty("userObject")]
    public UserObject? UserObject { get; init; }

    /// <summary>
    ///  Gets or Sets the hubObject, nested object
    /// </summary>
    [JsonProperty("hubObject")]
    public HubObject? HubObject { get; init; }

    /// <summary>
    /// Gets or Sets the fileObject, nested object
    /// </summary>
    [JsonProperty("fileObject")]
    public FileObject? FileObject { get; init; } 
}
