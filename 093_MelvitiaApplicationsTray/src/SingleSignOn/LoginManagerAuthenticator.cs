using System;
using Melvitia.Common.Contracts.Currency;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    /// <summary>
    /// The hubs' view of the tray's sign-in: every member is the login manager's.
    /// </summary>
    internal sealed class LoginManagerAuthenticator : IAuthenticator
    {
        private readonly ILoginManager _loginManager;

        public LoginManagerAuthenticator(ILoginManager loginManager)
        {
            _loginManager = loginManager;
            _loginManager.LoginStatusChanged += (_, _) => LoginStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler? LoginStatusChanged;

        public event EventHandler<IrrevocableCancelEventArgs> LoginValidator
        {
            add => _loginManager.LoginValidator += value;
            remove => _loginManager.LoginValidator -= value;
        }

        public bool IsAuthenticated() => _loginManager.IsAuthenticated();

        public string GetOAuth2AccessToken() => _loginManager.GetOAuth2AccessToken();

        public bool RefreshOAuth2Token(bool waitToFinish) => _loginManager.RefreshOAuth2Token(waitToFinish);

        public string UserId => _loginManager.UserId;

        public string UserName => _loginManager.DisplayName;

        public string UserEmail => _loginManager.EmailAddress;
    }
}
