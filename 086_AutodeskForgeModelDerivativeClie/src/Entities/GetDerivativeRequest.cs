namespace Autodesk.Forge.Model.Derivative.Client.Entities
{
    using System.Net.Http.Headers;
    using Extensions;

    /// <summary>
    /// Derivatives API model to configure a request for the derivatives.
    /// </summary>
    public class GetDerivativeRequest
    {
        /// <summary>
        /// Design URN that uniquely identifies the design containing the derivative.
        /// </summary>
        public Urn Urn { get; set; }

        /// <summary>
        /// URN that uniquely identifies the derivative of the design.
        /// </summary>
        public Urn DerivativeUrn { get; set; }

        /// <summary>
        /// Range of bytes from the derivative file.
        /// </summary>
        public RangeHeaderValue Range { get; set; }

        /// <summary>
        /// The ACM Scopes separated by ","
        /// </summary>
        public string Scopes { get; set; }
    }
}
