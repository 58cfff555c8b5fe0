/*
 * Reports a batch placeholder creation: outcomes keyed by string, exceptions keyed by
 * FileSystemPath, and one overall Exception.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;

namespace CloudFileApi
{
	public interface ICreatePlaceholdersResult
	{
		IReadOnlyDictionary<string, CreatePlaceholderResult> IndividualResults { get; }
		Exception Exception { get; }

		IReadOnlyDictionary<FileSystemPath, Exception> IndividualExceptions { get; }
	}
}
