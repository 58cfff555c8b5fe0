/*
 * Pairs the results of type T with the errors returned alongside them.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

using System.Collections.Generic;

public record GetFoldersResponse<T>(IEnumerable<T> results, IEnumerable<Error> errors);
