using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Http.Pipeline
{
    /// <summary>
    /// A pipeline handler that works on the call's <see cref="IRestClientContext"/> instead of the bare
    /// request. It is added to a pipeline like any other handler; handlers of this kind that follow each
    /// other share the context of the request.
    /// </summary>
    public abstract class RestClientPipelineDelegatingHandler : DelegatingHandler, IRestClientPipelineHandler
    {
        protected RestClientPipelineDelegatingHandler()
        {
            InnerHandler = new RestClientPipelineInnerHandler(base.SendAsync);
        }

        /// <summary>
        /// The request property under which a request names how its failures are made (a
        /// Func&lt;HttpResponseMessage, Task&lt;HttpResponseException&gt;&gt;), as a fluent request's exception marshaller does.
        /// </summary>
        public const string FailureFactoryProperty = "Autodesk.Http.FailureFactory";

        /// <summary>The rest of the pipeline.</summary>
        public new RestClientPipelineInnerHandler InnerHandler { get; }

        /// <summary>
        /// This handler's step. By default the call is passed on, and an answer with a failure status
        /// is thrown as an <see cref="HttpResponseException"/> (the one the request's failure factory makes, if it has one).
        /// </summary>
        public virtual async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            await InnerHandler.SendAsync(context, cancellationToken).ConfigureAwait(false);
            var response = context.ResponseContext.HttpResponse;
            if (response != null && !response.IsSuccessStatusCode)
            {
                if (context.RequestContext.HttpRequest.Properties.TryGetValue(FailureFactoryProperty, out var value)
                    && value is Func<HttpResponseMessage, Task<HttpResponseException>> factory
                    && await factory(response).ConfigureAwait(false) is HttpResponseException failure)
                {
                    throw failure;
                }

                throw new HttpResponseException(response);
            }
        }

        protected sealed override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var context = RestClientContext.Of(request);
            await InvokeAsync(context, cancellationToken).ConfigureAwait(false);
            return context.ResponseContext.HttpResponse!;
        }
    }
}
