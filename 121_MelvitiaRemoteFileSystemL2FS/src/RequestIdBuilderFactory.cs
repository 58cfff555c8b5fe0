using Melvitia.Common.Contracts.FileSystem.Common;
using Autodesk.Extensions;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>
    /// Creates RequestIdBuilder instances from an execution context, optionally preset with a
    /// connector name, checking arguments before construction.
    /// </summary>
    internal sealed class RequestIdBuilderFactory : IRequestIdBuilderFactory
    {
        public IRequestIdBuilder Create(ExecutionContext executionContext)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));

            return new RequestIdBuilder(executionContext);
        }

        /// <summary>
        /// Arguments are checked here and again by the RequestIdBuilder constructor; the returned
        /// builder already holds the connector name, so only SetServiceName remains optional.
        /// </summary>
        public IRequestIdBuilder Create(ExecutionContext executionContext, string connectorName)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNullOrWhitespace(connectorName, nameof(connectorName));

            return new RequestIdBuilder(executionContext, connectorName);
        }
    }
}
