using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;

namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// Makes the US region's model-derivative clients, with the defaults or bare.
    /// </summary>
    public interface IModelDerivativeClientFactoryUS : IOAuth2ClientFactory<IModelDerivativeClientUS>
    {
        IModelDerivativeClientUS CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder);
    }
}
