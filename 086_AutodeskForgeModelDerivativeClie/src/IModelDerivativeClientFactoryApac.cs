using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Pipeline;

namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// Makes the Apac region's model-derivative clients, with the defaults or bare.
    /// </summary>
    public interface IModelDerivativeClientFactoryApac : IOAuth2ClientFactory<IModelDerivativeClientApac>
    {
        IModelDerivativeClientApac CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder);
    }
}
