namespace Autodesk.Forge.Model.Derivative.Client.Logging {
    /// <summary>
    /// Indicates a return type.
    /// </summary>
    public enum LogId {
        /// <summary>
        /// GetFormats.
        /// </summary>
        [LoggingId("GetFormats")]
        GetFormats,

        /// <summary>
        /// GetThumbnail.
        /// </summary>
        [LoggingId("GetThumbnail")]
        GetThumbnail,

        /// <summary>
        /// GetManifest.
        /// </summary>
        [LoggingId("GetManifest")]
        GetManifest,

        /// <summary>
        /// GetDerivative.
        /// </summary>
        [LoggingId("GetDerivative")]
        GetDerivative
    }
}
