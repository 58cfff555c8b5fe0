using Autodesk.Http.Pipeline;

namespace Autodesk.Http.Fluent
{
    public interface IFluentRestClientFactory
    {
        IFluentRestClient Create(IRestClientPipelineBuilder builder, RestClientOptions options);
    }
}
