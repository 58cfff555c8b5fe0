/*
 * Pairs one page of folder attribute definitions with its pagination details.
 */
using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

public sealed record GetFolderAttributesResponse(IEnumerable<FolderCustomAttributeDefinition> Results, Pagination Pagination);
