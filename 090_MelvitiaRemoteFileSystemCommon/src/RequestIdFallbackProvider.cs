/*
 * Supplies request ids for the HTTP pipeline when no request id is present. It delegates to a
 * single builder made over an empty execution context.
 */
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.FileSystem.Common;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Autodesk.Common.MethodSpecification;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Provides request-id used in case of missing Request In Pipeline
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal sealed class RequestIdFallbackProvider : IRequestIdFallbackProvider
    {
        /// <summary>
        /// No connector or service name is ever set on this builder, so those sections of the id
        /// always use the builder's unknown-name placeholders.
        /// </summary>
        readonly RequestIdBuilder _builder = new RequestIdBuilder(ExecutionContext.Empty);
        
        /// <inheritdoc /> 
        [AllowedOutcomes(AllowedOutcome.StrictlyNeverThrows)]
        public string BuildFallbackRequestId()
        {
            // Build appends a fresh GUID each time, so repeated calls return different ids.
            return _builder.Build();
        }
    }
}
