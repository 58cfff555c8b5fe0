using System;
using System.Threading;
using Autodesk.Http.Pipeline;

namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// Sends requests to <see cref="RestClientOptions.Host"/> through the built handler chain, each call
    /// run as the pipeline's execution says (circuit, Retry-After, retries).
    /// </summary>
    internal sealed class FluentRestClient : IFluentRestClient
    {
        public FluentRestClient(IRestClientPipelineBuilder builder, RestClientOptions options)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));
            Execution = builder.Execution;
            Http = new System.Net.Http.HttpClient(builder.BuildHandler()) { Timeout = Timeout.InfiniteTimeSpan };
            if (options.UserAgent != null)
            {
                Http.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", options.UserAgent.ToString());
            }
        }

        public RestClientOptions Options { get; }

        internal RestClientExecution Execution { get; }

        internal System.Net.Http.HttpClient Http { get; }

        public ISelectMethod BuildRequest(string requestName) => new FluentRequest(this, requestName);

        public void Dispose() => Http.Dispose();
    }
}
