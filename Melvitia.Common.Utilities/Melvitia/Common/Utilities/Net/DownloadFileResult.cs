namespace Melvitia.Common.Utilities.Net;

public enum DownloadFileResult
{
    Success,
    NoInternetConnection,
    SignatureValidationFailed,
    Error
}
