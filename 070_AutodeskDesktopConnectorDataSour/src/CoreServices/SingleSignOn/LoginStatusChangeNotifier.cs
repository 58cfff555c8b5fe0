/*
 * Holds the login-status event and raises it with a fresh args object. With no subscribers, firing
 * does nothing because of the null-conditional invoke.
 */
using System;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    class LoginStatusChangeNotifier
    {
        public event EventHandler<LoginStatusChangedEventArgs> LoginStatusChanged;

        internal void FireLoginStatusChangedEvent(bool isLoggedIn)
        {
            LoginStatusChanged?.Invoke(this, new LoginStatusChangedEventArgs(isLoggedIn: isLoggedIn));
        }
    }
}
