/*
 * Adapts an ICoreProvider to the add-in IBridgeProvider interface. Each call wraps the incoming
 * ExecutionContext in a new CoreExecutionContext and forwards it to the provider through Invoke.
 * Invoke replaces any exception with a plain Exception whose message is the original's ToString
 * text.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using System;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;


namespace Melvitia.Server.Core.Providers
{
    internal class CoreBridgeProvider : IBridgeProvider
    {
        private readonly ICoreProvider _provider;

        public CoreBridgeProvider(ICoreProvider provider, BridgeProviderInformation providerInformation)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            _provider = provider;
            // Only the provider is null-checked. The provider information is stored as given.
            ProviderInformation = providerInformation;
        }

        public BridgeProviderInformation ProviderInformation { get; private set; }

        public KeyValuePair[] ExecuteMethod(ExecutionContext executionContext, string method, KeyValuePair[] parameters)
        {
            var coreContext = new CoreExecutionContext(executionContext);
            return Invoke(() => _provider.ExecuteMethod(coreContext, method, parameters));
        }

        public Item[] GetItemsByPaths(ExecutionContext executionContext, RelativePath[] paths)
        {
            return Invoke(() => _provider.GetItemsByPaths(new CoreExecutionContext(executionContext), paths));
        }

        public VersionInformation GetVersionInformation(ExecutionContext executionContext, Item item, string localFileName, DateTime createDate, DateTime originalLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] propertiesFromDownload)
        {
            return Invoke(() => _provider.GetVersionInformation(
                new CoreExecutionContext(executionContext),
                item,
                localFileName,
                createDate,
                originalLastModifiedDate,
                currentLastModifiedDate,
                propertiesFromDownload
                ));
        }

        private static TResult Invoke<TResult>(Func<TResult> f)
        {
            try
            {
                return f();
            }
            catch (Exception ex)
            {
                // Only the text survives here, including type, message and stack trace. The
                // original exception type and object are lost, so callers can catch nothing
                // narrower than Exception.
                throw new Exception(ex.ToString());
            }
        }
    }
}
