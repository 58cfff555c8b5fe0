using System;
using System.Diagnostics;
using System.Threading;

namespace JALVIREX.Core.Common
{
    /// <summary>
    /// Class to ensure exclusive handling of named objects.
    /// This type is taken from an article at 
    /// http://www.dotnetperls.com/named-lock
    /// </summary>
    [DebuggerDisplay("{_key}: {_refCount}")]
    public class NamedLock : IDisposable
    {
        private String _key;
        private NamedLockManager _namedLocker;
        /// <summary>
        /// Starts at 0. GetLock adds one per caller and each Dispose takes one away.
        /// </summary>
        private int _refCount;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key"></param>
        /// <param name="nl"></param>
        internal NamedLock(String key,
                           NamedLockManager nl)
        {
            _key = key;
            _namedLocker = nl;
        }

        /// <summary>
        /// The finalizer passes false, which does nothing. A lock that is never disposed keeps its
        /// count and stays in the manager's dictionary.
        /// </summary>
        ~NamedLock()
        {
            Dispose(false);
        }
            
        /// <summary>
        /// Adds a reference to a lock.
        /// </summary>
        internal void AddRef()
        {
            // Interlocked, so concurrent GetLock calls on the same name are all counted.
            Interlocked.Increment(ref _refCount);
        }

        /// <summary>
        /// Gets the reference count of the lock.
        /// </summary>
        public int RefCount
        {
            get { return _refCount; }
        }

        /// <summary>Releases all resources used by this <see cref="T:System.ComponentModel.Component" />.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each call decrements, so disposing twice releases two references. Below 1 the
                // name leaves the manager unless GetLock took it again meanwhile, and a later
                // GetLock creates a new NamedLock object.
                if (Interlocked.Decrement(ref _refCount) < 1)
                {
                    _namedLocker.RemoveLock(_key);
                }
            }
        }
    }
}
