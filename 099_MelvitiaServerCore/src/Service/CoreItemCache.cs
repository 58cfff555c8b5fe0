using Autodesk.Common.IO;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Caching;
using System.Timers;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;
using Melvitia.Common.Utilities;

namespace Melvitia.Server.Core.Service
{
    /// <summary>
    /// Caches CoreItems and associated PIDLs to support ChangeNotify
    /// </summary>
    /// <remarks>
    /// Why is this necessary? CoreItem may not have enough information to re-construct the PIDL,
    /// therefore we must CACHE the PIDL when it is first discovered.
    /// </remarks>
    internal class CoreItemWithPidl
    {
        public CoreItemWithPidl(CoreItem item) : this(item, null)
        {
        }

        public CoreItemWithPidl(CoreItem item, IEnumerable<byte[]> pidls)
        {
            Item = item;
            if (pidls != null)
            {
                foreach (var pidl in pidls)
                {
                    AddPidl(pidl);
                }
            }
        }

        public CoreItem Item { get; private set; }

        public IEnumerable<byte[]> Pidls => _pidls;

        private readonly List<byte[]> _pidls = new List<byte[]>();

        private readonly HashSet<int> _checksums = new HashSet<int>();

        private readonly object _cacheLock = new object();

        /// <summary>
        /// Duplicates are detected by checksum only, so two different PIDLs with the same byte sum
        /// are treated as one and the second is dropped.
        /// </summary>
        public void AddPidl(byte[] pidl, int? checksum_ = null)
        {
            int checksum = checksum_ ?? GetChecksum(pidl);
            lock (_cacheLock)
            {
                if (!_checksums.Contains(checksum))
                {
                    _checksums.Add(checksum);
                    _pidls.Add(pidl);
                }
            }
        }

        // Should use a more complex checksum calculation
        // but this is fast and works for now
        internal static int GetChecksum(byte[] array)
        {
            int chk = 0;
            for (int ix = 0; ix < array.Length; ++ix)
            {
                chk += array[ix];
            }
            return chk;
        }
    }

    internal static class CoreItemCache
    {
        private static System.Timers.Timer InitializeTimer()
        {
            // Each tick checks whether the user has become active again, so deferred refreshes are
            // delayed by at most about 5 seconds after activity resumes.
            var ret = new System.Timers.Timer { Interval = 5000 }; // check every 5 seconds
            ret.Elapsed += idleTimer_Elapsed;
            return ret;
        }

        /// <summary>
        /// Clear the cache
        /// </summary>
        public static void Clear()
        {
            _shortTermProviderCache.Clear();
        }

        /// <summary>
        /// Add a CoreItem to the cache
        /// </summary>
        /// <param name="item">CoreItem - if we don't have one just send 'null' into the pidl parameter</param>
        public static void Set(CoreItem item)
        {
            Set(item, null);
        }

        /// <summary>
        /// Add a CoreItem to the cache
        /// </summary>
        /// <param name="item">CoreItem</param>
        /// <param name="pidl">optional PIDL</param>
        /// <param name="checksum"></param>
        public static void Set(CoreItem item, byte[] pidl, int? checksum = null)
        {
            // The key comes from the serialized MelvitiaId, so one entry exists per data source and
            // relative path.
            var itemId = new MelvitiaId(item);
            string key = GetKey(itemId);

            // If there's an existing item for this key, keep the previous set of pidls
            IEnumerable<byte[]> initialPidls = null;
            // PIDLs from an earlier entry are carried into the new wrapper because the CoreItem
            // alone may not be enough to rebuild them.
            var existingValue = GetInternal(itemId);
            if (existingValue != null)
            {
                initialPidls = existingValue.Pidls;
            }
            CoreItemWithPidl replacement = new CoreItemWithPidl(item, initialPidls);

            // Add new pidl, then loop
            CacheItemPolicy cip;
            if ( pidl != null ) 
            {
                replacement.AddPidl(pidl, checksum);

                //If this is the result of an enumerate and has a PIDL, try adding corresponding child folder to parent PIDL
                if (replacement.Pidls.Count() == 1 && !replacement.Item.IsContainer)
                {
                    RelativePath relativeParent = new RelativePath(itemId.RelativePath).GetParentFolder();
                    CoreItemWithPidl cachedParent = CoreItemCache.Get(new MelvitiaId(itemId.DataSourceId, relativeParent.Value));
                    if (cachedParent != null && cachedParent.Pidls != null)
                    {
                        var lastItem = new ShellItemIdListAbsolute(pidl).LastId;
                        foreach (var p in cachedParent.Pidls)
                        {
                            var c = new ShellItemIdListAbsolute(p).Append(lastItem);
                            replacement.AddPidl(c.Bytes.ToArray());
                        }
                    }
                }
            }

            // An empty relative path means the data source root, which never expires; every other
            // entry slides and triggers a refresh when it expires.
            cip = string.IsNullOrEmpty(itemId.RelativePath) ? NeverExpirePolicy : SlidingExpirationPolicy;

            // Set cache entry, changing to replacement
            var cache = GetCacheById(itemId.DataSourceId);
            cache.Set(key, replacement, cip);
        }

        /// <summary>
        /// Gets a CoreItem from cache
        /// </summary>
        /// <param name="key">key to lookup</param>
        /// <returns>CoreItem or null</returns>
        public static CoreItemWithPidl Get(string key)
        {
            var itemId = MelvitiaId.Deserialize( key );
            return Get( itemId.DataSourceId, key );
        }

        public static CoreItemWithPidl Get(MelvitiaId itemId)
        {
            // Entries left by RemoveCoreItemButRetainPidls have a null Item and count as misses
            // here, though the string-key Get still returns them.
            var item = Get(itemId.DataSourceId, GetKey(itemId));
            if (item != null)
                if (item.Item != null)
                    return item;
            return null;
        }

        public static CoreItem Get(CoreItem item)
        {
            var itemId = new MelvitiaId(item);
            var itemWithPidl = Get(itemId);
            return itemWithPidl?.Item;
        }

        /// <summary>
        /// Return all cached folders for the given data source id
        /// </summary>
        /// <param name="dataSourceId">the DataSourceId Guid to use</param>
        /// <returns>Enumerable of cached folders</returns>
        public static IEnumerable<CoreItem> GetAllFolders(Guid dataSourceId)
        {
            var result = new List<CoreItem>();
            // A snapshot via ToList lets entries expire during the scan without breaking
            // enumeration.
            CoreItemCache.GetCacheById(dataSourceId).ToList().ForEach(item =>
            {
                var value = item.Value as CoreItemWithPidl;
                // Assumes every cache value is a CoreItemWithPidl; a different value type would
                // throw here.
                if (value.Item != null)
                {
                    if (value.Item.IsContainer)
                        result.Add(value.Item);
                }
            });
            return result;
        }

        /// <summary>
        /// Return all child folders for a given parent id
        /// </summary>
        public static IEnumerable<MelvitiaId> GetCachedMelvitiaIdsInFolder(ItemId parentContainerId, ChildOptions childOptions)
        {
            var parentContainerMelvitiaId = parentContainerId.ToMelvitiaId();
            var parentContainerRelativePath = new RelativePath(parentContainerMelvitiaId.RelativePath);
            // Cost is linear in the cache size: every entry is scanned and its parent path
            // compared, with no index by parent.
            return CoreItemCache.GetCacheById(parentContainerMelvitiaId.DataSourceId)
                .Select((item) => new { item, coreItemWithPidl = ((CoreItemWithPidl) item.Value)}) //project to the potentially null CoreItem
                .Where((a) => a.coreItemWithPidl.Item != null) //filter null
                .Select((a) => new { a, isContainer = a.coreItemWithPidl.Item.IsContainer})
                .Where((a) => (childOptions == ChildOptions.ContainersOnly && a.isContainer) || childOptions==ChildOptions.All)
                .Select((a) => new {a, melvitiaId = new MelvitiaId(a.a.coreItemWithPidl.Item) })
                .Where((a) => parentContainerMelvitiaId != a.melvitiaId) //don't include the parent itself
                .Select((a) => new { a, itemRelativePath = new RelativePath(a.melvitiaId.RelativePath) })
                .Where((a) => parentContainerRelativePath.Equals(a.itemRelativePath.GetParentFolder())) //only child items in cache
                .Select((a) => a.a.melvitiaId)
                .ToList();
        }

        /// <summary>
        /// Removes a CoreItem from cache
        /// </summary>
        /// <param name="key">key to remove</param>
        public static void Remove(string key)
        {
            var itemId = MelvitiaId.Deserialize(key);
            Remove(itemId.DataSourceId, key);
        }

        public static void Remove( MelvitiaId itemId )
        {
            var key = GetKey(itemId);
            Remove( itemId.DataSourceId, key );
        }

        /// <summary>
        /// Removes a CoreItem from cache without removing PIDLS (basically gets PIDLs out of memory)
        /// </summary>
        /// <param name="itemId">id of the item to remove</param>
        public static void RemoveCoreItemButRetainPidls(MelvitiaId itemId)
        {
            var key = GetKey(itemId);
            RemoveCoreItemButRetainPidls( itemId.DataSourceId, key );
        }

        /// <summary>
        /// Fires when sliding expiration timer expires for an entry
        /// </summary>
        private static void SlidingExpiration_RemovedCallback( CacheEntryRemovedArguments arguments)
        {
            // Only expiry prompts Explorer to refresh; explicit Remove or Set replacement does
            // not.
            if (arguments.RemovedReason != CacheEntryRemovedReason.Expired)
                return;

            var item = arguments.CacheItem.Value as CoreItemWithPidl;
            if (item == null)
                return;

            if (!item.Pidls.Any())
                return;

            foreach (var pidl in item.Pidls)
            {
                var idList = new ShellItemIdList(pidl);
                var parentPidl = idList.RemoveLastId();
                // A single-id PIDL has no parent left to refresh and is skipped.
                if (parentPidl.Count > 0)
                {
                    // While the user is idle, refreshes are queued and the timer is started so the
                    // refresh happens once activity resumes.
                    if (IsIdle())
                    {
                        if (!_idleTimer.Enabled)
                        {
                            _idleTimer.Start();
                        }
                        _deferredNotifications.Add(parentPidl);
                    }
                    else
                    {
                        ChangeNotifier.Notify(ShellChangeNotifyEvent.UpdateDir, parentPidl, false);
                    }
                }
            }
        }

        private static bool IsIdle()
        {
            return Hardware.GetIdleTime() > ConfigurationSettings.CoreItemCacheIdleThreshold;
        }

        private static void idleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Deferred notifications flush only once the user is active again; while idle, the
            // timer keeps ticking and the queue keeps growing.
            if (!IsIdle())
            {
                var notifications = _deferredNotifications.ToArray();
                // Swapping in a new bag before notifying means items added during the flush go to
                // the next batch; an add that races the swap can be lost.
                _deferredNotifications = new ConcurrentBag<ShellItemIdList>();
                _idleTimer.Stop();
                foreach (var notification in notifications)
                {
                    ChangeNotifier.Notify(ShellChangeNotifyEvent.UpdateDir, notification, false);
                }
            }
        }

        /// <summary>
        /// Constant that defines the sliding expiration timeout for caching
        /// </summary>
        private static readonly TimeSpan SlidingExpirationTimeSpan = ConfigurationSettings.CoreItemCacheExpiration;

        /// <summary>
        /// Cache item policy used to ensure sliding expiration and gets around the size limit
        /// </summary>
        private static readonly CacheItemPolicy SlidingExpirationPolicy = new CacheItemPolicy
                                                                          {
                                                                              SlidingExpiration = SlidingExpirationTimeSpan,
                                                                              RemovedCallback = SlidingExpiration_RemovedCallback
                                                                          };

        /// <summary>
        /// Has no expiration, so the callback fires only on other removal reasons and returns early
        /// without notifying.
        /// </summary>
        private static readonly CacheItemPolicy NeverExpirePolicy = new CacheItemPolicy
                                                                    {
                                                                        RemovedCallback = SlidingExpiration_RemovedCallback
                                                                    };

        private static ConcurrentBag<ShellItemIdList> _deferredNotifications = new ConcurrentBag<ShellItemIdList>();
        private static readonly System.Timers.Timer _idleTimer = InitializeTimer();

        private static MemoryCache GetCacheById(Guid id)
        {
            // One MemoryCache exists per data source, so Clear drops the dictionary of caches
            // without disposing them.
            return _shortTermProviderCache.GetOrAdd(id, i => new MemoryCache(i.ToString("D", CultureInfo.InvariantCulture)));
        }

        private static string GetKey(MelvitiaId itemId)
        {
            return itemId.Serialize();
        }

        private static CoreItemWithPidl GetInternal(MelvitiaId itemId)
        {
            return Get(itemId.DataSourceId, GetKey(itemId));
        }
        private static CoreItemWithPidl Get(Guid dataSourceId, string key)
        {
            var cache = GetCacheById(dataSourceId);
            return cache.Get(key) as CoreItemWithPidl;
        }
        private static void Remove(Guid dataSourceId, string key)
        {
            var cache = GetCacheById(dataSourceId);
            cache.Remove(key);
        }
        private static void RemoveCoreItemButRetainPidls(Guid dataSourceId, string key)
        {
            var cache = GetCacheById(dataSourceId);
            var item = cache.Remove(key) as CoreItemWithPidl;
            if (item == null)
                return;

            // Keeps the PIDLs with a null item so a later Set can reuse them, and expiry can still
            // notify Explorer.
            var replacement = new CoreItemWithPidl(null, item.Pidls);
            cache.Add( key, replacement, SlidingExpirationPolicy );
        }

        private static readonly ConcurrentDictionary<Guid, MemoryCache> _shortTermProviderCache = new ConcurrentDictionary<Guid, MemoryCache>();

    }
}
