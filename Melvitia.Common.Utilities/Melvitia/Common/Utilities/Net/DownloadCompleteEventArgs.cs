using System;

namespace Melvitia.Common.Utilities.Net;

/// <summary>
/// One check of a monitored file: how the download went, and the content delivered (downloaded,
/// or on failure a fallback copy) with where it came from and whether it differs from the last.
/// </summary>
public sealed class DownloadCompleteEventArgs : EventArgs
{
    public DownloadCompleteEventArgs(DownloadFileResult result, Exception? error, string? fileContents, FileContentSource fileContentSource, bool hasChanged)
    {
        Result = result;
        Error = error;
        FileContents = fileContents;
        FileContentSource = fileContentSource;
        HasChanged = hasChanged;
    }

    public DownloadFileResult Result { get; }

    public Exception? Error { get; }

    public string? FileContents { get; }

    public FileContentSource FileContentSource { get; }

    public bool HasChanged { get; }
}
