namespace Autodesk.Forge.Model.Derivative.Client {
    /// <summary>
    /// Reports the results of a download. Can indicate failure for different root causes.
    /// </summary>
    public enum Result {
        /// <summary>
        /// No model root-level model derivative, and none of its resources matched a convertible MIME type.
        /// </summary>
        DerivativeNotFound,

        /// <summary>
        /// No root-level derivative, or none of its resources matched a convertible MIME type.
        /// </summary>
        NoResource,

        /// <summary>
        /// Translation final status reported as FAILED, usually by downloading a manifest.
        /// </summary>
        TranslationFailed,

        /// <summary>
        /// General downloading failure.
        /// </summary>
        Fail,

        /// <summary>
        /// Success.
        /// </summary>
        Success
    }
}
