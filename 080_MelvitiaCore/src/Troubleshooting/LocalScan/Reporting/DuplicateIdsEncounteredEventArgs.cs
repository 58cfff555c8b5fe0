using System;

namespace Melvitia.Core.Troubleshooting.LocalScan.Reporting
{
    /// <summary>
    /// An <see cref="EventArgs" /> of the duplicate items.
    /// </summary>
    internal sealed class DuplicateIdsEncounteredEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the ArgumentException raised by the scan, which is treated as the duplicate-id
        /// signal.
        /// </summary>
        public DuplicateIdsEncounteredEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
