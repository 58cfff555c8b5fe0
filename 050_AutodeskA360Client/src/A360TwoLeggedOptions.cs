using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;

namespace Autodesk.A360.Client
{
    /// <summary>
    /// Resource configuration. These parameters are added to the client composition.
    ///
    /// Changes in this options value after instantiates will not take effect.
    /// The options for this parameters will be copied into the client construction.
    /// </summary>
    public class A360TwoLeggedOptions : A360SharedOptions
    {
        /// <summary>
        /// Element configuration.
        /// </summary>
        public PipelineOptions OAuth2Options { get; set; } = new PipelineOptions();

        /// <summary>
        /// Gets the default options.
        /// </summary>
        /// <returns>The constructed default options object.</returns>
        public ClientDefaultsOptions GetDefaultOptions()
        {
            // The client id, secret and scopes set in OAuth2Options drive app-only token requests.
            return GetDefaultOptions(OAuth2Options);
        }
    }
}
