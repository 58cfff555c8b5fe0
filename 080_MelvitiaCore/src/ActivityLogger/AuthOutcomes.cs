namespace Melvitia.Core.ActivityLogger
{
    /// <summary>
    /// Outcome strings for authentication activity. Changing a value breaks queries that match the
    /// old string.
    /// </summary>
    public static class AuthOutcomes
    {
        /// <summary>
        /// Success and failure of sign-in attempts that the user did not cancel.
        /// </summary>
        public const string Success = "success";
        public const string Failed = "failed";

        /// <summary>
        /// User explicitly backed out of sign-in (e.g. closed the browser window,
        /// declined SSO). Distinct from <see cref="Failed"/> so downstream queries
        /// can separate user-intent from API/network failures.
        /// </summary>
        public const string Cancelled = "cancelled";

        /// <summary>
        /// User was previously logged in but their session has expired and they need to
        /// re-authenticate. Distinct from <see cref="Cancelled"/> (user-initiated) and
        /// <see cref="Failed"/> (API error) — this is a natural expiry event.
        /// </summary>
        public const string SessionExpired = "session_expired";
    }
}
