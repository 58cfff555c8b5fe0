/*
 * Holds the settings that the custom-built client registrations read: REST client options, which
 * default to a new instance, and an optional pipeline builder that those registrations require to
 * be set.
 */
using Autodesk.Extensions;
using Autodesk.Http;
using Microsoft.Extensions.Logging;

namespace Autodesk.Forge.Model.Derivative.Client
{
    public class ModelDerivativeBareOptions
    {

        /// <summary>
        /// <see cref="RestClientOptions"/>
        /// </summary>
        public RestClientOptions RestClientOptions { get; set; } = new RestClientOptions();

        /// <summary>
        /// <see cref="Http.Pipeline.RestClientPipelineBuilder"/>
        /// </summary>
        public Http.Pipeline.IRestClientPipelineBuilder? Builder { get; set; }
    }

    /// <summary>
    /// The empty per-region subclasses give each region its own IOptions type, so each region is
    /// configured separately.
    /// </summary>
    public class ModelDerivativeBareOptionsUS : ModelDerivativeBareOptions
    {
    }

    public class ModelDerivativeBareOptionsEMEA : ModelDerivativeBareOptions
    {
    }

    public class ModelDerivativeBareOptionsApac : ModelDerivativeBareOptions
    {
    }
}
