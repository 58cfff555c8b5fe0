/*
 * Paging data for a list response: offset, limit, total count and neighbour page URLs.
 */
namespace Autodesk.HttpClient.Forma.Responses;

public sealed record Pagination(int Offset, int Limit, int TotalResults, string NextUrl, string PrevUrl);
