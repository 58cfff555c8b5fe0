namespace Melvitia.Server.Core.Exceptions
{
    /// <summary>
    /// Keys of the flags that providers set in an exception's Data (the add-ins write the same
    /// strings).
    /// </summary>
    internal static class ExceptionFactory
    {
        public const string AuthenticationError = "AuthenticationError";

        public const string UserCancelled = "UserCancelled";
    }
}
