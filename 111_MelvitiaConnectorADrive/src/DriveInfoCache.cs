/*
 * Fetches the drive-info record from the drive microservice and caches it for one user at a time.
 * Every access happens under a single lock, so concurrent callers share one fetch. When the user
 * id changes, both the cached data and any remembered "user has no drive" failure are discarded.
 * Other failures are not remembered, so the next call retries the request.
 */
using System;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Autodesk.Http.Fluent;
using Melvitia.Connector.ADrive.DriveMicroService;
using Melvitia.Connector.ADrive.DriveMicroService.Requests;
using Melvitia.Connector.ADrive.DriveMicroService.Responses;
using Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Connector.ADrive
{
    internal sealed class DriveInfoCache : IDriveInfoCache
    {
        private readonly IDriveMicroService _driveService;
        private readonly ISingleSignOnService _ssoService;
        private readonly object _lock;
        private DriveInfoAttributes _driveInfo;
        /// <summary>
        /// Set only when the service reports that the user has no drive. Later calls for the same
        /// user rethrow this same exception object without calling the service.
        /// </summary>
        private HttpExpectedException _noDriveException;
        private string _cachedUserId;

        public DriveInfoCache(IDriveMicroService driveService, ISingleSignOnService ssoService)
        {
            _driveService = driveService;
            _ssoService = ssoService;
            _lock = new object();
        }

        public DriveInfoAttributes GetDriveInfo(string currentUserId = null)
        {
            lock (_lock)
            {
                // When the caller gives no id, the id is taken from the sign-on service. That id
                // is null when the login is invalid.
                var requestingUserId = currentUserId ?? CurrentUserId();

                // The comparison is ordinal, so ids that differ only by case count as different
                // users. Two null ids compare equal, so the cache is kept between them.
                if (!string.Equals(requestingUserId, _cachedUserId, StringComparison.Ordinal))
                {
                    // Clear the cache due to user changes
                    _driveInfo = null;
                    _noDriveException = null;
                    _cachedUserId = requestingUserId;
                }

                if (_noDriveException != null)
                    throw _noDriveException;

                if (_driveInfo == null)
                {
                    try
                    {
                        // Blocks the calling thread, with the lock held, until the asynchronous
                        // request completes.
                        JsonResponse<DriveInfoResponse> driveInfo =
                            _driveService.GetDriveInfoAsync(new DriveMicroServiceRequest()).GetSynchronousResult();
                        _driveInfo = driveInfo.Body.Data.Attributes;
                    }
                    catch (HttpExpectedException ex) when (ex.InnerException is UserDoesNotHaveDriveException)
                    {
                        _noDriveException = ex;
                        throw;
                    }
                }

                return _driveInfo;
            }
        }

        /// <summary>
        /// Returns null both when the login is invalid and when user info or its id is missing.
        /// </summary>
        private string CurrentUserId()
        {
            if (!_ssoService.IsLoginValid())
                return null; // Caching not possible
            return _ssoService.GetUserInfo()?.Id;
        }
    }
}
