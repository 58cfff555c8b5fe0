/*
 * Wraps an owned Cloud Files oplock handle as a placeholder, exposing its raw value as the file
 * handle and running the base's synchronous hydrate and dehydrate work on the thread pool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;

namespace CloudFileApi
{
    internal sealed class OpLockPlaceholder : Placeholder
    {
        private readonly SafeHCFFILE _safeOplockHandle;

        public OpLockPlaceholder(SafeHCFFILE safeOplockHandle, string path, IPlaceholderDependencies dependencies, ILogger logger) : base(path, dependencies, logger)
        {
            Check.IsNotNull(safeOplockHandle, nameof(safeOplockHandle));
            _safeOplockHandle = safeOplockHandle;
        }

        /// <summary>
        /// The casts go through HCFFILE and IntPtr to reinterpret the same raw value as HFILE,
        /// while _safeOplockHandle keeps ownership.
        /// </summary>
        internal override HFILE CFHandle => (HFILE) (IntPtr) (HCFFILE) _safeOplockHandle;
        public override Task DehydratePlaceholderAsync(CancellationToken ct) => Task.Run(DehydratePlaceholderSynchronous, ct);
        /// <summary>
        /// Cancelling ct only stops work that has not started.
        /// </summary>
        public override Task HydratePlaceholderAsync(CancellationToken ct) => Task.Run(HydratePlaceholderSynchronous, ct);

        protected override void DisposeReference()
        {
            // After this, CFHandle refers to a closed handle.
            _safeOplockHandle.Dispose();
        }

        /// <summary>
        /// The disposer is built from CloudFilterApi and the oplock handle.
        /// </summary>
        internal override IWin32HandleDisposer UsingWin32Handle() =>
            new Win32HandleDisposer(CloudFilterApi, _safeOplockHandle);
    }
}
