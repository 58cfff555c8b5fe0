using System;

namespace Melvitia.Common.Utilities.Net;

public class DownloadedFileInformation
{
    public DownloadedFileInformation(DownloadFileResult result, string? fileContents, Exception? error)
    {
        Result = result;
        FileContents = fileContents;
        Error = error;
    }

    public DownloadFileResult Result { get; }

    /// <summary>The content; null unless the download succeeded.</summary>
    public string? FileContents { get; }

    public Exception? Error { get; }
}
