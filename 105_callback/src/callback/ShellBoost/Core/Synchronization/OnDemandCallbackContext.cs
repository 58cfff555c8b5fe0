using System;
using System.Threading;

using IpcServer = callback.ShellBoost.Core.Ipc.IpcServer;
using SB_CALLBACK_INFO = callback.ShellBoost.Core.Ipc.IpcServer.SB_CALLBACK_INFO;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// On-demand hydration callback context.
    /// </summary>
    public class OnDemandCallbackContext :
        IEquatable<OnDemandCallbackContext>
    {
        /// <summary>
        /// These two keys alone identify a callback. Equality, hashing and ToString use nothing
        /// else.
        /// </summary>
        internal long _connectionKey;
        internal long _transferKey;

        internal OnDemandCallbackContext(ref SB_CALLBACK_INFO info)
        {
            _connectionKey = info.ConnectionKey;
            _transferKey = info.TransferKey;
            FileSize = info.FileSize;
            FullPath = info.FullPath;
            // Process details are optional. When absent, the process strings stay null and
            // ProcessId stays 0, so callers must not treat 0 as a real process.
            var processInfo = info.ProcessInfo;
            if (processInfo.HasValue)
            {
                ProcessImagePath = processInfo.Value.ImagePath;
                ProcessId = processInfo.Value.ProcessId;
                ProcessPackageName = processInfo.Value.PackageName;
                ProcessApplicationId = processInfo.Value.ApplicationId;
            }
        }

        /// <summary>
        /// Gets the file process image path name.
        /// </summary>
        public string ProcessImagePath { get; }
        /// <summary>
        /// Gets the file process ID.
        /// </summary>
        public int ProcessId { get; }
        /// <summary>
        /// Gets the file size.
        /// </summary>
        public long FileSize { get; }
        /// <summary>
        /// Gets the process UWP package name.
        /// </summary>
        public string ProcessPackageName { get; }
        /// <summary>
        /// Gets the process UWP application ID.
        /// </summary>
        public string ProcessApplicationId { get; }
        /// <summary>
        /// Gets the file full path.
        /// </summary>
        public string FullPath { get; }
        /// <summary>
        /// Gets the cancellation token. When this token is cancelled the callback is aborted.
        /// </summary>
        public CancellationToken CancellationToken { get; internal set; }
        /// <summary>
        /// Gets the offset of the hydration range.
        /// Reserved.
        /// </summary>
        public long? Offset { get; internal set; }
        /// <summary>
        /// Gets the reason why the file is being dehydrated.
        /// Reserved.
        /// </summary>
        public OnDemandDehydrationReason? LastDehydrationReason { get; internal set; }
        /// <summary>
        /// Gets the last time the file was dehydrated (before the callback).
        /// Reserved.
        /// </summary>
        public DateTime? LastDehydrationTime { get; internal set; }
        /// <summary>
        /// Gets the I/O flags associated.
        /// Reserved.
        /// </summary>
        public OnDemandFetchDataFlags? FetchDataFlags { get; internal set; }
        /// <summary>
        /// Gets the supplied offset for the hydration.
        /// Reserved.
        /// </summary>
        public long? OptionalFileOffset { get; internal set; }
        /// <summary>
        /// Gets the supplied length for the hydration.
        /// Reserved.
        /// </summary>
        public long? OptionalLength { get; internal set; }
        /// <summary>
        /// Gets the count.
        /// Reserved.
        /// </summary>
        public long? Count { get; internal set; }

        /// <summary>
        /// Two contexts with the same keys are equal even if their path, size or process details
        /// differ. This keeps them consistent as dictionary or set keys.
        /// </summary>
        public bool Equals(OnDemandCallbackContext other)
        {
            return other != null &&
                _connectionKey == other._connectionKey &&
                _transferKey == other._transferKey;
        }

        public override bool Equals(object obj)
        {
            var other = obj as OnDemandCallbackContext;
            // The "as" cast yields null for a null argument or another type, so both compare
            // unequal.
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            // XOR keeps hashes consistent with Equals, but swapped keys collide. For example,
            // (1,2) and (2,1) hash the same, and equal keys such as (5,5) hash to 0. Equals still
            // tells them apart.
            return _connectionKey.GetHashCode() ^ _transferKey.GetHashCode();
        }

        public override string ToString()
        {
            // Produces the form "connection:transfer", for example "5:12".
            return _connectionKey.ToString() + ":" + _transferKey.ToString();
        }
    }
}
