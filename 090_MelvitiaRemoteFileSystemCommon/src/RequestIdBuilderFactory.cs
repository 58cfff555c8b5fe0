/*
 * Creates request id builders for an execution context, optionally preset with a connector name.
 * Arguments are validated before construction.
 */
using Melvitia.Common.Contracts.FileSystem.Common;
using Autodesk.Extensions;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;


namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Factory for <see cref="RequestIdBuilder"/> instances.
    /// </summary>
    public sealed class RequestIdBuilderFactory : IRequestIdBuilderFactory
    {
       
        public IRequestIdBuilder Create(ExecutionContext executionContext)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            return new RequestIdBuilder(executionContext);
        }

        public IRequestIdBuilder Create(ExecutionContext executionContext, string connectorName)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            // The builder's two-argument constructor checks the connector name again. Checking
            // here makes a null or whitespace name fail before any builder exists.
            Check.IsNotNullOrWhitespace(connectorName, nameof(connectorName));
            return new RequestIdBuilder(executionContext, connectorName);
        }
    }
}
