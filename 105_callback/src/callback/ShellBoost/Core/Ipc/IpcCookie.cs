/*
 * Keeps a process-wide registry that maps cookies to live objects, so that only a number needs to
 * cross the process boundary. Objects made in this process get a new value from an atomic counter
 * through Create. Objects handed over by native callers are registered under the caller's native
 * value and process id through the Associate methods, and a second map goes from the bare native
 * value back to the full cookie. The Get methods rebuild a cookie from its type, value and process
 * id to find the object again. Remove, RemoveNative and Scavenge release entries and dispose any
 * removed value that is IDisposable.
 */
using callback.ShellBoost.Core.Client;
using callback.ShellBoost.Core.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace callback.ShellBoost.Core.Ipc
{
    /// <summary>
    /// Identity is the triple of type, value and process id; creation time is left out of equality
    /// so that a cookie rebuilt for lookup matches the stored one.
    /// </summary>
    internal struct IpcCookie : IEquatable<IpcCookie>, IIpcDictionaryConvertible
    {
        /// <summary>
        /// Read once per process; Create and the local Get methods stamp every cookie with it.
        /// </summary>
        private static readonly int _currentProcessId = Process.GetCurrentProcess().Id;
        private static readonly ConcurrentDictionary<IpcCookie, object> _objects = new ConcurrentDictionary<IpcCookie, object>();
        /// <summary>
        /// Keyed by the bare native number only, so when two Associate calls use the same number,
        /// the last one wins the mapping even if the process ids differ.
        /// </summary>
        private static readonly ConcurrentDictionary<long, IpcCookie> _nativeCookies = new ConcurrentDictionary<long, IpcCookie>();
        /// <summary>
        /// Starts at 1 and is pre-incremented, so the first cookie value handed out is 2, then 3,
        /// and so on.
        /// </summary>
        private static long _counter = 1;

        private long _value;
        private int _processId;
        private IpcCookieType _type;

        /// <summary>
        /// Set only in the constructor; Scavenge reads it from the stored keys to age entries out.
        /// </summary>
        private readonly DateTime _creationTime;

        public static int CurrentProcessId => _currentProcessId;

        private IpcCookie(IpcCookieType type, long value, int processId)
        {
            _creationTime = DateTime.UtcNow;
            _type = type;
            _value = value;
            _processId = processId;
        }

        public long Value => _value;
        public int ProcessId => _processId;
        public DateTime CreationTime => _creationTime;
        public IpcCookieType Type => _type;
        
        public static int Count => _objects.Count;
        public static int NativeCookiesCount => _nativeCookies.Count;

        private static IpcCookie Create(IpcCookieType type)
        {
            // Interlocked keeps values unique when several threads create cookies at once.
            long cookieValue = Interlocked.Increment(ref _counter);
            return new IpcCookie(type, cookieValue, _currentProcessId);
        }

        public static IpcCookie Create(OnDemandDataObject value)
        {
            IpcCookie cookie = Create(IpcCookieType.OnDemandDataObject);
            Add(cookie, value);
            return cookie;
        }

        public static IpcCookie Create(ShellFolderServer.CompositeMenu value)
        {
            IpcCookie cookie = Create(IpcCookieType.ShellMenu);
            Add(cookie, value);
            return cookie;
        }

        public static IpcCookie Create(IpcStream value)
        {
            IpcCookie cookie = Create(IpcCookieType.IpcStream);
            Add(cookie, value);
            return cookie;
        }

        public static OnDemandDataObject GetOnDemandDataObject(long cookie, bool allowDefault)
        {
            // Type and current process id are filled in here because only the number travels
            // across IPC; a value that was registered under another type will not match.
            IpcCookie ipcCookie = new IpcCookie(IpcCookieType.OnDemandDataObject, cookie, _currentProcessId);
            return Get<OnDemandDataObject>(ipcCookie, allowDefault);
        }

        public static IpcStream GetIpcStream(long cookie, bool allowDefault)
        {
            IpcCookie ipcCookie = new IpcCookie(IpcCookieType.IpcStream, cookie, _currentProcessId);
            return Get<IpcStream>(ipcCookie, allowDefault);
        }

        public static ShellFolderServer.CompositeMenu GetCompositeMenu(long cookie, bool allowDefault)
        {
            IpcCookie ipcCookie = new IpcCookie(IpcCookieType.ShellMenu, cookie, _currentProcessId);
            return Get<ShellFolderServer.CompositeMenu>(ipcCookie, allowDefault);
        }

        public static void AssociateShellContent(long nativeCookie, int processId, ShellContent value)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.ShellContent, nativeCookie, processId);
            // The native map is written before Add, so it already points at the new cookie when
            // Add runs.
            _nativeCookies[nativeCookie] = cookie;
            Add(cookie, value);
        }

        public static void AssociatePropertyStore(long nativeCookie, int processId, PropertyStore value)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.PropertyStore, nativeCookie, processId);
            _nativeCookies[nativeCookie] = cookie;
            Add(cookie, value);
        }

        public static void AssociateShellItemEnumerator(long nativeCookie, int processId, IEnumerator<ShellItem> value)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.ShellItemIEnumerator, nativeCookie, processId);
            _nativeCookies[nativeCookie] = cookie;
            Add(cookie, value);
        }

        public static void AssociateShellItemList(long nativeCookie, int processId, List<ShellItem> value)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.ShellItemList, nativeCookie, processId);
            _nativeCookies[nativeCookie] = cookie;
            Add(cookie, value);
            // Each new list starts a background pass that trims ShellItemList entries older than
            // the cached pidl duration; the call is not awaited, so this method returns before the
            // pass ends.
            ScavengeAsync(IpcCookieType.ShellItemList, NativeProxy.Default.CachedPidlDuration);
        }

        private static void ScavengeAsync(IpcCookieType? filterType, TimeSpan maxDelta) => Task.Run(() => Scavenge(filterType, maxDelta));
        /// <summary>
        /// Works on snapshots of both maps, so concurrent adds during a pass are not seen. Entries
        /// from a process that is no longer running are dropped whatever their type. Only entries
        /// matching filterType are aged against maxDelta, measured from creation rather than from
        /// last use. For example, with a 30s maxDelta, an entry created 45s ago is trimmed.
        /// </summary>
        public static void Scavenge(IpcCookieType? filterType, TimeSpan maxDelta)
        {
            // Caches one liveness lookup per process id for this pass, so many entries from one
            // process cost a single GetProcessById call.
            Dictionary<int, bool> alivePid = new Dictionary<int, bool>();
            KeyValuePair<IpcCookie, object>[] objects = _objects.ToArray();
            KeyValuePair<long, IpcCookie>[] cookies = _nativeCookies.ToArray();

            // Remove drops only the native entry whose key equals the cookie's value; the snapshot
            // scan also clears any other native number that still points at this cookie.
            void TRIM(IpcCookie key)
            {
                if (Remove(key))
                {
                    foreach (KeyValuePair<long, IpcCookie> kv in cookies)
                    {
                        if (kv.Value == key)
                        {
                            _nativeCookies.TryRemove(kv.Key, out _);
                        }
                    }
                }
            }

            foreach (KeyValuePair<IpcCookie, object> kv in objects)
            {
                IpcCookie key = kv.Key;
                int pid = key.ProcessId;
                if (!alivePid.TryGetValue(pid, out bool isAlive))
                {
                    Process p = null;
                    try
                    {
                        // GetProcessById throws when no process has that id, so a failed lookup
                        // leaves p null and marks the process dead.
                        p = Process.GetProcessById(pid);
                    }
                    catch
                    {
                    }
                    isAlive = p != null;
                    alivePid[pid] = isAlive;
                }
                if (!isAlive)
                {
                    TRIM(key);
                    continue;
                }

                if (filterType.HasValue && filterType.Value != key.Type)
                    continue;

                DateTime activityTime = key._creationTime;
                TimeSpan delta = DateTime.UtcNow - activityTime;
                if (delta > maxDelta)
                {
                    TRIM(key);
                    continue;
                }
            }

            // A last sweep removes native mappings whose cookie is no longer in the object map,
            // including ones left by earlier removals.
            foreach (KeyValuePair<long, IpcCookie> kv in cookies)
            {
                if (!_objects.ContainsKey(kv.Value))
                {
                    _nativeCookies.TryRemove(kv.Key, out _);
                    continue;
                }
            }
        }

        public static PropertyStore GetPropertyStore(long nativeCookie, int processId, bool allowDefault)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.PropertyStore, nativeCookie, processId);
            return Get<PropertyStore>(cookie, allowDefault);
        }
        public static ShellContent GetShellContent(long nativeCookie, int processId, bool allowDefault)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.ShellContent, nativeCookie, processId);
            return Get<ShellContent>(cookie, allowDefault);
        }
        public static IEnumerator<ShellItem> GetShellItemIEnumerator(long nativeCookie, int processId, bool allowDefault)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.ShellItemIEnumerator, nativeCookie, processId);
            return Get<IEnumerator<ShellItem>>(cookie, allowDefault);
        }
        public static List<ShellItem> GetShellItemList(long nativeCookie, int processId, bool allowDefault)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.ShellItemList, nativeCookie, processId);
            return Get<List<ShellItem>>(cookie, allowDefault);
        }

        private static void Add(IpcCookie cookie, object value)
        {
            // A second registration of the same type, value and process id is refused with
            // InvalidOperationException rather than replacing the first object.
            if (!_objects.TryAdd(cookie, value))
                throw new InvalidOperationException();
        }

        /// <summary>
        /// A missing key returns defaultValue whatever allowDefault is. With allowDefault, a null
        /// or wrongly typed stored value yields default(T). Without it, the cast at the end throws
        /// for a stored object of another type.
        /// </summary>
        private static T Get<T>(IpcCookie cookie, bool allowDefault, T defaultValue = default)
        {
            if (!_objects.TryGetValue(cookie, out object value))
                return defaultValue;

            if (allowDefault)
            {
                if (value == null)
                    return default;
                else if (!typeof(T).IsAssignableFrom(value.GetType()))
                    return default;
            }
            return (T)value;
        }

        /// <summary>
        /// The caller does not say the type, so every IpcCookieType is tried under both the given
        /// process id and this process's id, and the number of objects removed is returned. It
        /// stops early once both maps are empty.
        /// </summary>
        public static int RemoveNative(long cookie, int processId)
        {
            int removedCount = 0;

            foreach (IpcCookieType type in Enum.GetValues(typeof(IpcCookieType)))
            {
                if (_objects.Count == 0 && _nativeCookies.Count == 0)
                    return removedCount;
                if (Remove(new IpcCookie(type, cookie, processId), out _))
                {
                    removedCount++;
                }
                if (Remove(new IpcCookie(type, cookie, _currentProcessId), out _))
                {
                    removedCount++;
                }
            }

            return removedCount;
        }

        public static bool Remove(IpcCookie cookie) => Remove(cookie, out _);
        /// <summary>
        /// Disposal errors are swallowed so that removal still reports success. value is null when
        /// nothing was removed, so only an object actually taken out of the map is disposed.
        /// </summary>
        public static bool Remove(IpcCookie cookie, out object value)
        {
            _nativeCookies.TryRemove(cookie.Value, out _);
            bool removed = _objects.TryRemove(cookie, out value);

            if (value is IDisposable disposable)
            {
                try
                {
                    disposable.Dispose();
                }
                catch
                {
                }
            }
            return removed;
        }

        public static IpcCookie AssociateShellMenu(ShellMenu value)
        {
            IpcCookie cookie = Create(IpcCookieType.ShellMenu);
            // The menu gets its cookie before registration, so it already carries it when Add
            // makes it visible to lookups.
            value._cookie = cookie;
            Add(cookie, value);
            return cookie;
        }

        public static ShellMenu GetShellMenu(long nativeCookie, bool allowDefault)
        {
            IpcCookie cookie = new IpcCookie(IpcCookieType.ShellMenu, nativeCookie, _currentProcessId);
            return Get<ShellMenu>(cookie, allowDefault);
        }

        public override string ToString() => _type + " (pid:" + _processId + ") " + _value.ToHex() + " " + DateTime.Now.TimeOfDay;

        #region IEquatable<IpcCookie>

        /// <summary>
        /// Built from the same three fields as Equals, keeping hashing consistent with equality for
        /// the dictionary keys.
        /// </summary>
        public override int GetHashCode() => _type.GetHashCode() ^ _processId ^ _value.GetHashCode();
        public override bool Equals(object obj) => obj is IpcCookie o && o._type == _type && o._value == _value && o._processId == _processId;
        public bool Equals(IpcCookie other) => other._type == _type && other._value == _value && other._processId == _processId;
        /// <summary>
        /// Only the numeric value is serialized; the receiver has to supply type and process id
        /// again, as the Get methods do.
        /// </summary>
        object IIpcDictionaryConvertible.Convert() => _value;
        public static bool operator ==(IpcCookie left, IpcCookie right) => left._type == right._type && left._value == right._value && left._processId == right._processId;
        public static bool operator !=(IpcCookie left, IpcCookie right) => left._type != right._type || left._value != right._value || left._processId != right._processId;

        #endregion
    }
}
