using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;

namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// Makes the EMEA region's model-derivative clients, with the defaults or bare.
    /// </summary>
    public interface IModelDerivativeClientFactoryEMEA : IOAuth2ClientFactory<IModelDerivativeClientEMEA>
    {
        IModelDerivativeClientEMEA CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder);
    }
}
