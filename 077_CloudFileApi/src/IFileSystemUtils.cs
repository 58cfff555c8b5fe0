/*
 * Wraps a native overlapped call on a file handle, given as a function from IntPtr to HRESULT,
 * into a cancellable IOverlappedAsync.
 */
using Melvitia.Common.Utilities.IO;
using Microsoft.Win32.SafeHandles;
using System;
using System.Threading;
using Vanara.PInvoke;

namespace CloudFileApi
{
	public interface IFileSystemUtils
	{
		IOverlappedAsync CreateOverlappedAsync(SafeFileHandle safeFileHandle, Func<IntPtr, HRESULT> overlappedFunc, CancellationToken ct);
	}
}
