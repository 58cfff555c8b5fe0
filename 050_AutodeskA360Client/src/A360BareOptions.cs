using Autodesk.Http;
using Autodesk.Http.Pipeline;

namespace Autodesk.A360.Client
{
    /// <summary>
    /// Configuration options passed in to A360 client factories.
    /// This setting <b>does not</b> permit runtime configuration changes.
    /// The options provided are compiled into the client instance.
    /// 
    /// This option should be used to configure the client with a full, pre-built pipeline.
    /// </summary>
    public class A360BareOptions
    {
        /// <summary>
        /// Pipeline builder callback to be called during creation.
        /// </summary>
        public IRestClientPipelineBuilder Builder { get; set; }

        /// <summary>
        /// Element configuration.
        /// </summary>
        public RestClientOptions RestClientOptions { get; set; } = new RestClientOptions();
    }
}
