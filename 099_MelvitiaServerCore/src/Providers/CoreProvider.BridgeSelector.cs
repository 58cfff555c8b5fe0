/*
 * Looks for a bridge that can move data from one provider to another. It builds provider
 * information for the source and destination and asks each bridge of the source provider, in
 * order, whether it supports that pair for the requested operation. The first bridge that says yes
 * is returned together with both providers and their information; if none does, the result is
 * null.
 */
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using System;
using System.Linq;
using ExecutionContext = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext;

namespace Melvitia.Server.Core.Providers
{
    partial class CoreProvider
    {
        internal static partial class BridgeSelector
        {
            /// <summary>
            /// Throws ArgumentNullException for a null source or destination, and returns null when
            /// no bridge accepts the pair.
            /// </summary>
            public static SelectedBridgeWithProviderInformation SelectBridge(ExecutionContext executionContext,
                                                                             ICoreProvider source,
                                                                             ICoreProvider destination,
                                                                             BridgeOperation bridgeOperation)
            {
                if (source is null)
                {
                    throw new ArgumentNullException(nameof(source));
                }

                if (destination is null)
                {
                    throw new ArgumentNullException(nameof(destination));
                }

                // Each provider information object is built once, so the bridge is tested against
                // the same objects that are handed back in the result.
                var sourceProviderInformation = CreateBridgeProviderInformation(source);
                var destinProviderInformation = CreateBridgeProviderInformation(destination);
                // The order of source.Bridges decides which bridge wins when several accept. Only
                // the source provider's bridges are searched, never the destination's.
                IDataSourceBridge bridge = source.Bridges.FirstOrDefault(b => b.SupportsProviders(executionContext,
                                                                                                  sourceProviderInformation,
                                                                                                  destinProviderInformation,
                                                                                                  bridgeOperation));

                if (bridge is null)
                {
                    return null;
                }

                // The provider information is paired with its provider, so callers get both
                // without rebuilding them.
                var sourceWithProviderInformation = new CoreBridgeProvider(source, sourceProviderInformation);
                var destinationWithProviderInformation = new CoreBridgeProvider(destination, destinProviderInformation);
                return new SelectedBridgeWithProviderInformation(bridge, sourceWithProviderInformation, destinationWithProviderInformation);
            }
        }
    }
}
