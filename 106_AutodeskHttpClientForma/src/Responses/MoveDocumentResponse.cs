/*
 * Carries moved-document results and move errors. The constructor replaces null collections with
 * empty arrays, while each error's code, title and detail stay nullable.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses
{
	public sealed class MoveDocumentResponse
	{
		public MoveDocumentResponse(
			IEnumerable<DocumentResponse>? results,
			IEnumerable<MoveDocumentError>? errors)
		{
			// Null input becomes an empty array, so callers can enumerate Results and Errors
			// without null checks.
			Results = results ?? Array.Empty<DocumentResponse>();
			Errors = errors ?? Array.Empty<MoveDocumentError>();
		}

		public IEnumerable<DocumentResponse> Results { get; }
		public IEnumerable<MoveDocumentError> Errors { get; }
	}

	public sealed class MoveDocumentError
	{
		public MoveDocumentError(
			string? code,
			string? title,
			string? detail)
		{
			Code = code;
			Title = title;
			Detail = detail;
		}

		public string? Code { get; }
		public string? Title { get; }
		public string? Detail { get; }
	}
}
