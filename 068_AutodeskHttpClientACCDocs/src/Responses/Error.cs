/*
 * One failed item: its URN, error code, error text and detail.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

public record Error(string urn, string code, string error, string detail);
