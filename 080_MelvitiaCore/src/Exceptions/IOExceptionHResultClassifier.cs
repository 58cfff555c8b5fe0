/*
 * Maps an IOException to an IOErrorCode by matching its HResult against five fixed error codes.
 * File-not-found and path-not-found both become FileDoesNotExist. Any other value, including zero,
 * becomes Unknown.
 */
using System.IO;
using Melvitia.Common.Utilities.Exceptions;

namespace Melvitia.Core.Exceptions;

internal sealed class IOExceptionHResultClassifier : IIOExceptionClassifier
{
    /// <summary>
    /// The unchecked casts are needed because these values exceed int.MaxValue, so they are stored
    /// as the negative ints that HResult reports.
    /// </summary>
    private const int FileNotFoundHResult = unchecked((int)0x80070002); // ERROR_FILE_NOT_FOUND
    private const int PathNotFoundHResult = unchecked((int)0x80070003); // ERROR_PATH_NOT_FOUND
    private const int NotACloudFileHResult = unchecked((int)0x80070178); // ERROR_NOT_A_CLOUD_FILE
    private const int PathTooLongHResult = unchecked((int)0x800700CE); // ERROR_FILENAME_EXCED_RANGE
    private const int SharingViolationHResult = unchecked((int)0x80070020); // ERROR_SHARING_VIOLATION

    public IOErrorCode Classify(IOException exception) => exception.HResult switch
    {
        FileNotFoundHResult or PathNotFoundHResult => IOErrorCode.FileDoesNotExist,
        NotACloudFileHResult => IOErrorCode.NotACloudFile,
        PathTooLongHResult => IOErrorCode.PathTooLong,
        SharingViolationHResult => IOErrorCode.SharingViolation,
        _ => IOErrorCode.Unknown,
    };
}
