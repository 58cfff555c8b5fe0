/*
 * One page of list items together with its pagination information.
 */
using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

public sealed record ListItemPageDto(IEnumerable<ListItemDto> Results, Pagination Pagination);
