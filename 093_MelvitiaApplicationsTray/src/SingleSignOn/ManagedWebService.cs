/*
 * Adapts the single-sign-on web service wrapper to the tray's own interface. The constructor
 * initializes the wrapper once, under a lock, passing the server environment, no parent window and
 * the language tag of the current UI culture. After that, most members simply forward to the
 * wrapper. Login status callbacks from the wrapper are converted to the tray's own event type and
 * trigger a token refresh when the login is valid. They are then passed to the notifier set
 * through SetLoginStatusNotifier.
 */
using AdWebServiceWrapper;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.Core.Utils;
using System;
using System.Globalization;
using Melvitia.Applications.Tray.Properties;
using Autodesk.Common.Logging;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal sealed class ManagedWebService : IManagedWebService
    {
        private static readonly object _lock = new object(); // Used as a lock object for thread safety.
        /// <summary>
        /// Optional. When it is null, status changes are still converted and still refresh the
        /// token, but they reach no listener.
        /// </summary>
        private Action<NotifierEventArgs> _loginStatusNotifier;
        private ManagedAdWebService _managedAdWebService;
        /// <summary>
        /// Set only after the initialization work has returned; TryCompleteProductConfiguration
        /// reports this flag.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Guards LogIn against re-entry: a second call made while one is still running returns
        /// false at once.
        /// </summary>
        private bool _loginInProgress;

        public void SetLoginStatusNotifier(Action<NotifierEventArgs> loginStatusNotifier)
        {
            _loginStatusNotifier = loginStatusNotifier;
        }

        public ManagedWebService(IEnvironmentProvider environmentProvider)
        {
            Autodesk.Extensions.Check.IsNotNull(environmentProvider, nameof(environmentProvider));
            // Make sure it's not initialized twice
            // Use a thread lock to ensure only one thread at a time can do that or else, we'll have a lot of pop-ups that should have been shown only once.

            var serverEnv = (int)environmentProvider.Environment;

            var loginDlgParent = IntPtr.Zero; // For now, we don't need a parent to the LoginDlg.
            var loginUiCulture = CultureInfo.CurrentUICulture;

            // The environment, parent window and culture are captured now and used later, inside
            // the lock.
            Action initUnderlock = () => Initialize(serverEnv, loginDlgParent, loginUiCulture);
            InitializeUnderLock(initUnderlock);
        }

        /// <summary>
        /// The product configuration is complete once the web service has been initialized.
        /// </summary>
        public bool TryCompleteProductConfiguration() => _initialized;

        // Just used for unit test.
        public void Initialize()
        {
        }

        // Use this function in the constructor to ensure only one thread at a time can access and do the work
        private void InitializeUnderLock(Action createWebService)
        {
            // The check outside the lock skips locking once initialization is done. The check
            // inside the lock stops a thread that was waiting from running the work a second time.
            if (_initialized)
            {
                return;
            }
            lock (_lock)
            {
                if (_initialized)
                {
                    return;
                }
                createWebService();
                // Set only after the work returns; if the work throws, the flag stays false and
                // the exception leaves the constructor.
                _initialized = true;
            }
        }

        private void Initialize(int serverEnv, IntPtr loginDlgParent, CultureInfo loginUiCulture)
        {
            _managedAdWebService = ManagedAdWebService.GetInstance();
            // The callback registered here is how login status changes reach this class; a null
            // culture passes a null language tag.
            _managedAdWebService.Initialize(serverEnv, loginDlgParent, LoginStatuschanged, loginUiCulture?.IetfLanguageTag);
        }

        private void LoginStatuschanged(AdWebServiceWrapper.NotifierEventArgs status)
        {
            var userStatus = status.GetStatus();
            // Converts the wrapper's status value into the tray's login state type before anything
            // else uses it.
            var statusEvent = new NotifierEventArgs((NotifierEventArgs.UserLoginState)Enum.Parse(userStatus.GetType(), userStatus.ToString()));

            // Runs before the notifier, so by the time listeners are told, any refresh for a valid
            // login has already been requested.
            RefreshOAuth2TokenIfLoggedIn();

            if (_loginStatusNotifier != null)
            {
                _loginStatusNotifier(statusEvent);
            }
        }

        /// <summary>
        /// Like the other forwarding members, this relies on the wrapper that was assigned during
        /// construction.
        /// </summary>
        public bool LogOut()
        {
            return _managedAdWebService.LogOut();
        }


        public string GetOAuth2AccessToken()
        {
            return _managedAdWebService.GetOAuth2AccessToken();
        }

        public bool RefreshOAuth2Token(bool waitToFinish)
        {
            return _managedAdWebService.RefreshOAuth2Token(waitToFinish);
        }

        public string DisplayName()
        {
            var info = _managedAdWebService.GetUserInfo();
            // Fills the DisplayName resource format with the first name and then the last name,
            // formatted for the current culture.
            return string.Format(CultureInfo.CurrentCulture, Resources.DisplayName, info.FirstName, info.LastName);
        }

        public string UserId()
        {
            return _managedAdWebService.GetUserInfo().Id;
        }

        public string EmailAddress()
        {
            return _managedAdWebService.GetUserInfo().Email;
        }

        public bool IsLoggedIn()
        {
            return _managedAdWebService.IsLoggedIn();
        }

        public bool LogIn()
        {
            if (_loginInProgress)
            {
                return false;
            }
            _loginInProgress = true;
            try
            {
                // The login result is kept and returned only after the refresh and the user-info
                // logging, both of which act only when the login is valid.
                var loginResult = _managedAdWebService.LogIn();

                RefreshOAuth2TokenIfLoggedIn();
                LogUserInfo();

                return loginResult;
            }
            finally
            {
                // Cleared even if LogIn or the logging throws, so a later LogIn can run.
                _loginInProgress = false;
            }
        }

        /// <summary>
        /// Requests a token refresh with waitToFinish set to true, but only when the wrapper
        /// reports a valid login; otherwise it does nothing.
        /// </summary>
        private void RefreshOAuth2TokenIfLoggedIn()
        {
            if (_managedAdWebService.IsLoginValid())
            {
                _managedAdWebService.RefreshOAuth2Token(true);
            }
        }

        /// <summary>
        /// Writes the user's email, first name, last name and id as fields of an info log entry
        /// tagged SSO and EventLog. Nothing is written when the login is not valid or no logger is
        /// set.
        /// </summary>
        private void LogUserInfo()
        {
            if (_managedAdWebService.IsLoginValid())
            {
                var info = _managedAdWebService.GetUserInfo();
                Logging.Logger?.Log(LogType.Info, new[] { "SSO", "EventLog" }, new[] {
                    KeyValuePairUtils.CreateStringPair("Email", info.Email),
                    KeyValuePairUtils.CreateStringPair("FirstName", info.FirstName),
                    KeyValuePairUtils.CreateStringPair("LastName", info.LastName),
                    KeyValuePairUtils.CreateStringPair("ID", info.Id) },
                    @"User {UserName} logged in", info.Name);
            }
        }

        public bool Uninitialize()
        {
            return _managedAdWebService.Uninitialize();
        }

        public bool IsLoginValid()
        {
            return _managedAdWebService.IsLoginValid();
        }

        public void SetProxyAuthenticationDialogText(string caption, string message)
        {
            _managedAdWebService.SetProxyAuthenticationDialogText(caption, message);
        }
    }
}
