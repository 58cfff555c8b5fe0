using System;
using System.Runtime.Caching;

namespace JALVIREX.Core.Caching
{
    /// <summary>
    /// Carries the key and item of a cache event. Both are set once in the constructor and never
    /// changed afterwards.
    /// </summary>
    internal class CacheEventArgs<T> : EventArgs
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
        /// Gets the data item.
        /// </summary>
        public T Data
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CacheEventArgs(String cacheKey, T data)
        {
            this.CacheKey = cacheKey;
            this.Data = data;
        }
    }
}
