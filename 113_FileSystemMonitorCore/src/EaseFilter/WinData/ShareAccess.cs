namespace FileSystemMonitor.Core.EaseFilter.WinData
{
    using System;

    /// <summary>
    /// The sharing a process allows others when it opens a file (Windows' numbering), as the driver reports it.
    /// </summary>
    [Flags]
    public enum ShareAccess : uint
    {
        NONE = 0,
        FILE_SHARE_READ = 1,
        FILE_SHARE_WRITE = 2,
        FILE_SHARE_DELETE = 4,
    }
}
