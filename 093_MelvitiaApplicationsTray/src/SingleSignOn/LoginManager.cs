using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Branding;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Core.ActivityLogger;
using Melvitia.Server.Core.SingleSignOn;
using SingleSignOnEnvironment = Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Tasks;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal sealed class LoginManager : ILoginManager
    {
        #region Private Objects

        private readonly IManagedWebService _managedWebService;
        private readonly IEnvironmentProvider _environmentProvider;
        private readonly ILoginStatePoller _loginStatePoller;
        private readonly ILogger _logger;
        private readonly ITaskFactory _taskFactory;
        private readonly IAuthActivityLogger _authActivityLogger;
        private volatile bool _isLoginStatusChangeActionInProgress;
        #endregion //Private Objects

        #region Public Properties

        public bool IsLoginStatusChangeActionInProgress => _isLoginStatusChangeActionInProgress;

        public SingleSignOnEnvironment Environment => _environmentProvider.Environment;

        public event EventHandler<bool> LoginStatusChanged;
        public event EventHandler<IrrevocableCancelEventArgs> LoginValidator;
        public event EventHandler<CancelEventArgs> PreLogout;

        #endregion //Public Properties

        #region Constructor

        public LoginManager(IManagedWebService webService, IEnvironmentProvider environmentProvider, ILoginStatePoller loginStatePoller, ILogger logger, ITaskFactory taskFactory, IAuthActivityLogger authActivityLogger)
        {
            _managedWebService = webService;
            _environmentProvider = environmentProvider;
            _loginStatePoller = loginStatePoller;
            _logger = logger.CreateContextLogger(Tags.Sso);
            _taskFactory = taskFactory;
            _authActivityLogger = authActivityLogger;
            InitializeOxygen();
        }

        #endregion //Constructor

        #region Public Methods

        /// <summary>
        /// Instantiates the Oxygen interface for SSO
        /// This simply sets up the objects. It does not determine if a user is signed in or not
        /// </summary>
        private void InitializeOxygen()
        {
            _managedWebService.SetProxyAuthenticationDialogText(Branding.Properties.Resources.ProductName, Resources.ProxyPromptText);
            _managedWebService.SetLoginStatusNotifier(LoginStatusChangedHandler);
        }


        /// <summary>
        /// This method should be called to initialize the login status
        /// </summary>
        public Task InitializeAsync()
        {
            return ValidateLoginAsync();
        }

       


        /// <summary>
        /// When the web service notifies this manager that the user has signed in or out, we need to:
        /// 1.  Start or stop polling the login state
        /// 2.  Validate the login and notify subscribers of the new status
        /// </summary>
        internal async void LoginStatusChangedHandler(NotifierEventArgs e)
        {
            try
            {
                // TokenRefreshed, AccountCreated and None leave polling as it is but still
                // revalidate and raise LoginStatusChanged.
                if (e.State == NotifierEventArgs.UserLoginState.LoggedIn)
                {
                    _loginStatePoller.StartPolling();
                }
                else if (e.State == NotifierEventArgs.UserLoginState.LoggedOut)
                {
                    _loginStatePoller.StopPolling();
                }
                _isLoginStatusChangeActionInProgress = true;

                // The pause and the in-progress flag are set before validation, so callers
                // checking IsLoginStatusChangeActionInProgress see true while it runs; the sleep
                // blocks the notifying thread, since nothing has been awaited yet.
                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(200));

                // A cancelled validation has already called Logout, so subscribers are not told of
                // a login that was vetoed.
                if (!await ValidateLoginAsync().ConfigureAwait(false))
                {
                    return;
                }
                bool isLoggedIn = IsAuthenticated();
                LoginStatusChanged?.Invoke(this, isLoggedIn);
            }
            finally
            {
                // Cleared on every path, including a veto or an exception from a subscriber.
                _isLoginStatusChangeActionInProgress = false;
            }
        }

        /// <summary>
        /// Returns false only when a LoginValidator subscriber cancelled; a signed-out or expired
        /// session counts as nothing to veto and returns true.
        /// </summary>
        private async Task<bool> ValidateLoginAsync()
        {
            if (!_managedWebService.IsLoggedIn())
            {
                return true;
            }

            if (!_managedWebService.IsLoginValid())
            {
                _authActivityLogger.LogLogin("session_expired");
                return true;
            }

            var args = new IrrevocableCancelEventArgs();

            var invocationList = LoginValidator?.GetInvocationList();
            var numberOfSubscribers = invocationList?.Length ?? 0;

            _logger.Log(LogType.Debug, "Firing LoginValidator with {0} subscribers", numberOfSubscribers);
            // Subscribers run synchronously here and may add tasks to DependentTasks; every one is
            // awaited before IsCancelled is read, so a subscriber can veto asynchronously.
            LoginValidator?.Invoke(this, args);

            // No ConfigureAwait here, so the rest resumes on the captured context, unlike the
            // await in the handler.
            await Task.WhenAll(args.DependentTasks);

            _logger.Log(LogType.Debug, "Login validation complete, cancelled={0}", args.IsCancelled);

            if (args.IsCancelled)
            {
                _authActivityLogger.LogLogin("cancelled");
                // Logout raises PreLogout, which can itself cancel, so a vetoed login may remain
                // signed in.
                Logout();
            }
            else
            {

                _authActivityLogger.LogLogin("success");
            }

            return !args.IsCancelled;
        }

        /// <summary>
        /// Returns true if there is a successful connection.
        /// </summary>
        /// <remarks>
        /// This includes ensuring that a given user is logged in using the web service, protocol handlers registered.
        /// </remarks>
        /// <returns>True when login is successful</returns>
        public bool EnsureAuthentication()
        {
            // Signs in interactively only when the current session is missing or no longer valid.
            if (IsAuthenticated())
            {
                return true;
            }

            var loginSuccess = _managedWebService.LogIn();

            if (!loginSuccess)
            {
                _authActivityLogger.LogLogin("failed");
            }
            return loginSuccess;
        }

        public void Logout()
        {
            // Any PreLogout subscriber setting Cancel stops the sign-out before the web service is
            // called.
            var oldVersionVeto = new CancelEventArgs();
            PreLogout?.Invoke(this, oldVersionVeto);
            if (oldVersionVeto.Cancel)
            {
                _authActivityLogger.LogLogout("cancelled");
                return;
            }

            var result = _managedWebService.LogOut();
            _authActivityLogger.LogLogout(result ? "success" : "failed");
        }


        public bool IsAuthenticated()
        {
            // A session that exists but has expired counts as not authenticated.
            return _managedWebService.IsLoggedIn() && _managedWebService.IsLoginValid();
        }

        public string GetOAuth2AccessToken()
        {
            return _managedWebService.GetOAuth2AccessToken();
        }

        public bool RefreshOAuth2Token(bool waitToFinish)
        {
            return _managedWebService.RefreshOAuth2Token(waitToFinish);
        }

        public Task Shutdown()
        {
            using (_logger.CreatePerformanceLog(LogType.Info, null, null, "Shutting down LoginManager"))
            {
                // Need to marshal the Uninitialize() call to the main thread because the Interactive SSO object is
                // created on the main thread by ManagedWebService.InitializeImpl(). If we allow the Uninitialize() call 
                // to come in on a ThreadPool thread, IDSDK won't clean-up the interactive sso object properly (since it
                // can only do it from the proper thread), which leaves the factory context in an invalid state (because
                // the environment provider is unloaded) by the time Initialize() is called the next time and the
                // Interactive Sso COM object is going to be re-created. When this happens, we get an native memory
                // access violation exception (on .NET 2.0) and .NET 4.0 will crash the process (FatalExecutionEngine).
                _taskFactory.Run(ExitAction).AwaitTaskToPropagateExceptions();

                // The task factory call has already finished by here, so the returned task is
                // always complete.
                _logger.Log(LogType.Info, "Shutting down without awaiting.");

                return Task.CompletedTask;
            }
        }

        private void ExitAction()
        {
            try
            {
                _managedWebService.Uninitialize();
            }
            catch (Exception e) when (!e.IsKnownProgrammingException())
            {
                _logger.Log(LogType.Critical, null, null, e, $"Error shutting down in {nameof(LoginManager)}. {nameof(IManagedWebService.Uninitialize)}() call to IDSDK managed web service threw an exception.");
            }
        }

        public string DisplayName
        {
            get
            {
                // Each user detail is empty rather than null when no valid session exists.
                if (!IsAuthenticated())
                {
                    return string.Empty;
                }

                return _managedWebService.DisplayName();
            }
        }

        public string EmailAddress
        {
            get
            {
                if (!IsAuthenticated())
                {
                    return string.Empty;
                }

                return _managedWebService.EmailAddress();
            }
        }

        public string UserId
        {
            get
            {
                if (!IsAuthenticated())
                {
                    return string.Empty;
                }
                
                return _managedWebService.UserId();
            }
        }

        #endregion //Public Methods

    }

    public class NotifierEventArgs : EventArgs
    {
        /// <summary>
        /// Values after LoggedOut are powers of two, but the handler compares State with equality,
        /// so combined flags match neither branch.
        /// </summary>
        public enum UserLoginState
        {
            None = 0,
            LoggedOut = 1,
            LoggedIn = 2,
            TokenRefreshed = 4,
            AccountCreated = 8
        }

        public UserLoginState State { get; set; }
        public bool Handled { get; set; } // Whether or not the Oxygen library already handled the event - iff true the event should not be registered locally

        public NotifierEventArgs(UserLoginState state)
        {
            State = state;
            Handled = false;
        }

    }
}
