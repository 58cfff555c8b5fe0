/*
 * Provides single sign-on through an identity SDK client created by Initialize. Until Initialize
 * succeeds, IsInitialized is false and every service call throws
 * SingleSignOnNotInitializedException through the Client property. Login-status handlers are not
 * stored here; they are attached to the shared notifier passed in, so they receive whatever that
 * notifier raises.
 */
using System;
using Autodesk.DesktopConnector.DataSources.API.Properties;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    internal sealed class IdSdkSingleSignOnService : ISingleSignOnService
    {
        private IIdSdkClient _client;
        private readonly LoginStatusChangeNotifier _loginStatusChangeNotifier;

        internal IdSdkSingleSignOnService(SingleSignOnEnvironment environment, LoginStatusChangeNotifier loginStatusChangeNotifier)
        {
            this.Environment = environment;
            // A notifier is required because event subscription is delegated to it.
            _loginStatusChangeNotifier = loginStatusChangeNotifier ?? throw new ArgumentNullException(nameof(loginStatusChangeNotifier));
        }

        /// <summary>
        /// Handlers are added to and removed from the notifier directly, so they stay attached even
        /// if this service is discarded while the notifier lives on.
        /// </summary>
        public event EventHandler<LoginStatusChangedEventArgs> LoginStatusChanged
        {
            add
            {
                _loginStatusChangeNotifier.LoginStatusChanged += value;
            }
            remove
            {
                _loginStatusChangeNotifier.LoginStatusChanged -= value;
            }
        }

        public bool IsInitialized => _client != null;

        public SingleSignOnEnvironment Environment { get; }

        /// <summary>
        /// Every public operation reads the client through this property, which is what turns a
        /// missing client into a SingleSignOnNotInitializedException.
        /// </summary>
        private IIdSdkClient Client => _client ?? throw new SingleSignOnNotInitializedException(Resources.SingleSignOnNotInitialized);

        /// <summary>
        /// The client is built before it is assigned, so if IdSdkClient's constructor throws, any
        /// previous client stays in place. Calling this again with success replaces the client.
        /// </summary>
        public void Initialize(SingleSignOnInitializationSettings initializationSettings)
        {
            var client = new IdSdkClient(initializationSettings);
            this.Initialize(client);
        }

        private void Initialize(IdSdkClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        public Uri SignUrlForBrowser(Uri url)
        {
            return this.Client.SignUrlForBrowser(url);
        }

        public string GetOAuth2Token(bool forceRefresh)
        {
            return this.Client.GetOAuth2Token(forceRefresh);
        }

        public bool IsOAuth2TokenExpired()
        {
            return this.Client.IsOAuth2TokenExpired();
        }

        public bool IsOAuth2TokenAvailable()
        {
            return this.Client.IsOAuth2TokenAvailable();
        }

        public void RefreshOAuth2Token(bool synchronous)
        {
            this.Client.RefreshOAuth2Token(synchronous);
        }

        public bool IsLoginValid()
        {
            return this.Client.IsLoginValid();
        }

        public UserInfo GetUserInfo()
        {
            return this.Client.GetUserInfo();
        }

        public bool LogOut()
        {
            return this.Client.LogOut();
        }
    }
}
