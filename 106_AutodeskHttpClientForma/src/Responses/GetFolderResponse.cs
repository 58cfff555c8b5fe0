/*
 * A generic results list plus error entries whose fields may all be null.
 */
using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

public record GetFoldersResponse<T>(IEnumerable<T> results, IEnumerable<Error> errors);

public record Error(string? urn, string? code, string? error, string? detail);
