// Stand-in for AdWebServiceWrapper.ManagedAdWebService (the sign-in web service wrapper can't be had):
// a plain sign-in on the IDSDK stand-in. There is no login dialog: logging in succeeds when the
// IDSDK stand-in has a token (IDSDK_TOKEN), and each change of state is reported to the callback
// given to Initialize.
using System;
using Autodesk.IDSDK;

namespace AdWebServiceWrapper
{
    public sealed class ManagedAdWebService
    {
        private static readonly ManagedAdWebService Instance = new ManagedAdWebService();
        private readonly object _gate = new object();
        private Action<NotifierEventArgs>? _statusChanged;

        private ManagedAdWebService()
        {
        }

        public string? ProxyDialogCaption { get; private set; }

        public string? ProxyDialogMessage { get; private set; }

        public static ManagedAdWebService GetInstance() => Instance;

        public void Initialize(int server, IntPtr loginDialogParent, Action<NotifierEventArgs> statusChanged, string? uiCulture)
        {
            lock (_gate)
            {
                _statusChanged = statusChanged;
                Client.ThrowIfNotSuccess(Client.Init());
                Client.ThrowIfNotSuccess(Client.SetProductConfig(nameof(ManagedAdWebService), "", "", "", "",
                    server == 0 ? idsdk_server.idsdk_server_production : idsdk_server.idsdk_server_staging));
            }

            if (Client.IsLoggedIn())
            {
                Notify(UserLoginState.LoggedIn);
            }
        }

        public bool Uninitialize()
        {
            lock (_gate)
            {
                _statusChanged = null;
            }

            return true;
        }

        public bool IsLoggedIn() => Client.IsLoggedIn();

        public bool IsLoginValid() => Client.IsLoginValid();

        public bool LogIn()
        {
            Client.Init();
            bool loggedIn = Client.IsLoggedIn();
            if (loggedIn)
            {
                Notify(UserLoginState.LoggedIn);
            }

            return loggedIn;
        }

        public bool LogOut()
        {
            bool loggedOut = Client.IsSuccess(Client.Logout(idsdk_logout_flags.idsdk_logout_flag_none));
            if (loggedOut)
            {
                Notify(UserLoginState.LoggedOut);
            }

            return loggedOut;
        }

        public string GetOAuth2AccessToken()
        {
            Client.GetToken(out string token);
            return token;
        }

        /// <summary>The stand-in's token comes from the environment, so a refresh only tells whether there is one.</summary>
        public bool RefreshOAuth2Token(bool waitToFinish) => Client.IsLoggedIn();

        public ManagedUserInfo GetUserInfo()
        {
            Client.GetUserInfo(out _, out string id, out string firstName, out string lastName, out string email, out string screenName, out _, out _);
            return new ManagedUserInfo(id, firstName, lastName, email, screenName);
        }

        public void SetProxyAuthenticationDialogText(string caption, string message)
        {
            ProxyDialogCaption = caption;
            ProxyDialogMessage = message;
        }

        private void Notify(UserLoginState state)
        {
            Action<NotifierEventArgs>? statusChanged;
            lock (_gate)
            {
                statusChanged = _statusChanged;
            }

            statusChanged?.Invoke(new NotifierEventArgs(state));
        }
    }
}
