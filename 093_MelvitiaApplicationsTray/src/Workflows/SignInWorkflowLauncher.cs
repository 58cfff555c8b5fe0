using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Hooks the authenticator's login events to the sign-in workflow; the handlers do nothing
    /// until Initialize has run, and Dispose unhooks them.
    /// </summary>
    internal class SignInWorkflowLauncher : ISignInWorkflowLauncher, IDisposable
    {
        private readonly ILogger _logger;
        private readonly IAuthenticator _authenticator;
        internal readonly ISignInWorkflowSettings _settings;
        private readonly ISignInWorkflow _signInWorkflow;
        private readonly ISignInWorkflowGate _signInWorkflowGate;
        private readonly ISessionAuthenticationTracker _sessionAuthenticationTracker;
        private readonly bool _useCWStorage;

        internal bool _initialized;
        private bool disposed;


        public SignInWorkflowLauncher(
            ILogger logger,
            IAuthenticator authenticator,
            ISignInWorkflowSettings settings,
            ISignInWorkflow signInWorkflow,
            ISignInWorkflowGate signInWorkflowGate,
            ISessionAuthenticationTracker sessionAuthenticationTracker)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(signInWorkflow, "SignInWorkflow");
            Check.IsNotNull(signInWorkflowGate, nameof(signInWorkflowGate));
            Check.IsNotNull(sessionAuthenticationTracker, nameof(sessionAuthenticationTracker));

            _logger = logger.CreateContextLogger("SignInWorkflowLauncher");
            _authenticator = authenticator;
            _settings = settings;
            _signInWorkflow = signInWorkflow;
            _signInWorkflowGate = signInWorkflowGate;
            _sessionAuthenticationTracker = sessionAuthenticationTracker;
            // Read once here, so a settings change after construction doesn't switch between the
            // gated path and the immediate project-selection dialog.
            _useCWStorage = settings.EnableProjectSelectionWithSearch;
        }

        /// <summary>
        /// Initialize method to subscribe respective events for sign-in workflow
        /// </summary>
        public void Initialize()
        {
            // A second call would subscribe the handlers twice, so every login event would run the
            // workflow twice.
            if (_initialized)
            {
                _logger?.Log(LogType.Warning, "SignInWorkflow was attempted to be initialized more than once");
                return;
            }
            _initialized = true;
            SubscribeEvents();
            _logger?.Log(LogType.Info, "SignInWorkflowLauncher subscribed to login events (useCWStorage={0})", _useCWStorage);

            // Without the search-based selection, the project dialog is shown right at
            // initialization instead of waiting for a login.
            if (!_useCWStorage)
            {
                _signInWorkflow.ShowSelectProjectsDialog();
            }
        }

        /// <summary>
        /// Respond to IAuthenticator's LoginStatusChanged event
        /// </summary>
        /// <param name="sender">Object that originated the event</param>
        /// <param name="eventArgs">Event data associated with this event</param>
        internal void Authenticator_LoginStatusChanged(object sender, EventArgs eventArgs)
        {
            // Events raised before Initialize are dropped, since the workflow and settings may not
            // be ready yet.
            if (!this._initialized)
            {
                this._logger?.Log(LogType.Error, "Tray initialization is not yet complete while trying to respond to Login specific events");
                return;
            }

            // Without the search-based selection, the user id is saved on any authenticated status
            // change; with it, ValidateLoginInternalAsync also saves the id after a successful
            // workflow.
            if (this._authenticator.IsAuthenticated())
            {
                //Save logged in userId
                _settings.LastKnownUserId = _authenticator.UserId;
            }
            else
            {
                // When logging out we want to close any project selection
                // dialogs that may be showing.
                this._signInWorkflow.CloseAllDialogs();
            }
        }

        /// <summary>
        /// Respond to IAuthenticator's LoginValidator flow of events
        /// </summary>
        /// <param name="sender">Object that originated the event</param>
        /// <param name="irrevocableCancelEventArgs">Irrevocable event argument wrapped with IrrevocableCancelEventArgs. Cancelling triggers the login validation failure</param>
        internal void Authenticator_LoginValidator(object sender, IrrevocableCancelEventArgs irrevocableCancelEventArgs)
        {
            // The validator returns at once; the login stays pending until the dependent task
            // ends, and a Cancel issued in that task fails the validation.
            Task returnTask = ValidateLoginInternalAsync(irrevocableCancelEventArgs);
            irrevocableCancelEventArgs.AddDependentTask(returnTask);
        }

        /// <summary>
        /// Runs the sign-in workflow for the currently authenticated user.
        /// </summary>
        private async Task ValidateLoginInternalAsync(IrrevocableCancelEventArgs irrevocableCancelEventArgs)
        {
            if (!this._initialized)
            {
                this._logger?.Log(LogType.Error, "Tray initialization is not yet complete while trying to respond to Login specific events");
                return;
            }

            // Another validator may already have cancelled this login, and then the workflow must
            // not run.
            if(irrevocableCancelEventArgs.IsCancelled) 
            {
                return;
            }

            // The gate is held only on the search-based storage path; the finally block releases
            // it even if the workflow throws.
            IDisposable gateHandle = _useCWStorage ? _signInWorkflowGate.Acquire() : null;
            try
            {
                this._logger?.Log(LogType.Debug, "Starting sign-in workflow");

                // Trigger the sign in workflow which will check to see if we should shortcut it in any way
                // if the user has enough subscriptions we'll bypass the open project selection workflow
                bool shouldContinue = await this._signInWorkflow.ExecuteWorkflow(new SignInWorkflowLauncherCallback(task =>
                {
                    // Tasks started inside the workflow also join the login, so validation waits
                    // for them too.
                    irrevocableCancelEventArgs?.AddDependentTask(task);
                }))
                    .ConfigureAwait(false);

                this._logger?.Log(LogType.Debug, "Sign-in workflow returned shouldContinue={0}", shouldContinue);

                // Save authenticated user as last known user.
                if (_useCWStorage && shouldContinue && _authenticator.IsAuthenticated())
                {
                    string authenticatedUserId = _authenticator.UserId;
                    // The comparison ignores case, so a user id that differs only in case doesn't
                    // count as a change and isn't rewritten.
                    if (!string.Equals(_settings.LastKnownUserId, authenticatedUserId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _settings.LastKnownUserId = authenticatedUserId;
                    }

                    _sessionAuthenticationTracker.MarkAuthenticationObserved();
                }

                // A false result from the workflow turns into a failed login validation.
                if (!shouldContinue)
                {
                    irrevocableCancelEventArgs.Cancel();
                }
            }
            finally
            {
                gateHandle?.Dispose();
            }
        }

        /// <summary>
        /// SubscribeEvents method to subscribe necessary events for sign-in workflow
        /// </summary>
        private void SubscribeEvents()
        {
            _authenticator.LoginStatusChanged += Authenticator_LoginStatusChanged;
            _authenticator.LoginValidator += Authenticator_LoginValidator;
        }

        /// <summary>
        /// Finalizer for implementation of IDisposable
        /// </summary>
        ~SignInWorkflowLauncher()
        {
            Dispose(false);
        }

        /// <summary>
        /// UnsubscribeEvents method to unsubscribe events for sign-in workflow
        /// </summary>
        private void UnsubscribeEvents()
        {
            _authenticator.LoginStatusChanged -= Authenticator_LoginStatusChanged;
            _authenticator.LoginValidator -= Authenticator_LoginValidator;
        }

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose actual implementation
        /// </summary>
        /// <param name="disposing">Flag to determine whether managed objects should be disposed</param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against running twice when Dispose is called explicitly and again by the
            // finalizer.
            if (this.disposed)
            {
                return;
            }

            // The finalizer passes false and leaves the handlers attached, because the
            // authenticator may already have been collected.
            if (disposing)
            {
                // free managed objects
                UnsubscribeEvents();
            }

            // Indicate that the instance has been disposed.
            this.disposed = true;
        }
    }
}
