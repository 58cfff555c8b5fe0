/*
 * Carries one read-only flag that tells handlers whether the user is now logged in.
 */
using System;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    public class LoginStatusChangedEventArgs : EventArgs
    {
        internal LoginStatusChangedEventArgs(bool isLoggedIn)
        {
            this.IsLoggedIn = isLoggedIn;
        }

        public bool IsLoggedIn { get; }
    }
}
