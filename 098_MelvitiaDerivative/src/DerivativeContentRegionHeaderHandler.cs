namespace Melvitia.Derivative
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Autodesk.Common.Logging;
    using Autodesk.Http;
    using Autodesk.Http.Fluent;
    using Autodesk.Http.Pipeline;
    using Melvitia.Derivative.Constants;

    /// <summary>
    /// MAP pipeline-internal handler that adds the <c>region</c> HTTP header on
    /// <see cref="GetDerivativeContent"/> requests when the caller set the
    /// <see cref="DerivativeConstants.RegionParameterName"/> property on the request.
    /// </summary>
    /// <remarks>
    /// Lives inside the Derivative layer because the regenerated MAP client's
    /// <c>GetDerivativeContentRequest</c> has no generated <c>Region</c> property and its
    /// <c>RestMessage</c> base does not implement <c>IPropertiesHolder</c>, both of which
    /// would be required for a user-supplied <c>IRestClientPipelineHandler</c> to read or
    /// add the header in a type-safe way. <c>RestClientPipelineHandlerImpl.InnerHandler</c>,
    /// <c>ServiceBase.Pipeline</c> and the <c>RestClientContext base constructor</c> are all
    /// <c>internal</c> in the regenerated MAP client, so the handler must also live inside
    /// whatever assembly instantiates <c>DerivativesClient</c>. The region value still
    /// flows in through the standard <c>region</c> property on
    /// <c>ThreeLeggedMelvitiaAuth.PerformAuthenticationAsync</c> -> the
    /// <c>IDictionary&lt;string, object&gt;?</c> props argument on every MAP method.
    /// </remarks>
    public sealed class DerivativeContentRegionHeaderHandler : RestClientPipelineDelegatingHandler
    {
        /// <summary>
        /// Used only to record each header that was actually added.
        /// </summary>
        private readonly ILogger _logger;

        public DerivativeContentRegionHeaderHandler(ILogger logger)
        {
            _logger = logger;
        }

        /// <inheritdoc/>
        public override async Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
        {
            // RestMessage.Properties (IPropertiesHolder) carries the override; the context-level
            // properties are the fall-through. Same lookup pattern as HttpPipelineHandlerV2Base.
            var requestProperties = ((RestMessage)context.RequestContext.Request)?.Properties;
            // Request-level properties win; the context properties are consulted only when the
            // request gives no usable region.
            var regionHeaderValue = DerivativeContentRegionHeader.ResolveRegionHeader(
                context.RequestContext.RequestName, requestProperties)
                ?? DerivativeContentRegionHeader.ResolveRegionHeader(
                    context.RequestContext.RequestName, context.Properties);

            // A region header already on the request is never replaced, so an explicit caller
            // value always wins.
            var headers = context.RequestContext.HttpRequest.Headers;
            if (regionHeaderValue != null && !headers.Contains(DerivativeConstants.RegionParameterName))
            {
                // Added without validation so the value goes out exactly as supplied.
                headers.TryAddWithoutValidation(DerivativeConstants.RegionParameterName, regionHeaderValue);
                // Logged only when the header is actually added, not when one was already present.
                _logger.Log(LogType.Info, null, null, null,
                    "Added {0} header '{1}' to GetDerivativeContent request",
                    DerivativeConstants.RegionParameterName, regionHeaderValue);
            }

            // The inner handler runs whether or not a header was added, so requests without a
            // region still go through.
            await InnerHandler.SendAsync(context, cancellationToken).ConfigureAwait(false);
        }
    }
}
