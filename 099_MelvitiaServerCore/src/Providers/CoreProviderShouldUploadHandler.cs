/*
 * Asks the upload bridge between the owning provider and a destination provider which items can be
 * skipped during upload. ShouldUpload maps each item to its destination path and looks those paths
 * up on the destination. It pairs each item with the destination item it would overwrite, then
 * passes the pairs and the provider relationship to the bridge. Each response returned without an
 * exception has a non-null ItemsToSkip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Autodesk.Common.IO;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Server.Core.Utils;
using RelativePath = Autodesk.Common.IO.RelativePath;
using Melvitia.Common.Utilities;

namespace Melvitia.Server.Core.Providers
{
    sealed partial class CoreProvider
    {
        /// <summary>
        /// _provider is the source side: it picks the upload bridge and is the first argument to
        /// GetProviderRelationship.
        /// </summary>
        internal class CoreShouldUploadHandler
        {
            private readonly ICoreProvider _provider;

            public CoreShouldUploadHandler(ICoreProvider provider)
            {
                _provider = provider;
            }

            /// <summary>
            /// Replaces a null ItemsToSkip with an empty array, so callers can enumerate it without
            /// a null check.
            /// </summary>
            private static ShouldUploadItemsResponse NonNullItemsToSkip(ShouldUploadItemsResponse response)
            {
                if (response.ItemsToSkip == null)
                {
                    response.ItemsToSkip = new SkipUploadItem[]{};
                }

                return response;
            }

            /// <summary>
            /// Returns an empty skip list when no bridge is selected or items is empty.
            /// </summary>
            public ShouldUploadItemsResponse ShouldUpload(CoreExecutionContext executionContext, ICoreProvider destinationProvider, IEnumerable<Item> items, SendToMappings mappings)
            {
                using (var perfLog = new MultiSourcePerformanceLog(destinationProvider.Facilities.OpenTracer,
                    executionContext.Logger,
                    "Should Upload Optimization",
                    Tags.PerformanceData))
                {
                    try
                    {
                        if (mappings == null)
                        {
                            mappings = new SendToMappings();
                        }

                        SelectedBridgeWithProviderInformation selectedBridge = _provider.SelectBridge(executionContext, destinationProvider, BridgeOperation.Upload);
                        if (selectedBridge != null && selectedBridge.Bridge != null && items.Any())
                        {
                            IDataSourceBridge bridge = selectedBridge.Bridge;
                            IBridgeProvider sourceProvider = selectedBridge.SourceBridgeProvider;
                            IBridgeProvider destinationBridgeProvider = selectedBridge.DestinationBridgeProvider;

                            List<UploadableItem> uploadableItems = new List<UploadableItem>();
                            foreach (Item item in items)
                            {
                                // Item.Null marks "no existing destination item" until the lookup
                                // below finds a match.
                                var uploadableItem = new UploadableItem(item, mappings.GetDestinationRelativePath(item), Item.Null);
                                uploadableItems.Add(uploadableItem);
                            }

                            // Keys are RelativePath values, so matching depends on that type's
                            // equality. Two returned items with equal keys would make ToDictionary
                            // throw.
                            var dict = destinationProvider.GetItemsByPaths(executionContext, uploadableItems.Select(p => new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath(p.DestinationRelativePath)).ToArray())
                               .ToDictionary(i => new RelativePath(i.RelativePath), i => i);

                            var possibleItemsToSkip = new List<UploadableItem>();

                            foreach (var uploadableItem in uploadableItems)
                            {
                                // For example, an item mapped to Docs/a.dwg gets the existing
                                // destination item attached if one was found; otherwise it keeps
                                // Item.Null.
                                if (dict.TryGetValue(new RelativePath(uploadableItem.DestinationRelativePath), out var existingUploadableItem))
                                {
                                    possibleItemsToSkip.Add(new UploadableItem(uploadableItem.SourceItem, uploadableItem.DestinationRelativePath, existingUploadableItem));
                                }
                                else
                                {
                                    possibleItemsToSkip.Add(uploadableItem);
                                }
                            }

                            ProviderRelationship providerRelationship = GetProviderRelationship(_provider, destinationProvider);
                            var possibleItemsToSkipArr = possibleItemsToSkip.ToArray();

                            // The bridge makes the skip decision from each source item, its
                            // destination path and any existing destination item.
                            ShouldUploadItemsResponse shouldUploadItemsResponse = bridge.ShouldUploadItems(executionContext.ToHostViewsContext(), sourceProvider, destinationBridgeProvider, providerRelationship, possibleItemsToSkipArr);

                            // The bridge may return a null ItemsToSkip, hence the null-conditional
                            // count that falls back to zero.
                            perfLog?
                              .TagWith("Total Number of Files", possibleItemsToSkipArr.Length)
                              .TagWith("Total Files Skipped", shouldUploadItemsResponse.ItemsToSkip?.Count() ?? 0)
                              .TagWith("Destination Connector", destinationProvider.Name);


                            return NonNullItemsToSkip(shouldUploadItemsResponse);
                        }
                    }
                    catch (Exception e)
                    {
                        // The exception is tagged on the tracer, then rethrown with its original
                        // stack.
                        perfLog.OpenTracer?.IgnoreAndTag(e);
                        throw;
                    }
                    // Reached only when the bridge branch was not taken, and it skips nothing.
                    return NonNullItemsToSkip(new ShouldUploadItemsResponse ());
                }
            }
        }
    }
}
