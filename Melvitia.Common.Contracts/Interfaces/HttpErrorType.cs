namespace Melvitia.Common.Contracts.Interfaces;

public enum HttpErrorType
{
    ErrorResponse,
    HttpStatusCode,
    WebExceptionStatus,
}
