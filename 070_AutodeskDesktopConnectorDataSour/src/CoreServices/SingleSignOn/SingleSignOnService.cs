using System;
using System.Collections.Generic;
using Autodesk.AdWebservices;
using Autodesk.DesktopConnector.DataSources.API.Properties;
using ManagedUserInfo = Autodesk.AdWebservices.ManagedUserInfo;
using SystemThread = System.Threading;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    internal class SingleSignOnService : ISingleSignOnService
    {
        #region constructor

        internal SingleSignOnService(SingleSignOnEnvironment environment, LoginStatusChangeNotifier loginStatusChangeNotifier)
        {
            _environment = environment;
            // The notifier keeps a reference to this service through the handler for as long as
            // the subscription lasts. It is never removed here.
            loginStatusChangeNotifier.LoginStatusChanged += LoginStatusChangeNotifier_LoginStatusChanged;
        }

        private void LoginStatusChangeNotifier_LoginStatusChanged(object sender, LoginStatusChangedEventArgs e)
        {
            // Re-raises the notifier's event with this service as the sender.
            LoginStatusChanged?.Invoke(this, e);
        }

        #endregion

        #region fields and properties

        private readonly SingleSignOnEnvironment _environment;

        private bool _initialized;

        /// <summary>
        /// Total number of SignRequest attempts, not retries after the first one.
        /// </summary>
        private const uint MAX_RETRY_ATTEMPTS_SIGN_REQUEST = 3;
        /// <summary>
        /// Milliseconds to wait after each failed attempt.
        /// </summary>
        private const uint DELAY_IN_RETRY_ATTEMPT = 1000;  // 1 second

        /**
         * This is a global object we need to use for synchronizing calls to ManagedAdWebServices when multiple
         * sessions are running simultaneously.  ManagedAdWebServices is not thread-safe.
         */
        private static readonly object _adWebServicesLock = new object();

        /// <inheritdoc/>
        public bool IsInitialized => _initialized;

        #endregion

        #region ISingleSignOnService implementation

        /// <inheritdoc/>
        public SingleSignOnEnvironment Environment => _environment;

        /// <inheritdoc/>
        public void Initialize(SingleSignOnInitializationSettings initializationSettings)
        {
            // Although the WCF client code does the ManagedAdWebService.Initialize, there is an Initialize
            // method in the core Authentication class in WAAD that we use for some operations which will fail if we
            // don't initialize here first.
            MakeAdWebServicesCall(() =>
                ManagedAdWebService.GetInstance()
                    .Initialize(initializationSettings.OAuth2Scopes));

            // Configure the rest of the SSO framework.  Instead of linking to the adWebServices.cpp functions in native
            // code to do this, use the wrapper for this as WAAD's own Authentication class requires us to set
            // these configuration parameters for all environments whenever we change environments.
            SetConfiguration(0, initializationSettings.ProductionSettings);
            SetConfiguration(1, initializationSettings.StagingSettings);
            SetConfiguration(2, initializationSettings.DevelopmentSettings);

            // The selected environment's settings are applied a second time so that its
            // SetConfiguration call is the last one made. An environment value outside these three
            // cases skips this step.
            switch (_environment)
            {
                case SingleSignOnEnvironment.Production:
                    SetConfiguration(0, initializationSettings.ProductionSettings);
                    break;
                case SingleSignOnEnvironment.Staging:
                    SetConfiguration(1, initializationSettings.StagingSettings);
                    break;
                case SingleSignOnEnvironment.Development:
                    SetConfiguration(2, initializationSettings.DevelopmentSettings);
                    break;
            }

            // Restore the login if it has expired
            MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance().RestoreLogin());

            // Passes true for the synchronous refresh, so the token refresh is requested before
            // initialization is marked complete.
            MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance().RefreshOAuth2Token(true));

            // Set only after every call above has returned. If any of them throws, the service
            // stays uninitialized and every public method keeps throwing
            // SingleSignOnNotInitializedException.
            _initialized = true;
        }

        /// <inheritdoc/>
        public Uri SignUrlForBrowser(Uri url)
        {
            ValidateInitialization();

            // AbsoluteUri requires a non-null, absolute url.
            return new Uri(MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance()
                .SignUrlForBrowser(url.AbsoluteUri, false)));
        }

        /// <inheritdoc/>
        public string GetOAuth2Token(bool forceRefresh)
        {
            ValidateInitialization();

            return MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance().GetOAuth2AccessToken(forceRefresh));
        }

        /// <inheritdoc/>
        public bool IsOAuth2TokenExpired()
        {
            ValidateInitialization();

            return MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance().IsOAuth2TokenExpired());
        }

        /// <inheritdoc/>
        public bool IsOAuth2TokenAvailable()
        {
            ValidateInitialization();
            return MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance().IsOAuth2TokenAvailable());
        }

        /// <inheritdoc/>
        public void RefreshOAuth2Token(bool synchronous)
        {
            ValidateInitialization();

            MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance().RefreshOAuth2Token(synchronous));
        }

        /// <inheritdoc/>
        public bool IsLoginValid()
        {
            ValidateInitialization();

            return MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance().IsLoginValid());
        }

        /// <inheritdoc/>
        public event EventHandler<LoginStatusChangedEventArgs> LoginStatusChanged;

        /// <inheritdoc/>
        public Uri SignRequest(Uri url, Dictionary<string, string> queryParameters)
        {
            ValidateInitialization();

            string signedRequestUrl = String.Empty;
            
            // Makes at most three attempts. Any exception or empty result counts as a failure and
            // is followed by a one-second sleep, including after the last attempt, so the worst
            // case adds about three seconds. The lock is taken per attempt, so other callers can
            // run during the sleeps.
            for (int retryAttempt = 0; retryAttempt < MAX_RETRY_ATTEMPTS_SIGN_REQUEST; retryAttempt++)
            {
                try
                {
                    signedRequestUrl = MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance()
                        .SignRequest(url.AbsoluteUri, queryParameters));
                }
                catch (Exception)
                {
                    // The exception is dropped so that the loop can retry.
                    signedRequestUrl = string.Empty;
                }

                if (!string.IsNullOrEmpty(signedRequestUrl))      break; // success

                SystemThread.Thread.Sleep(TimeSpan.FromMilliseconds(DELAY_IN_RETRY_ATTEMPT));
            }

            // If every attempt failed, the string is still empty here, and the Uri constructor
            // throws.
            return new Uri(signedRequestUrl);
        }

        /// <inheritdoc/>
        public UserInfo GetUserInfo()
        {
            ValidateInitialization();

            // Returns null instead of user information when the login is not valid.
            if (!IsLoginValid()) return null;

            ManagedUserInfo userInfo = null;
            // The result is assigned inside the lambda, so it is read while the lock is held.
            MakeAdWebServicesCall(() => userInfo = ManagedAdWebService.GetInstance().GetUserInfo());
            return new UserInfo(userInfo);
        }

        /// <inheritdoc/>
        public bool LogOut()
        {
            ValidateInitialization();

            // Short-circuits: LogOut is never called when the login is invalid, and false is
            // returned.
            return IsLoginValid() && MakeAdWebServicesCall(() => ManagedAdWebService.GetInstance().LogOut());
        }

        #endregion

        #region helper methods

        // For consolidated configuration for ADP V11.3.  Note that this is available in exactly the same
        // form here in ADP V12.0 but we stay on this approach until we decide to upgrade to a new flavor
        // of WAAD for DC-16719.
        private static void SetConfiguration(int environment, SingleSignOnEnvironmentSettings settings)
        {
            // A null settings object leaves that environment unconfigured without raising an
            // error.
            if (settings == null) return;

            MakeAdWebServicesCall(() =>
                ManagedAdWebService.GetInstance().SetConfiguration(
                    environment,
                    settings.EncryptedOxygenConsumerKey,
                    settings.EncryptedOxygenConsumerSecret,
                    settings.EncryptedOAuth2ConsumerKey,
                    settings.EncryptedOAuth2ConsumerSecret)
            );
        }

        private void ValidateInitialization()
        {
            // Every public operation except Initialize goes through this guard.
            if (!IsInitialized)
                throw new SingleSignOnNotInitializedException(Resources.SingleSignOnNotInitialized);
        }

        private static T MakeAdWebServicesCall<T>(Func<T> func)
        {
            // The lock is static, so calls from every instance of this service are serialized
            // through the one ManagedAdWebService instance.
            lock (_adWebServicesLock)
            {
                return func();
            }
        }

        /// <summary>
        /// Wraps the action as a function so both overloads share the same lock path.
        /// </summary>
        private static void MakeAdWebServicesCall(Action action)
        {
            MakeAdWebServicesCall(() =>
            {
                action();
                return true;
            });
        }

        #endregion
    }
}
