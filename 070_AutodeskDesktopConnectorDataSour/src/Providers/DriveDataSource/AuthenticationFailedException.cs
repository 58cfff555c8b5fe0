using System;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Signing in failed or was cancelled by the user.</summary>
    public class AuthenticationFailedException : Exception
    {
        public AuthenticationFailedException()
            : this(false)
        {
        }

        public AuthenticationFailedException(bool userCancelledLogin)
            : base(userCancelledLogin ? "The user cancelled signing in." : "Signing in failed.")
        {
            UserCancelledLogin = userCancelledLogin;
        }

        public AuthenticationFailedException(string message)
            : base(message)
        {
        }

        public bool UserCancelledLogin { get; }
    }
}
