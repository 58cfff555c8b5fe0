/*
 * Builds the list of drive hubs (the user's own drive followed by each shared drive) from the
 * cached drive info and keeps that list until it is marked dirty. The cache becomes dirty in three
 * ways: an explicit SetCacheDirty call, any login status change, and a repeating timer. Each of
 * these clears the list under the same lock that GetHubs uses, and the next GetHubs call rebuilds
 * it. Dispose detaches the login handler and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Exceptions;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.Extensions;
using Autodesk.Extensions.Conversion;
using Melvitia.Connector.ADrive.DriveMicroService;
using Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes;
using Melvitia.Connector.Forge.Common;
using Melvitia.Connector.Forge.Common.Settings;

namespace Melvitia.Connector.ADrive
{
    internal class DriveMicroServiceHubCache : IHubCache, IDisposable
    {
        private readonly IDriveInfoCache _driveInfoCache;
        private readonly ISingleSignOnService _ssoService;
        private readonly System.Timers.Timer _cacheTimer;
        private readonly object _getHubsCacheLock = new object();
        private List<IHubDetails> _cachedHubs;
        private bool disposed;

        public DriveMicroServiceHubCache(
            IServerSettings settings,
            IDriveInfoCache driveInfoCache,
            ISingleSignOnService ssoService)
        {
            Check.IsNotNull(driveInfoCache, "driveInfoCache");
            Check.IsNotNull(ssoService, "ssoService");

            _driveInfoCache = driveInfoCache;
            _ssoService = ssoService;
            _ssoService.LoginStatusChanged += On_LoginStatusChanged;
            // The interval setting is in minutes. A setting of 30 gives 1,800,000 ms.
            // System.Timers.Timer repeats by default and raises Elapsed on a thread-pool thread.
            _cacheTimer = new System.Timers.Timer(TimeSpan.FromMinutes((double)settings.HubRefreshInterval).TotalMilliseconds);
            _cacheTimer.Elapsed += On_CacheTimerElapsed;
            _cacheTimer.Start();
        }

        public IEnumerable<IHubDetails> GetHubs()
        {
            lock (_getHubsCacheLock)
            {
                // An invalid login clears the cache and yields an empty sequence, so hubs from a
                // previous session are never returned.
                if (!Util.IsLoginValidWithRetry(_ssoService))
                {
                    _cachedHubs = null;
                    return Enumerable.Empty<IHubDetails>();
                }

                // Returns the cached list instance itself, not a copy.
                if (_cachedHubs != null)
                    return _cachedHubs;

                try
                {
                    UserInfo userInfo = _ssoService.GetUserInfo();
                    userInfo.GetNonNullOrThrow(nameof(userInfo), "GetHubs");

                    // Passing the id explicitly makes the drive-info cache compare against the
                    // same user that these hubs are being built for.
                    DriveInfoAttributes driveInfo = _driveInfoCache.GetDriveInfo(userInfo.Id);
                    string rootFolderUrn = ConvertRootFolderIdToRootFolderUrn(driveInfo.RootFolderId);
                    string hubId = ConvertCollectionIdToHubId(driveInfo.CollectionId);

                    _cachedHubs = new List<IHubDetails>();

                    // The user's own drive comes first, and its entitlement comes from the license
                    // flag. Shared drives that follow are always marked entitled.
                    _cachedHubs.Add(new DriveHubDetails(rootFolderUrn, DriveHubType.MyDrive, driveInfo.DriveLicenseValid,
                        userInfo, hubId, driveInfo.DriveWebUrl));

                    foreach (SharedDriveAttributes sharedDrive in driveInfo.SharedDrives)
                    {
                        string sdRootFolderUrn = ConvertRootFolderIdToRootFolderUrn(sharedDrive.RootFolderId);
                        string sdHubId = ConvertCollectionIdToHubId(sharedDrive.CollectionId);
                        
                        var sdOwner = new UserInfo(sharedDrive.DriveOwner.EmailId,
                            sharedDrive.DriveOwner.FirstName,
                            sharedDrive.DriveOwner.LastName,
                            sharedDrive.DriveOwner.UserId);

                        _cachedHubs.Add(new DriveHubDetails(sdRootFolderUrn, DriveHubType.Shared, true, sdOwner, sdHubId,
                            sharedDrive.DriveWebUrl));
                    }

                    return _cachedHubs;
                }
                catch (HttpExpectedException ex) when (ex.InnerException is UserDoesNotHaveDriveException)
                {
                    _cachedHubs = new List<IHubDetails>();
                    return _cachedHubs;
                }
            }
        }

        /// <summary>
        /// Returns the first hub from GetHubs. That is the user's own drive when loading succeeds,
        /// and null when the list is empty. The name argument is not used.
        /// </summary>
        public IHubDetails GetHubByName(string hubName)
        {
            return GetHubs().FirstOrDefault();
        }

        /// <summary>
        /// Behaves like GetHubByName: it returns the first hub and does not consult the argument.
        /// </summary>
        public IHubDetails GetHubByWipId(string wipId)
        {
            return GetHubs().FirstOrDefault();
        }

        public event EventHandler CacheMarkedDirty;

        /// <summary>
        /// The event is raised after the lock is released, so handlers run without holding the hub
        /// lock.
        /// </summary>
        public void SetCacheDirty()
        {
            lock (_getHubsCacheLock)
            {
                _cachedHubs = null;
            }
            CacheMarkedDirty?.Invoke(this, EventArgs.Empty);
        }

        private void On_LoginStatusChanged(object sender, LoginStatusChangedEventArgs e)
        {
            SetCacheDirty();
        }

        private void On_CacheTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            SetCacheDirty();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                _ssoService.LoginStatusChanged -= On_LoginStatusChanged;
                _cacheTimer.Dispose();
            }

            disposed = true;
        }

        /// <summary>
        /// URL-decodes the service's root folder id into a urn and throws if the result is null.
        /// </summary>
        private static string ConvertRootFolderIdToRootFolderUrn(string rootFolderId)
        {
            string rootFolderUrn = rootFolderId.SafeUrlDecode_RFC6920();
            rootFolderUrn.GetNonNullOrThrow(nameof(rootFolderUrn), "ConvertRootFolderIdToRootFolderUrn");
            return rootFolderUrn;
        }

        /// <summary>
        /// Prefixes the collection id with "drive:" and URL-encodes the whole string to form the
        /// hub id.
        /// </summary>
        private static string ConvertCollectionIdToHubId(string collectionId)
        {
            string hubId = ("drive:" + collectionId).SafeUrlEncode_RFC6920();
            hubId.GetNonNullOrThrow("rootFolderUrn", "ConvertCollectionIdToHubId");
            return hubId;
        }
    }
}
