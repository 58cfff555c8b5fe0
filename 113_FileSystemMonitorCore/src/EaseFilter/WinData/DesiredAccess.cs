namespace FileSystemMonitor.Core.EaseFilter.WinData
{
    using System;

    /// <summary>
    /// The access a process asks for when it opens a file (Windows' numbering), as the driver reports it.
    /// </summary>
    [Flags]
    public enum DesiredAccess : uint
    {
        NONE = 0,
        READ_DATA = 0x0001,
        WRITE_DATA = 0x0002,
        APPEND_DATA = 0x0004,
        FILE_READ_EA = 0x0008,
        FILE_WRITE_EA = 0x0010,
        FILE_EXECUTE = 0x0020,
        FILE_READ_ATTRIBUTES = 0x0080,
        FILE_WRITE_ATTRIBUTES = 0x0100,
        DELETE = 0x00010000,
        READ_CONTROL = 0x00020000,
        SYNCHRONIZE = 0x00100000,
    }
}
