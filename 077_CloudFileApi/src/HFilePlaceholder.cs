/*
 * Wraps an owned Win32 file handle as a placeholder, exposing it to the base class as the
 * cloud-filter handle and running the base's synchronous hydrate and dehydrate work on the thread
 * pool.
 */
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using static Vanara.PInvoke.CldApi;
using Kernel32HFile = Vanara.PInvoke.Kernel32.SafeHFILE;
using HFILE = Vanara.PInvoke.HFILE;

namespace CloudFileApi
{
    internal sealed class HFilePlaceholder : Placeholder
    {
        private readonly Kernel32HFile _safeFile;

        internal HFilePlaceholder(Kernel32HFile safeFileHandle, string path, IPlaceholderDependencies dependencies, ILogger logger) : base(path, dependencies, logger)
        {
            Check.IsNotNull(safeFileHandle, nameof(safeFileHandle));
            _safeFile = safeFileHandle;
        }

        /// <summary>
        /// The token only prevents the work from starting; once it is running, hydration continues
        /// to the end.
        /// </summary>
        public override Task HydratePlaceholderAsync(CancellationToken ct) => Task.Run(HydratePlaceholderSynchronous, ct);

        /// <summary>
        /// This is the raw value of _safeFile, so it is valid only until DisposeReference closes
        /// it.
        /// </summary>
        internal override HFILE CFHandle => (HFILE) _safeFile;

        protected override void DisposeReference()
        {
            _safeFile.Dispose();
        }

        public override Task DehydratePlaceholderAsync(CancellationToken ct) => Task.Run(DehydratePlaceholderSynchronous, ct);
    }
}
