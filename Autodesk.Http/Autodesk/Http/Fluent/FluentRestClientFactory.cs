using Autodesk.Http.Pipeline;

namespace Autodesk.Http.Fluent
{
    public sealed class FluentRestClientFactory : IFluentRestClientFactory
    {
        public IFluentRestClient Create(IRestClientPipelineBuilder builder, RestClientOptions options)
            => new FluentRestClient(builder, options);
    }
}
