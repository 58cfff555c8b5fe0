using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.Exceptions;

/// <summary>Gives the text shown to the user for a failed HTTP call.</summary>
public interface IExpectedExceptionDisplayFormatter
{
    /// <param name="errorType">Whether the service answered with a failure or the request itself failed.</param>
    /// <param name="errorCode">The status code of the answer, or the number of the request's failure status.</param>
    /// <param name="internalErrorCode">The service's own error code, if it gave one.</param>
    /// <param name="innerException">The failure as it was caught.</param>
    string GetMessage(HttpErrorType errorType, string errorCode, string internalErrorCode, Exception innerException);
}
