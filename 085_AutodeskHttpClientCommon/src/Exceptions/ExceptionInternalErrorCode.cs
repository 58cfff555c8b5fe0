namespace Autodesk.HttpClient.Common.Exceptions;

/// <summary>
/// Contains the exception internal error codes
/// </summary>
public static class ExceptionInternalErrorCode
{
    /// <summary>
    /// FileSystem not found exception internal error code, which occurs when provided FileSystem doesn't match
    /// </summary>
    public const string L2FS_FileSystemNotFound = "FS_FILESYSTEM_NOT_FOUND";
}
