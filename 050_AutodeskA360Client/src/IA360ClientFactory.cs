using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;

namespace Autodesk.A360.Client
{
    /// <summary>
    /// Makes A360 clients, either with the defaults or bare from options and a pipeline.
    /// </summary>
    public interface IA360ClientFactory : IOAuth2ClientFactory<IA360Client>
    {
        IA360Client CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder);
    }
}
