using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Vanara.PInvoke;

namespace CloudFileApi.Utilities
{
    internal sealed class LockCheck : ILockCheck
    {
        private readonly IPlaceholderFactory _placeholderFactory;

        private readonly IKernel32 _kernel32;

        private readonly INtDll _ntDll;

        private readonly ILockProcessFilter _lockCheckFilter;

        /// <summary>
        /// Initializes a new instance of the <see cref="LockCheck"/> class.
        /// </summary>
        public LockCheck(IPlaceholderFactory placeholderFactory, IKernel32 kernel32, INtDll ntDll, ILockProcessFilter lockCheckFilter)
        {
            Check.IsNotNull(placeholderFactory, nameof(placeholderFactory));
            Check.IsNotNull(kernel32, nameof(kernel32));
            Check.IsNotNull(ntDll, nameof(ntDll));
            Check.IsNotNull(lockCheckFilter, nameof(lockCheckFilter));

            _placeholderFactory = placeholderFactory;
            _kernel32 = kernel32;
            _ntDll = ntDll;
            _lockCheckFilter = lockCheckFilter;
        }

        /// <summary>
        /// Checks state of file to validate if we need to scan its locks.
        /// This work is unneccessary for files in the wrong state or if it is in use.
        /// </summary>
        /// <param name="path">Path to <see cref="IKernel32.CreateFile"/>.</param>
        public bool? ShouldGetProcessesUsingFile(string path)
        {
            Check.IsNotNull(path, nameof(path));

            // The placeholder is closed before CreateFile2 runs, so this handle cannot cause a
            // sharing violation.
            using (IPlaceholder placeholder = _placeholderFactory.TryOpenPlaceholder(path, 0, FileMode.Open, FileShare.ReadWrite | FileShare.Delete))
            {
                // no placeholder, nothing can lock it
                if (placeholder == null)
                {
                    return false;
                }

                PlaceholderAttributes? attributes = TryGetPlaceholderAttributes(placeholder);
                if (!attributes.HasValue)
                {
                    // there was a problem getting the attributes; it would be
                    // worth trying again later
                    return null;
                }

                // if the file isn't a placeholder or is dehydrated then nothing can be locking it
                if (!attributes.Value.HasFlag(PlaceholderAttributes.IsPlaceholder)
                    || attributes.Value.HasFlag(PlaceholderAttributes.Offline))
                {
                    return false;
                }
            }

            // Reached only for a placeholder that is not offline, which is the precondition for
            // the open test.
            return CheckIfFileLockedUsingCreateFile2(path);
        }

        private static PlaceholderAttributes? TryGetPlaceholderAttributes(IPlaceholder placeholder)
            => ExceptionUtils.IgnoreExceptionsOfType<PlaceholderAttributes, CloudFileApiException>(placeholder.GetPlaceholderAttributes);

        /// <summary>
        /// Use CreateFile2 w/ lpCreateFileEx to determine if the file is locked by other process(es).
        /// This should always be done after we have checked that the file isn't dehydrated.
        ///
        /// NOTE: This MUST be called after <see cref="ShouldGetProcessesUsingFile"/> otherwise it will lead to dehydration.
        /// </summary>
        private bool? CheckIfFileLockedUsingCreateFile2(string path)
        {
            // ERROR_SHARING_VIOLATION means another handle holds a conflicting share mode.
            const uint errorSharingViolation = 32;
            // An oplock that cannot be broken gives an unknown lock state, hence null.
            const uint errorCannotBreakOplock = 802;

            // The recall-on-open attribute is combined with a read-only open.
            var dwFileFlagsAndAttributes = FileFlagsAndAttributes.FILE_ATTRIBUTE_RECALL_ON_OPEN;

            using (var file = _kernel32.CreateFile2(path, Kernel32.FileAccess.GENERIC_READ, System.IO.FileShare.Read, FileMode.Open, dwFileFlagsAndAttributes))
            {
                // Read right after the call so that no other API call overwrites the error code.
                Win32Error lastError = _kernel32.GetLastWin32Error();
                if (lastError == errorCannotBreakOplock)
                {
                    return null;
                }

                return lastError == errorSharingViolation;
            }
        }

        /// <summary>
        /// Get a list of the processes locking the file at <paramref name="path"/>.
        /// </summary>
        public IEnumerable<ProcessInfo> GetProcessesUsingFile(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            IntPtr buffer = IntPtr.Zero;
            var iosb = default(NativeMethods.IO_STATUS_BLOCK);
            var ret = new List<ProcessInfo>();
            try
            {
                // some important file access and sharing modes
                // if we don't provide these then NtQueryInformationFile will fail
                // with STATUS_ACCESS_DENIED
#pragma warning disable SA1128
                using (Kernel32.SafeHFILE fileHandle = _kernel32.CreateFile(
                                   path.GetExtendedPath(),
                                   0,
                                                 FileShare.ReadWrite | FileShare.Delete,
                                                 FileMode.Open,
                                                 FileFlagsAndAttributes.FILE_FLAG_BACKUP_SEMANTICS))
                {
                    // A failed open yields an empty list rather than an error.
                    if (fileHandle.IsNull || fileHandle.IsInvalid)
                    {
                        return ret;
                    }

                    // skip any directories
                    try
                    {
                        // Directories are reported as having no lockers. A failure while reading
                        // the attributes also yields an empty list, unless it is an
                        // InvalidOperationException, which propagates.
                        var tagInfo = _kernel32.GetFileInformationByHandleEx<Kernel32.FILE_ATTRIBUTE_TAG_INFO>(fileHandle, Kernel32.FILE_INFO_BY_HANDLE_CLASS.FileAttributeTagInfo);
                        if (tagInfo.FileAttributes.HasFlag(FileFlagsAndAttributes.FILE_ATTRIBUTE_DIRECTORY))
                        {
                            return ret;
                        }
                    }
                    catch (Exception ex) when (!(ex is InvalidOperationException))
                    {
                        return ret;
                    }

                    // The first try uses 16 KB; each mismatch doubles it (32 KB, 64 KB, and so
                    // on). There is no upper bound.
                    uint size = 16 * 1024;
                    buffer = Marshal.AllocHGlobal((int)size);
                    while (true)
                    {
                        uint status = _ntDll.NtQueryInformationFile(fileHandle,
                                   ref iosb,
                                   buffer,
                                   size,
                                   NativeMethods.FILE_INFORMATION_CLASS.FileProcessIdsUsingFileInformation);

                        // NTSTATUS of STATUS_INFO_LENGTH_MISMATCH indicates that the size of the buffer
                        // provided is too small to contain the result of the query. We can call the query
                        // repeatedly with a progressively larger buffer until the error no longer occurs
                        // or we run into another error case.
                        const uint STATUS_INFO_LENGTH_MISMATCH = 0xc0000004;
                        if (status == STATUS_INFO_LENGTH_MISMATCH)
                        {
                            // The old buffer is freed before the larger one is allocated; the
                            // finally block frees only the last buffer.
                            Marshal.FreeHGlobal(buffer);
                            size *= 2;
                            buffer = Marshal.AllocHGlobal((int)size);
                            continue;
                        }

                        const int STATUS_SUCCESS = 0;
                        int statusValue = (int)status;
                        if (statusValue != STATUS_SUCCESS)
                        {
                            // Any other failure returns an empty list rather than throwing.
                            return ret;
                        }

                        IntPtr current = buffer;

                        // The PFILE_PROCESS_IDS_USING_FILE_INFORMATION structure has two fields
                        //      NumberOfProcessIdsInList and ProcessIdList[1]
                        // the total size of the structure varies (always containing the NumberOfProcessIdsInList
                        // and as many ProcessIdList entries as needed). Read it in.
                        var count = Marshal.ReadInt32(current);
                        current += IntPtr.Size;

                        for (int i = 0; i < count; ++i)
                        {
                            // Each entry is pointer-sized and narrowed to an int process id.
                            int processId = Marshal.ReadIntPtr(current).ToInt32();
                            // Processes rejected by the filter are left out of the result.
                            if (_lockCheckFilter.ShouldTrackProcess(processId, out string processName))
                            {
                                var info = new ProcessInfo(processName, processId);
                                ret.Add(info);
                            }

#pragma warning restore SA1128
                            current += IntPtr.Size;
                        }

                        break;
                    }
                }

                return ret;
            }
            catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
            {
                return ret;
            }
            finally
            {
                // The finally block frees the buffer on every exit path, including the early
                // returns.
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }
    }
}
