// Stand-in for the identity SDK's managed wrapper (Autodesk.IDSDK): a plain sign-in. After Init
// and a product configuration the user counts as signed in with the token in the environment
// variable IDSDK_TOKEN and the user named by IDSDK_USER_ID, IDSDK_USER_EMAIL,
// IDSDK_USER_FIRST_NAME and IDSDK_USER_LAST_NAME, until Logout.
using System;

namespace Autodesk.IDSDK
{
    public static class Client
    {
        private static readonly object Gate = new object();
        private static bool _initialized;
        private static bool _configured;
        private static bool _loggedOut;

        public static idsdk_status_code Init()
        {
            lock (Gate)
            {
                _initialized = true;
                _loggedOut = false;
                return idsdk_status_code.IDSDK_SUCCESS;
            }
        }

        public static idsdk_status_code SetProductConfig(string clientId, string scopes, string productLineCode, string releaseId, string buildId, idsdk_server server)
        {
            lock (Gate)
            {
                if (!_initialized)
                {
                    return idsdk_status_code.IDSDK_ERROR_NOT_INITIALIZED;
                }
                if (string.IsNullOrEmpty(clientId))
                {
                    return idsdk_status_code.IDSDK_ERROR_INVALID_ARGUMENT;
                }
                _configured = true;
                return idsdk_status_code.IDSDK_SUCCESS;
            }
        }

        public static bool IsSuccess(idsdk_status_code status) => status == idsdk_status_code.IDSDK_SUCCESS;

        public static void ThrowIfNotSuccess(idsdk_status_code status)
        {
            if (!IsSuccess(status))
            {
                throw new IdSdkException(status);
            }
        }

        public static bool IsLoggedIn()
        {
            lock (Gate)
            {
                return _initialized && _configured && !_loggedOut && !string.IsNullOrEmpty(Token);
            }
        }

        public static bool IsLoginValid() => IsLoggedIn();

        public static bool IsTokenExpired() => !IsLoggedIn();

        public static idsdk_status_code GetToken(out string token)
        {
            token = IsLoggedIn() ? Token! : "";
            return token.Length > 0 ? idsdk_status_code.IDSDK_SUCCESS : idsdk_status_code.IDSDK_ERROR_NOT_LOGGED_IN;
        }

        /// <summary>The address to open signed in; the stand-in's session is the token as a query item.</summary>
        public static idsdk_status_code GetSessionUri(string uri, bool urlOnly, out string sessionTokenUri)
        {
            sessionTokenUri = "";
            if (!IsLoggedIn())
            {
                return idsdk_status_code.IDSDK_ERROR_NOT_LOGGED_IN;
            }
            if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsed))
            {
                return idsdk_status_code.IDSDK_ERROR_INVALID_ARGUMENT;
            }
            var separator = string.IsNullOrEmpty(parsed.Query) ? "?" : "&";
            sessionTokenUri = urlOnly ? parsed.ToString() : parsed + separator + "session=" + Uri.EscapeDataString(Token!);
            return idsdk_status_code.IDSDK_SUCCESS;
        }

        public static idsdk_status_code GetUserInfo(out bool loginValid, out string uniqueUserId, out string firstName, out string lastName, out string emailAddress, out string screenName, out string profilePictureUrl, out uint errorCode)
        {
            loginValid = IsLoggedIn();
            uniqueUserId = loginValid ? Variable("IDSDK_USER_ID", "standin-user") : "";
            firstName = loginValid ? Variable("IDSDK_USER_FIRST_NAME", "Stand") : "";
            lastName = loginValid ? Variable("IDSDK_USER_LAST_NAME", "In") : "";
            emailAddress = loginValid ? Variable("IDSDK_USER_EMAIL", "standin@127.0.0.1") : "";
            screenName = loginValid ? firstName + " " + lastName : "";
            profilePictureUrl = "";
            var status = loginValid ? idsdk_status_code.IDSDK_SUCCESS : idsdk_status_code.IDSDK_ERROR_NOT_LOGGED_IN;
            errorCode = (uint)status;
            return status;
        }

        public static idsdk_status_code Logout(idsdk_logout_flags flags)
        {
            lock (Gate)
            {
                if (!_initialized)
                {
                    return idsdk_status_code.IDSDK_ERROR_NOT_INITIALIZED;
                }
                _loggedOut = true;
                return idsdk_status_code.IDSDK_SUCCESS;
            }
        }

        private static string? Token => Environment.GetEnvironmentVariable("IDSDK_TOKEN");

        private static string Variable(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value!;
        }
    }
}
