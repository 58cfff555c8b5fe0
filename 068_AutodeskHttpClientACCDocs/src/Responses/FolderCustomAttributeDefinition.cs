/*
 * Describes one custom folder attribute: its id, name, type, description, naming standard ids,
 * whether it is required or constrained, and its Options.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;

public record FolderCustomAttributeDefinition(
    int Id,
    string Name,
    string Type,
    string Description,
    IEnumerable<string> NamingStandardIds,
    string Identifier,
    bool HasConstraint,
    bool Required,
    IEnumerable<Option> Options);
