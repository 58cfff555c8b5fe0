/*
 * Defines a fixed set of operation identifiers, each tagged with a LoggingId attribute whose
 * string matches the member's own name.
 */
namespace Autodesk.Derivatives.Client.Logging {
    /// <summary>
    /// No values are given explicitly, so members count from 0 in declaration order, RegisterDesign
    /// as 0 through IsDerivativeAvailable as 14; inserting or reordering members shifts the numbers
    /// of all later ones.
    /// </summary>
    public enum LogId
    {
        [LoggingId("RegisterDesign")]
        RegisterDesign,

        [LoggingId("UnregisterDesign")]
        UnregisterDesign,

        [LoggingId("GetManifest")]
        GetManifest,

        [LoggingId("GetManifestRaw")]
        GetManifestRaw,

        [LoggingId("GetManifestStatus")]
        GetManifestStatus,

        [LoggingId("GetScopeStatus")]
        GetScopeStatus,

        [LoggingId("GetSupported")]
        GetSupported,

        [LoggingId("GetDerivativeContent")]
        GetDerivativeContent,

        [LoggingId("GetDerivativeContentSignedUrl")]
        GetDerivativeContentSignedUrl,

        [LoggingId("GetViewingDerivative")]
        GetViewingDerivative,

        [LoggingId("GetMimeType")]
        GetMimeType,

        [LoggingId("RegisterShallowCopy")]
        RegisterShallowCopy,

        [LoggingId("GetThumbnail")]
        GetThumbnail,

        [LoggingId("GetEndpoints")]
        GetEndpoints,

        /// <summary>
        /// Being last, this member has the highest value, 14.
        /// </summary>
        [LoggingId("IsDerivativeAvailable")]
        IsDerivativeAvailable
    }
}
