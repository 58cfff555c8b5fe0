/*
 * Describes one schema field: an attribute id and an optional flag, with key names for both JSON
 * libraries.
 */
using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.Forma.Responses;

public sealed record NamingStandardSchemaField(int AttributeId, bool Optional)
{
  [JsonPropertyName("attributeId")]
  public int AttributeId { get; init; } = AttributeId;

  /// <summary>
  /// Both serializers map the JSON key fieldAttrOptional to Optional.
  /// </summary>
  [JsonPropertyName("fieldAttrOptional")]
  [Newtonsoft.Json.JsonProperty("fieldAttrOptional")]
  public bool Optional { get; init; } = Optional;
}
