/*
 * Exposes a thin IKernel32 surface over Vanara's Kernel32 bindings, where most methods pass their
 * arguments through unchanged. CreateFile and CreateFile2 fill in the fixed arguments the
 * interface leaves out. The error helpers read the calling thread's last Win32 error, so they
 * reflect only the most recent failing call on that thread. OpenProcess returns its handle inside
 * a SafeHprocessWrapper rather than the raw Vanara type.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Vanara.InteropServices;
using Vanara.PInvoke;
using static Vanara.PInvoke.Kernel32;
using FileAccess = Vanara.PInvoke.Kernel32.FileAccess;

namespace CloudFileApi
{
   /// <summary>
   /// Implements the <see cref="IKernel32"/> interface using the Win32 API.
   /// </summary>
   /// <seealso cref="CloudFileApi.IKernel32" />
   public sealed class VanaraKernel32 : IKernel32
   {
      /// <inheritdoc />
      public static FileAccess ConvertFileAccess(System.IO.FileAccess access)
      {
         // Starts at zero, so an access value with neither flag set yields no rights. Read and
         // Write are checked separately, so ReadWrite, which has both bits, yields
         // FILE_GENERIC_READ | FILE_GENERIC_WRITE.
         FileAccess value = 0;
         if (access.HasFlag(System.IO.FileAccess.Read))
         {
            value |= FileAccess.FILE_GENERIC_READ;
         }
         if (access.HasFlag(System.IO.FileAccess.Write))
         {
            value |= FileAccess.FILE_GENERIC_WRITE;
         }

         return value;
      }

      /// <inheritdoc />
      public SafeHFILE CreateFile(string lpFileName,
                                  FileAccess dwDesiredAccess,
                                  FileShare dwShareMode,
                                  FileMode dwCreationDisposition,
                                  FileFlagsAndAttributes dwFlagsAndAttributes)
      {
         // Passes null security attributes and a default, null template handle. On failure the
         // returned SafeHFILE is invalid, so callers must check it before use.
         return Kernel32.CreateFile(
            lpFileName,
            dwDesiredAccess,
            dwShareMode,
            null,
            dwCreationDisposition,
            dwFlagsAndAttributes,
            default);
      }

      /// <inheritdoc />
      public SafeHFILE CreateFile2(string lpFileName,
                                   FileAccess dwDesiredAccess,
                                   FileShare dwShareMode,
                                   FileMode dwCreationDisposition,
                                   FileFlagsAndAttributes dwFileFlags)
      {
         // CreateFile2 requires dwSize to equal the structure size. The remaining fields, such as
         // the security attributes and template file, stay zeroed.
         CREATEFILE2_EXTENDED_PARAMETERS pCreateExParams = new CREATEFILE2_EXTENDED_PARAMETERS
         {
            dwFileFlags = dwFileFlags,
            dwSize = (uint)Marshal.SizeOf(typeof(CREATEFILE2_EXTENDED_PARAMETERS))
         };

         return Kernel32.CreateFile2(
            lpFileName,
            dwDesiredAccess,
            dwShareMode,
            dwCreationDisposition,
            ref pCreateExParams);
      }

      /// <inheritdoc />
      public T GetFileInformationByHandleEx<T>(HFILE hFile,
                                               FILE_INFO_BY_HANDLE_CLASS FileInformationClass) where T : struct
      {
         // T must be the structure that matches FileInformationClass, for example FILE_BASIC_INFO
         // for FileBasicInfo.
         return Kernel32.GetFileInformationByHandleEx<T>(hFile, FileInformationClass);
      }

      /// <inheritdoc />
      public bool MoveFile(string lpExistingFileName, string lpNewFileName)
      {
         return Kernel32.MoveFile(lpExistingFileName, lpNewFileName);
      }

      /// <inheritdoc />
      public Exception GetLastErrorAsException()
      {
         // Get the last error
         HRESULT errorCode = GetLastError();

         // If there was an error, construct an exception.
         return errorCode.Failed ? errorCode.GetException() : null;
      }

      /// <inheritdoc />
      public SafeSearchHandle FindFirstFileEx(string lpFileName,
                                              FINDEX_INFO_LEVELS fInfoLevelId,
                                              out WIN32_FIND_DATA lpFindFileData,
                                              FINDEX_SEARCH_OPS fSearchOp,
                                              IntPtr lpSearchFilter,
                                              FIND_FIRST dwAdditionalFlags)
      {
         // The search handle and the first result come back together. Later results come from
         // FindNextFile on that same handle until it returns false.
         return Kernel32.FindFirstFileEx(lpFileName, fInfoLevelId, out lpFindFileData, fSearchOp, lpSearchFilter, dwAdditionalFlags);
      }

      /// <inheritdoc />
      public bool FindNextFile(SafeSearchHandle hFindFile, out WIN32_FIND_DATA lpFindFileData)
      {
         return Kernel32.FindNextFile(hFindFile, out lpFindFileData);
      }

      /// <summary>
      /// Gets the thread's last error as an HRESULT.
      /// </summary>
      /// <returns>The value.</returns>
      private static HRESULT GetLastError()
      {
         // Convert the last Win32Error to an HResult.
         return (HRESULT)Vanara.PInvoke.Win32Error.GetLastError();
      }
      /// <inheritdoc />
      public Vanara.PInvoke.Win32Error GetLastWin32Error()
      {
         // Unlike GetLastErrorAsException, this returns the raw Win32 code, including success,
         // with no HRESULT conversion.
         return Vanara.PInvoke.Win32Error.GetLastError();
      }

      /// <inheritdoc />
      public ISafeHprocessWrapper OpenProcess(ACCESS_MASK dwDesiredAccess,  [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, uint dwProcessId)
      {
         // The wrapper is built even when OpenProcess fails, so callers must test IsInvalid before
         // using the handle.
         return new SafeHprocessWrapper(Kernel32.OpenProcess(dwDesiredAccess, bInheritHandle, dwProcessId));
      }

      /// <inheritdoc />
      public bool QueryFullProcessImageName(HPROCESS hProcess, PROCESS_NAME dwFlags, StringBuilder lpExeName, ref uint lpdwSize)
      {
         // On input lpdwSize holds the buffer capacity in characters. On output it holds the
         // length written, not counting the terminator.
         return Kernel32.QueryFullProcessImageName(hProcess, dwFlags, lpExeName, ref lpdwSize);
      }

      /// <inheritdoc />
      public UInt64 GetTickCount64()
      {
         // Returns milliseconds since system start. The 64-bit count avoids the wrap that the
         // 32-bit GetTickCount hits after about 49.7 days.
         return Kernel32.GetTickCount64();
      }
   }
}
