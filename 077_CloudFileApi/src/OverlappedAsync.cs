using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;
using Microsoft.Win32.SafeHandles;
using Vanara.PInvoke;

namespace CloudFileApi
{
    /// <summary>
    /// One overlapped call on a file handle: the call gets an OVERLAPPED whose event signals the
    /// end of a pending operation; Task completes then, and cancelling the token cancels the I/O.
    /// </summary>
    internal sealed class OverlappedAsync : IOverlappedAsync
    {
        private static readonly HRESULT IoPending = new Win32Error(Win32Error.ERROR_IO_PENDING).ToHRESULT();

        public OverlappedAsync(SafeFileHandle safeFileHandle, Func<IntPtr, HRESULT> overlappedFunc, CancellationToken ct)
        {
            var done = new ManualResetEvent(false);
            IntPtr overlapped = Marshal.AllocHGlobal(Marshal.SizeOf<NativeOverlapped>());
            Marshal.StructureToPtr(new NativeOverlapped { EventHandle = done.SafeWaitHandle.DangerousGetHandle() }, overlapped, false);

            void Release()
            {
                Marshal.FreeHGlobal(overlapped);
                done.Dispose();
            }

            HRESULT result = overlappedFunc(overlapped);
            if (result != IoPending)
            {
                Release();
                Task = result.Succeeded ? Task.CompletedTask : Task.FromException(result.GetException());
                return;
            }

            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            CancellationTokenRegistration cancel = ct.Register(() => CancelIoEx(safeFileHandle, overlapped));
            RegisteredWaitHandle? wait = null;
            wait = ThreadPool.RegisterWaitForSingleObject(done, (_, _) =>
            {
                cancel.Dispose();
                wait?.Unregister(null);
                bool cancelled = ct.IsCancellationRequested;
                Release();
                if (cancelled) completion.TrySetCanceled(ct); else completion.TrySetResult(true);
            }, null, Timeout.Infinite, true);
            Task = completion.Task;
        }

        public Task Task { get; }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CancelIoEx(SafeFileHandle file, IntPtr overlapped);
    }
}
