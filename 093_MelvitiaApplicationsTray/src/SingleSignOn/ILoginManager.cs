using System;
using System.ComponentModel;
using System.Threading.Tasks;
using static AdpUtils;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Server.Core.SingleSignOn;
using SingleSignOnEnvironment = Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    /// <summary>
    /// App-level sign-in facade over the managed web service.
    /// </summary>
    internal interface ILoginManager
    {
        string DisplayName { get; }

        string EmailAddress { get; }

        string UserId { get; }

        SingleSignOnEnvironment Environment { get; }

        /// <summary>
        /// Subscribers can veto a login, and a cancellation cannot be reverted.
        /// </summary>
        event EventHandler<IrrevocableCancelEventArgs> LoginValidator;

        event EventHandler<bool> LoginStatusChanged;

        /// <summary>
        /// Cancelling this event stops the logout.
        /// </summary>
        event EventHandler<CancelEventArgs> PreLogout;

        /// <summary>
        /// Begin the process of setting up the LogInManager.
        /// This will *not* open web views or attempt to login, as it does not necessarily have a parent window to work
        /// with.
        /// </summary>
        Task InitializeAsync();

        Task Shutdown();

        /// <summary>
        /// If the user is already logged in, we return true and exit immediately.
        /// If the user needs to authenticate, the login dialog will
        /// appear to begin the process. Control of the thread will be given up during this time. The login
        /// interface will return the thread after the process is complete.
        /// </summary>
        bool EnsureAuthentication();

        /// <summary>
        /// Only checks the current state and never prompts the user.
        /// </summary>
        bool IsAuthenticated();

        void Logout();

        string GetOAuth2AccessToken();

        /// <summary>
        /// With waitToFinish set, the call blocks until the refresh completes.
        /// </summary>
        bool RefreshOAuth2Token(bool waitToFinish);

        /// <summary>
        /// True while a login or logout transition is still in progress.
        /// </summary>
        bool IsLoginStatusChangeActionInProgress { get; }
    }
}
