/*
 * Holds one naming standard as read from JSON by Newtonsoft.Json through its single constructor,
 * with ids, name, description, schema and audit fields. Only the description is normalized; every
 * other value is stored unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Autodesk.HttpClient.Forma.Responses;

public sealed record NamingStandardV2Response
{
  /// <summary>
  /// When reading, Newtonsoft.Json matches the createdOn and updatedOn keys to the last two
  /// parameters; when writing, the properties emit createdAt and updatedAt instead.
  /// </summary>
  public NamingStandardV2Response(
      string id,
      [DisallowNull] string projectId,
      string name,
      [AllowNull] string description,
      NamingStandardSchema schema,
      string createdBy,
      string updatedBy,
      [JsonProperty("createdOn")] string? createdAt,
      [JsonProperty("updatedOn")] string updatedAt)
  {
    this.Id = id;
    this.ProjectId = projectId;
    this.Name = name;
    // A null description becomes string.Empty, so Description is not null after construction.
    this.Description = description ?? string.Empty;
    this.Schema = schema;
    this.CreatedBy = createdBy;
    this.UpdatedBy = updatedBy;
    this.CreatedAt = createdAt;
    this.UpdatedAt = updatedAt;
  }

  [DisallowNull]
  [JsonProperty("id")]
  public string Id { get; init; }

  [DisallowNull]
  [JsonProperty("projectId")]
  public string ProjectId { get; init; }

  [DisallowNull]
  [JsonProperty("name")]
  public string Name { get; init; }

  /// <remarks>
  /// Defaults to <see cref="string.Empty"/> when not given.
  /// </remarks>
  [DisallowNull]
  [JsonProperty("description")]
  public string Description { get; init; }

  [DisallowNull]
  [JsonProperty("schema")]
  public NamingStandardSchema Schema { get; init; }

  [DisallowNull]
  [JsonProperty("createdBy")]
  public string CreatedBy { get; init; }

  [DisallowNull]
  [JsonProperty("updatedBy")]
  public string UpdatedBy { get; init; }

  /// <summary>
  /// Can still be null when createdOn is absent, since DisallowNull only affects static analysis.
  /// </summary>
  [DisallowNull]
  [JsonProperty("createdAt")]
  public string? CreatedAt { get; init; }

  [DisallowNull]
  [JsonProperty("updatedAt")]
  public string UpdatedAt { get; init; }
}
