using System;
using System.Runtime.Caching;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Parameter type for the removed event.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class CacheRemovedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Gets the cacheKey.
        /// </summary>
        public String CacheKey
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the removed reason.
        /// </summary>
        public String RemovedReason
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CacheRemovedEventArgs(String cacheKey, String removedReason)
        {
            // The removal reason is held as a plain string, not as a System.Runtime.Caching enum
            // value, so handlers compare text.
            this.CacheKey = cacheKey;
            this.RemovedReason = removedReason;
        }
    }
}
