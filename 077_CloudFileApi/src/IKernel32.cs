using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Vanara.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.Kernel32;
using FileAccess = Vanara.PInvoke.Kernel32.FileAccess;

namespace CloudFileApi;

/// <summary>The Kernel32 calls the cloud file code makes, so they can be replaced in tests.</summary>
public interface IKernel32
{
    SafeHFILE CreateFile(string lpFileName, FileAccess dwDesiredAccess, FileShare dwShareMode, FileMode dwCreationDisposition, FileFlagsAndAttributes dwFlagsAndAttributes);

    SafeHFILE CreateFile2(string lpFileName, FileAccess dwDesiredAccess, FileShare dwShareMode, FileMode dwCreationDisposition, FileFlagsAndAttributes dwFileFlags);

    T GetFileInformationByHandleEx<T>(HFILE hFile, FILE_INFO_BY_HANDLE_CLASS FileInformationClass) where T : struct;

    bool MoveFile(string lpExistingFileName, string lpNewFileName);

    Exception GetLastErrorAsException();

    SafeSearchHandle FindFirstFileEx(string lpFileName, FINDEX_INFO_LEVELS fInfoLevelId, out WIN32_FIND_DATA lpFindFileData, FINDEX_SEARCH_OPS fSearchOp, IntPtr lpSearchFilter = default, FIND_FIRST dwAdditionalFlags = 0);

    bool FindNextFile(SafeSearchHandle hFindFile, out WIN32_FIND_DATA lpFindFileData);

    Vanara.PInvoke.Win32Error GetLastWin32Error();

    ISafeHprocessWrapper OpenProcess(ACCESS_MASK dwDesiredAccess, [MarshalAs(UnmanagedType.Bool)] bool inheritHandle, uint dwProcessId);

    bool QueryFullProcessImageName(HPROCESS hProcess, PROCESS_NAME dwFlags, StringBuilder lpExeName, ref uint lpdwSize);

    UInt64 GetTickCount64();
}
