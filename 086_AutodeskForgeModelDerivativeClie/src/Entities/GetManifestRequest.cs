namespace Autodesk.Forge.Model.Derivative.Client.Entities
{
    using Extensions;

    /// <summary>
    /// Derivatives API model to configure a request for the manifest.
    /// </summary>
    public class GetManifestRequest
    {
        /// <summary>
        /// Design URN that uniquely identifies the design containing the model derivative.
        /// </summary>
        public Urn Urn { get; set; }

        /// <summary>
        /// The ACM Scopes separated by ",".
        /// </summary>
        public string Scopes { get; set; }

        /// <summary>
        /// The Id of the ACM session.
        /// </summary>
        public string AcmSessionId { get; set; }
    }
}
