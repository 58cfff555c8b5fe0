/*
 * Keeps an in-memory map of the signed-in user's hubs, keyed by WipId, and reloads it from the
 * A360 connection only when marked dirty. A repeating timer and login status changes both mark it
 * dirty; the reload itself is deferred to the next lookup. A reload asks only for the configured
 * editions, attaches each hub's owner from the returned people, cleans hub names for file-system
 * use, applies the optional filter and then swaps in a fresh dictionary. Dispose unhooks the login
 * event and disposes the timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.A360.Client.Entities;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Connector.Forge.Common.Authentication;
using Melvitia.Connector.Forge.Common.Connections.A360;
using Melvitia.Connector.Forge.Common.Settings;
using Timer = System.Timers.Timer;


namespace Melvitia.Connector.Forge.Common
{
    internal sealed class HubCache : IHubCache, IDisposable
    {
        private readonly IServerSettings _settings;
        private readonly HubEditions _hubEditionFilter;
        /// <summary>
        /// Optional extra filter over the loaded hubs; when null, every hub of the requested
        /// editions is kept.
        /// </summary>
        private readonly Func<IEnumerable<IHubDetails>, IEnumerable<IHubDetails>> _hubFilter;
        private readonly string _requestIdPrefix;
        /// <summary>
        /// Either passed in or fetched lazily on first load by GetA360Connection, then reused.
        /// </summary>
        private IA360Connection _a360Connection;

        private readonly Timer _cacheTimer;
        private readonly ISingleSignOnService _singleSignOnService;
        private bool _disposed;

        /// <summary>
        /// Volatile because readers use it without the lock; a reload replaces the whole instance
        /// rather than editing it.
        /// </summary>
        private volatile ConcurrentDictionary<string, IHubDetails> _hubsByWipId = new ConcurrentDictionary<string, IHubDetails>(StringComparer.Ordinal);
        /// <summary>
        /// Starts true so the first lookup triggers a load.
        /// </summary>
        private bool _cacheDirty = true;

        /// <summary>
        /// Lock for protecting hub retrieval from network.
        /// </summary>
        private readonly object _loadCacheLock = new object();

        public HubCache(
            IServerSettings settings,
            ISingleSignOnService singleSignOnService,
            HubEditions hubEditionFilter,
            Func<IEnumerable<IHubDetails>, IEnumerable<IHubDetails>> hubFilter,
            string requestIdPrefix)
        {
            Check.IsNotNull(singleSignOnService, "singleSignOnService");

            _settings = settings;
            _hubEditionFilter = hubEditionFilter;
            _hubFilter = hubFilter;
            _requestIdPrefix = requestIdPrefix;
            _singleSignOnService = singleSignOnService;

            _singleSignOnService.LoginStatusChanged += On_LoginStatusChanged;

            // HubRefreshInterval is in minutes, so a value of 15 gives 900000 ms between dirty
            // marks.
            _cacheTimer = new Timer(TimeSpan.FromMinutes(_settings.HubRefreshInterval).TotalMilliseconds);
            _cacheTimer.Elapsed += cacheTimer_Elapsed;
            _cacheTimer.Start();
        }

        public HubCache(
            IServerSettings settings,
            ISingleSignOnService singleSignOnService,
            HubEditions hubEditionFilter,
            Func<IEnumerable<IHubDetails>, IEnumerable<IHubDetails>> hubFilter,
            string requestIdPrefix,
            IA360Connection a360Connection) : this(settings, singleSignOnService, hubEditionFilter, hubFilter, requestIdPrefix)
        {
            _a360Connection = a360Connection;
        }

        public void SetCacheDirty()
        {
            // The flag is written under the load lock so it cannot interleave with a running
            // reload; the event is raised after the lock is released.
            lock (_loadCacheLock)
                _cacheDirty = true;

            CacheMarkedDirty?.Invoke(this, EventArgs.Empty);
        }

        internal IA360Connection GetA360Connection()
        {
            if (_a360Connection == null)
                _a360Connection = AuthenticationUtil.GetExistingA360Connection(_settings, _singleSignOnService, _requestIdPrefix);

            // Still null after the lookup means no existing session, so callers get an
            // authentication failure rather than null.
            if (_a360Connection == null)
                throw new AuthenticationFailedException();

            return _a360Connection;
        }

        /// <summary>
        /// Occurs when the cache is marked dirty.
        /// </summary>
        public event EventHandler CacheMarkedDirty;

        public IEnumerable<IHubDetails> GetHubs()
        {
            LoadCacheIfNecessary();

            // Values of the current snapshot; a later reload swaps in a new dictionary and does
            // not change this one.
            return _hubsByWipId.Values;
        }

        public IHubDetails GetHubByName(string hubName)
        {
            LoadCacheIfNecessary();

            // Case-insensitive name match; returns null when none match, and SingleOrDefault
            // throws if two hubs share a name ignoring case.
            return _hubsByWipId.Values.SingleOrDefault(h => h.Name.Equals(hubName, StringComparison.OrdinalIgnoreCase));
        }

        public IHubDetails GetHubByWipId(string hubId)
        {
            LoadCacheIfNecessary();

            // WipId match is ordinal and case-sensitive; hub stays null when absent.
            _hubsByWipId.TryGetValue(hubId, out IHubDetails hub);

            return hub;
        }

        private void On_LoginStatusChanged(object sender, LoginStatusChangedEventArgs e)
        {
            SetCacheDirty();
        }

        private void cacheTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            SetCacheDirty();
        }

        private void LoadCacheIfNecessary()
        {
            lock (_loadCacheLock)
            {
                if (_cacheDirty)
                {
                    // Without a valid login the cache is emptied and the flag stays dirty, so the
                    // next lookup checks the login again.
                    if (!Util.IsLoginValidWithRetry(_singleSignOnService))
                    {
                        _hubsByWipId.Clear();
                        return;
                    }

                    var connection = GetA360Connection();

                    // For example Personal | Team becomes "personal" and "business".
                    var editions = ConvertHubEditionToA360EditionStrings(_hubEditionFilter);
                    var options = new A360Connection.GetHubsOptions { Editions = editions };

                    var getHubsResult = connection.GetHubs(options);

                    var hubs = GetHubTypes(getHubsResult.Hubs);

                    var people = getHubsResult.People;

                    // Owner ids are matched ignoring case; ToDictionary throws if the response has
                    // duplicate person ids.
                    var peopleDictionary = people.ToDictionary(p => p.Id, StringComparer.OrdinalIgnoreCase);

                    var hubDetails = hubs
                        .Select(h => new HubDetails(h, OwnerForHub(peopleDictionary, h)))
                        .ToArray();

                    // Names are cleaned before filtering, so GetHubByName compares against the
                    // cleaned names.
                    hubDetails.ForEach(h => h.Name = Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(h.Name));

                    var dictionary = _hubFilter == null 
                        ? hubDetails 
                        : _hubFilter(hubDetails);

                    //Recreate new dictionary to make sure this.GetHubs(), which does not lock this.loadCacheLock lock when reading from the dictionary, won't 
                    //be disrupted by reentrant code like MyFiles provider adding System fodlers to that dictionary to be resolved in the case of unknown hub provider
                    _hubsByWipId = new ConcurrentDictionary<string, IHubDetails>(
                        dictionary.ToDictionary(h => h.WipId, StringComparer.Ordinal),
                        StringComparer.Ordinal);
                }

                // Reached only when the load did not throw, so a failed reload is retried on the
                // next lookup.
                _cacheDirty = false;
            }
        }

        /// <summary>
        /// Returns the hub's owner only when the relationship points to a "people" entry with a
        /// non-empty id that appears in the people list; otherwise returns null.
        /// </summary>
        private static Person OwnerForHub(Dictionary<string, Person> personDictionary, Hub hub)
        {
            var owner = hub?.Relationships?.Owner?.Data;

            if (owner?.Type is null || !TypeIsEqual(owner?.Type, "people"))
                return null;

            var id = owner?.Id;

            if (string.IsNullOrEmpty(id))
                return null;

            if (!personDictionary.TryGetValue(id, out Person person))
                return null;

            return person;
        }

        private static IEnumerable<Hub> GetHubTypes(IEnumerable<Hub> hubs)
        {
            return FilterByType(hubs, "hubs");
        }

        /// <summary>
        /// Keeps entries whose Type equals the given string ignoring case.
        /// </summary>
        private static IEnumerable<Hub> FilterByType(IEnumerable<Hub> hubs, string type)
        {
            return hubs.Where(h => TypeIsEqual(h.Type, type));
        }

        private static bool TypeIsEqual(string type1, string type2)
        {
            return type1.Equals(type2, StringComparison.OrdinalIgnoreCase);
        }

        public void Dispose()
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
                return;

            _disposed = true;

            _singleSignOnService.LoginStatusChanged -= On_LoginStatusChanged;

            _cacheTimer?.Dispose();
        }

        /// <summary>
        /// Team maps to "business"; with no flags set, the list is empty.
        /// </summary>
        private static IEnumerable<string> ConvertHubEditionToA360EditionStrings(HubEditions hubEdition)
        {
            var list = new List<string>();

            if (hubEdition.HasFlag(HubEditions.Personal))
                list.Add("personal");

            if (hubEdition.HasFlag(HubEditions.Drive))
                list.Add("drive");

            if (hubEdition.HasFlag(HubEditions.Team))
                list.Add("business");

            return list;
        }

        /// <summary>
        /// Checks Personal first, then Drive, and treats anything else as Team.
        /// </summary>
        public static HubEditions GetHubEdition(IHubDetails hub)
        {
            if (hub.IsPersonalEdition)
                return HubEditions.Personal;

            if (hub.IsDriveEdition)
                return HubEditions.Drive;

            return HubEditions.Team;
        }
    }
}
