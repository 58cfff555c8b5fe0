/*
 * Offset, limit and total of one page, with next and previous page URLs.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

public record Pagination(int Offset, int Limit, int TotalResults, string NextUrl, string PrevUrl);
