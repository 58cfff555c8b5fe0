/*
 * Reads the two mapping lists from the provider's configuration into ExternalMapping objects and
 * then starts the main provider with them. Entries from ExternalMappings become the
 * providerMappings argument, and entries from ProviderMappings become the fileSystemMappings
 * argument. A null list in the configuration gives an empty list instead of an error.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.Configuration;
using System.Collections.Generic;

namespace Melvitia.Server.Core.Providers
{
    partial class CoreProvider
    {
        internal class CoreInitializer
        {
            private readonly CoreProvider _provider;

            public CoreInitializer(CoreProvider provider)
            {
                _provider = provider;
            }

            /// <summary>
            /// Passes both lists even when they are empty, so InitializeMainProvider is always
            /// called.
            /// </summary>
            public void Initialize(CoreExecutionContext executionContext)
            {
                var providerMappings = new List<ExternalMapping>();
                var fileSystemMappings = new List<ExternalMapping>();

                if (_provider._configurationInstance.ExternalMappings != null)
                {
                    foreach (IMapping item in _provider._configurationInstance.ExternalMappings)
                        providerMappings.Add(new ExternalMapping(item.Source, item.RelativePath));
                }

                if (_provider._configurationInstance.ProviderMappings != null)
                {
                    foreach (IMapping folderMapping in _provider._configurationInstance.ProviderMappings)
                        fileSystemMappings.Add(new ExternalMapping(folderMapping.Source, folderMapping.RelativePath));
                }

                _provider.InitializeMainProvider(executionContext, providerMappings, fileSystemMappings);
            }
        }
    }
}
