/*
 * Holds one process-wide registry that maps each cache name to its listeners. It also has handlers
 * that pass CodeReference cache events (removed, fetched, added, cleared) to every listener
 * registered under that name. Listeners are added and removed through Register and Deregister on
 * the shared Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.Core.Caching;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Caching.Diagnostics
{
    public class CacheWatcher
    {
        #region PRIVATE MEMBERS
        /// <summary>
        /// Lazy&lt;T&gt; with its default mode creates the single instance on first access to
        /// Instance, once, even when accessed from several threads.
        /// </summary>
        private static readonly Lazy<CacheWatcher> _lazy = new Lazy<CacheWatcher>(() =>
        {
            return new CacheWatcher();
        });
        private bool m_IsInitialized;
        /// <summary>
        /// Each list is created by the first Register call for its name and is not removed again,
        /// even when it becomes empty.
        /// </summary>
        private Dictionary<FrameworkCacheNames, List<ICacheEventsListener>> m_Listeners = new Dictionary<FrameworkCacheNames, List<ICacheEventsListener>>();

        private CacheWatcher()
        { }
        #endregion


        public static CacheWatcher Instance
        {
            get { return _lazy.Value; }
        }

        public void Register(FrameworkCacheNames cacheName, ICacheEventsListener listener)
        {
            if (listener == null)
            {
                throw new ArgumentException(Resource.ListenerCannotBeNull);
            }

            // The null check throws ArgumentException rather than ArgumentNullException. No
            // duplicate check is made, so a listener registered twice receives each event twice.
            if (!m_Listeners.Keys.Contains(cacheName))
            {
                m_Listeners.Add(cacheName, new List<ICacheEventsListener>());
            }
            m_Listeners[cacheName].Add(listener);
        }

        public void Deregister(FrameworkCacheNames cacheName, ICacheEventsListener listener)
        {
            if (listener == null)
            {
                throw new ArgumentException(Resource.ListenerCannotBeNull);
            }
            List<ICacheEventsListener> listeners;
            if (m_Listeners.TryGetValue(cacheName, out listeners))
            {
                // Remove drops only the first occurrence. An unknown name or a listener that is
                // not registered leaves the registry unchanged.
                if (listeners.Contains(listener))
                {
                    listeners.Remove(listener);
                }
            }
        }

        #region Private methods
        private void cache_ItemRemoved(object sender, CacheRemovedEventArgs<GetReferencesResultCacheItem> e)
        {
            List<ICacheEventsListener> listeners;

            // Every handler looks up CodeReference listeners regardless of the sender, because the
            // event arguments are typed to GetReferencesResultCacheItem.
            if (m_Listeners.TryGetValue(FrameworkCacheNames.CodeReference, out listeners))
            {
                foreach (var listener in listeners)
                {
                    listener.OnItemRemoved(e.CacheKey);
                }
            }
        }

        private void cache_ItemFetched(object sender, CacheEventArgs<GetReferencesResultCacheItem> e)
        {
            List<ICacheEventsListener> listeners;

            if (m_Listeners.TryGetValue(FrameworkCacheNames.CodeReference, out listeners))
            {
                foreach (var listener in listeners)
                {
                    // Metadata is built inside the loop, so each listener gets its own
                    // CacheItemMetaData instance.
                    var metadata = e.Data.CopyToMetadata(e.CacheKey);
                    metadata.LastCacheAction = CacheActions.Fetched;

                    listener.OnItemFetched(metadata);
                }
            }
        }

        private void cache_ItemAdded(object sender, CacheEventArgs<GetReferencesResultCacheItem> e)
        {
            List<ICacheEventsListener> listeners;

            if (m_Listeners.TryGetValue(FrameworkCacheNames.CodeReference, out listeners))
            {
                foreach (var listener in listeners)
                {
                    var metadata = e.Data.CopyToMetadata(e.CacheKey);
                    metadata.LastCacheAction = CacheActions.Added;

                    listener.OnItemAdded(metadata);
                }
            }
        }

        private void cache_CacheCleared(object sender, EventArgs e)
        {
            List<ICacheEventsListener> listeners;

            if (m_Listeners.TryGetValue(FrameworkCacheNames.CodeReference, out listeners))
            {
                foreach (var listener in listeners)
                {
                    listener.OnCacheCleared(FrameworkCacheNames.CodeReference);
                }
            }
        }
        #endregion
    }
}
