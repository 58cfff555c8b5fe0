/*
 * Holds one page of folder attribute definitions together with its paging data.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

using System.Collections.Generic;

public record GetFolderAttributesResponse(
    IEnumerable<FolderCustomAttributeDefinition> Results,
    Pagination Pagination
);
