namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// Holds constants
    /// </summary>
    public static class ForgeConstants
    {
        /// <summary>
        /// The request id header
        /// </summary>
        public static readonly string RequestIdHeader = "x-request-id";

        /// <summary>
        /// The Authorization header
        /// </summary>
        public static readonly string AuthorizationHeader = "Authorization";

        /// <summary>
        /// The User Id header
        /// </summary>
        public static readonly string UserIdHeader = "x-user-id";

        /// <summary>
        /// Conforming status conforming.
        /// </summary>
        public const string PropertyValueConformingStatusConforming = "CONFORMING";

        /// <summary>
        /// Conforming status non-conforming.
        /// </summary>
        public const string PropertyValueConformingStatusNonConforming = "NON_CONFORMING";
        /// <summary>
        /// Conforming status none.
        /// </summary>
        public const string PropertyValueConformingStatusNone = "NONE";
    }
}
