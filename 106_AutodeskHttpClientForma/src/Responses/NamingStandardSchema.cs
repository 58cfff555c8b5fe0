/*
 * Describes a naming schema: a delimiter, the required field list and extra metadata fields, with
 * System.Text.Json key names for each.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.Forma.Responses;

public sealed record NamingStandardSchema(
    string Delimiter,
    IEnumerable<NamingStandardSchemaField> Fields,
    [AllowNull] IEnumerable<NamingStandardSchemaField> Metadata
)
{
  [DisallowNull]
  [JsonPropertyName("delimiter")]
  public string Delimiter { get; init; } = Delimiter;

  [DisallowNull]
  [JsonPropertyName("fields")]
  public IEnumerable<NamingStandardSchemaField> Fields { get; init; } = Fields;

  /// <summary>
  /// The nullability attributes only guide static analysis, so a null Metadata argument is stored
  /// as it is.
  /// </summary>
  [DisallowNull]
  [JsonPropertyName("metadata")]
  public IEnumerable<NamingStandardSchemaField> Metadata { get; init; } = Metadata;
}
