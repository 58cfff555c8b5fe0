using System;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    /// <summary>The user's sign-in, shared by the host and its providers.</summary>
    public interface ISingleSignOnService
    {
        event EventHandler<LoginStatusChangedEventArgs> LoginStatusChanged;

        bool IsInitialized { get; }

        SingleSignOnEnvironment Environment { get; }

        void Initialize(SingleSignOnInitializationSettings initializationSettings);

        Uri SignUrlForBrowser(Uri url);

        string GetOAuth2Token(bool forceRefresh);

        bool IsOAuth2TokenExpired();

        bool IsOAuth2TokenAvailable();

        void RefreshOAuth2Token(bool synchronous);

        bool IsLoginValid();

        UserInfo GetUserInfo();

        bool LogOut();
    }
}
