using Autodesk.Extensions;
using System;
using System.Security.Cryptography;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Cryptography;

namespace Melvitia.Applications.Tray.Utilities
{
    class AnalyticsOxygenIdGenerator : IAnalyticsIdGenerator
    {
        private readonly SingleSignOn.ILoginManager _loginManager;
        private string _hashedRotatingUserId;

        public AnalyticsOxygenIdGenerator(SingleSignOn.ILoginManager loginManager)
        {
            Check.IsNotNull(loginManager, nameof(loginManager));
            _loginManager = loginManager;

            loginManager.LoginStatusChanged += LoginManager_LoginStatusChanged;
        }

        /// <summary>
        /// Per fluent guidelines for ID handling, this id should be persistent within the given session,
        /// yet reset after log off, and persist across user changed within that session.
        /// </summary>
        public string GetUniqueUserId()
        {
            return GetUniqueButRotatingUserId();
        }

        private void LoginManager_LoginStatusChanged(object sender, bool e)
        {
            // Clearing on any status change forces a rehash on the next authenticated call.
            _hashedRotatingUserId = null;
        }

        /// <summary>
        /// The hash is cached until login status changes, so one signed-in session reports a single
        /// ID and a new login yields a fresh one.
        /// </summary>
        private string GetUniqueButRotatingUserId()
        {
            if (_loginManager.IsAuthenticated())
            {
                if (string.IsNullOrEmpty(_hashedRotatingUserId))
                {
                    // The maintainer of the logic pattern should only use the user id specific to Oxygen,
                    // not any longer lived Fluent IDs.
                    string rotatingUserId = string.Format("{0}{1}", _loginManager.UserId, DateTime.Now.Year);
                    _hashedRotatingUserId = CryptographyUtils.InsecureHashStringForAnalytics(rotatingUserId);
                }

                return _hashedRotatingUserId;
            }
            else
            {
                // Signed-out callers all share this fixed placeholder, and nothing is cached for
                // them.
                return "1";
            }
        }
    }
}
