using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Common;

/// <summary>
/// Information about the hub
/// </summary>
[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Converter not going to change name, renaming struct")]
public sealed record HubObject
{
    /// <summary>
    /// Gets or Sets the Url of the ProjectHub
    /// </summary>
    [JsonProperty("url")]
    public string? Url { get; init; } 
}
