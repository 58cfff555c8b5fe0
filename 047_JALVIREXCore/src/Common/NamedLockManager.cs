using System;
using System.Collections.Concurrent;

namespace JALVIREX.Core.Common
{
    /// <summary>
    /// Class for managing named locks.
    /// </summary>
    /// <remarks>
    /// This class is taken from the articles found at http://www.dotnetperls.com/named-lock.
    /// </remarks>
    public class NamedLockManager
    {
        /// <summary>
        /// Names compare case-insensitively under the invariant culture, so "A" and "a" share one
        /// lock.
        /// </summary>
        private readonly ConcurrentDictionary<string, NamedLock> _lockDict =
                        new ConcurrentDictionary<String, NamedLock>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Gets a lock of the given name.
        /// </summary>
        /// <param name="name">The name of the lock.</param>
        /// <returns>A <see cref="NamedLock"/></returns>
        /// <remarks>
        /// Defines a lock of the given name if not existing.
        /// </remarks>
        public NamedLock GetLock(String name)
        {
            // GetOrAdd and AddRef run under the same lock as RemoveLock, so a name cannot be
            // removed between the two. AddRef runs on the returned object.
            lock (_lockDict)
            {
                NamedLock r = _lockDict.GetOrAdd(name, (s) =>
                {
                    return new NamedLock(name, this);
                });
                r.AddRef();
                return r;
            }
        }

        /// <summary>
        /// Removes the named lock of the given name.
        /// </summary>
        /// <param name="name">Type of the name of the lock to remove.</param>
        public void RemoveLock(String name)
        {
            // Removing a name that is absent does nothing, and a name that GetLock has taken
            // again since its count reached 0 stays.
            lock (_lockDict)
            {
                if (_lockDict.TryGetValue(name, out NamedLock r) && r.RefCount < 1)
                {
                    _lockDict.TryRemove(name, out r);
                }
            }
        }
    }
}
