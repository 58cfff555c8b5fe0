using System;
using static AdpUtils;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Server.Core.SingleSignOn;

namespace Melvitia.Applications.Tray.SingleSignOn
{
    /// <summary>
    /// A wrapper over the single sign-on web component.
    /// </summary>
    public interface IManagedWebService
    {
        // Appearance

        string DisplayName();

        string EmailAddress();

        string UserId();

        // Login
        bool IsLoggedIn();

        /// <summary>
        /// Differs from IsLoggedIn because the session may exist but be invalid.
        /// </summary>
        bool IsLoginValid();

        bool LogIn();

        void SetProxyAuthenticationDialogText(string caption, string message);

        void Initialize();

        /// <summary>
        /// Retried by the initializing dialog until it returns true.
        /// </summary>
        bool TryCompleteProductConfiguration();

        /// <summary>
        /// Be sure to unbind resources that may belong to the client like events / delegates
        /// </summary>
        bool Uninitialize();

        /// <summary>
        /// Receives login status notifications from the service.
        /// </summary>
        void SetLoginStatusNotifier(Action<NotifierEventArgs> loginStatusNotifier);

        bool LogOut();

        string GetOAuth2AccessToken();

        bool RefreshOAuth2Token(bool waitToFinish);
    }
}
