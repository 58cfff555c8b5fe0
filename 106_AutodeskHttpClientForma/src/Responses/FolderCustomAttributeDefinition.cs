/*
 * Describes one custom folder attribute definition through a constructor that copies each argument
 * into an init property. Only the description is normalised; every other value is stored exactly
 * as passed, nulls included.
 */
using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

public sealed record FolderCustomAttributeDefinition
{
  public FolderCustomAttributeDefinition(
    int id,
    string name,
    string type,
    string? description,
    IEnumerable<string> namingStandardIds,
    string? identifier,
    bool hasConstraint,
    bool required,
    IEnumerable<AttributeOption>? options)
  {
    Id = id;
    Name = name;
    Type = type;
    // A null description becomes an empty string, so Description stays non-null even when the
    // argument is null.
    Description = description ?? string.Empty;
    NamingStandardIds = namingStandardIds;
    Identifier = identifier;
    HasConstraint = hasConstraint;
    Required = required;
    Options = options;
  }

  public int Id { get; init; }
  public string Name { get; init; }
  public string Type { get; init; }
  public string Description { get; init; }
  public IEnumerable<string> NamingStandardIds { get; init; }
  public string? Identifier { get; init; }
  public bool HasConstraint { get; init; }
  public bool Required { get; init; }
  public IEnumerable<AttributeOption>? Options { get; init; }
}
