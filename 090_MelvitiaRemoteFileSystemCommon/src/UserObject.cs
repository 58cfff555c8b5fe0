using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Melvitia.RemoteFileSystem.Common;

/// <summary>
/// For the BE use
/// </summary>
[SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Converter not going to change name, renaming struct")]
public sealed record UserObject
{
    /// <summary>
    ///  Gets or Sets the Guid.
    /// </summary>
    [JsonProperty("guid")]
    public string? Guid { get; init; }
}
