using System;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    /// <summary>The calls the sign-in service makes to the identity SDK.</summary>
    internal interface IIdSdkClient
    {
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
