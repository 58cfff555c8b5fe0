/*
 * Lists the children of a core item and merges what a main provider and its workspace provider
 * each hold. The public GetChildren picks which underlying item serves as the parent. When that
 * item is missing, it creates the folder or looks it up by path, then turns the provider's
 * children into core items in parallel. CombineMainAndWorkspace matches workspace items to main
 * items by relative path. Unmatched workspace items that carry metadata are queued for deletion in
 * the background, and the others are kept as workspace-only items. A static task tracker holds
 * those background deletions so tests can wait for them.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Net;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using ILogger = Autodesk.Common.Logging.ILogger;
using LogType = Autodesk.Common.Logging.LogType;

namespace Melvitia.Server.Core.Providers
{
    partial class CoreProvider
    {
        internal class CoreGetChildren
        {
            /// <summary>
            /// Shared by every call, so the background deletions from all providers land in one
            /// tracker.
            /// </summary>
            private static readonly TaskTracker _taskTrackerForDeleteItemsFromWorkspaceAsync = new TaskTracker();

            protected CoreGetChildren()
            {
            }

            /// <summary>
            /// Fails before any core item is built if two children have the same name, ignoring
            /// case. Otherwise it creates the core items in parallel into the shared bag.
            /// </summary>
            private static void AddRange(ICoreProvider coreProvider,
                                         ConcurrentBag<CoreItem> items,
                                         Item[] children)
            {
                try
                {
                    // The dictionary is built only to detect duplicates and is then thrown away.
                    // For example, "a.txt" and "A.TXT" both become "A.TXT", the second insert
                    // throws ArgumentException, and that is rethrown as InvalidOperationException.
                    children.ToDictionary(a => a.Name.ToUpperInvariant(), StringComparer.Ordinal);
                }
                catch (ArgumentException e)
                {
                    throw new InvalidOperationException("All children names must be unique.", e);
                }

                // Parallel.ForEach wraps any exception from CreateCoreItem in an
                // AggregateException, which the caller below inspects. The order of items in the
                // bag is not defined.
                Parallel.ForEach(children, child => items.Add(CoreItemFactory.CreateCoreItem(coreProvider, child)));
            }

            /// <summary>
            /// Asks the provider for the children of itemToUse and converts them. A null array
            /// gives an empty bag.
            /// </summary>
            private static ConcurrentBag<CoreItem> GetChildren(ICoreProvider coreProvider,
                                                               CoreExecutionContext executionContext,
                                                               Item itemToUse,
                                                               bool containerOnly)
            {
                var result = new ConcurrentBag<CoreItem>();
                Item[] children = coreProvider.GetMainProviderChildren(executionContext, itemToUse, containerOnly);
                try
                {
                    if (children != null)
                    {
                        AddRange(coreProvider, result, children);
                    }
                }
                catch (AggregateException exception)
                {
                    // Only the first inner exception is checked, and its type must be exactly
                    // RelativePathException, not a subclass. The extra logging then lists every
                    // child's name and path to help find the bad entry.
                    if (exception.InnerExceptions.Any() && exception.InnerExceptions[0].GetType() == typeof(RelativePathException))
                    {
                        var sb = new StringBuilder();
                        sb.AppendLine(string.Format(CultureInfo.CurrentCulture, "Children from {0}", coreProvider.Name));
                        sb.AppendLine(string.Format(CultureInfo.CurrentCulture, "Parent Item Name: {0}, RelativePath:{1}", itemToUse.Name, itemToUse.RelativePath.Value));
                        foreach (Item item in children ?? Array.Empty<Item>())
                        {
                            sb.AppendLine(string.Format(CultureInfo.CurrentCulture, "{0} - {1}", item.Name, item.RelativePath.Value));
                        }

                        coreProvider.MergeLogger(executionContext)?.Log(LogType.Error,
                                                                        tags: null, ex: exception,
                                                                        messageTemplate: "Relative Path Exception Thrown From AddRange. See the All Children property for more info",
                                                                        customProperties: new[] { KeyValuePairUtils.CreateStringPair("Details", sb.ToString()) });
                    }

                    // Rethrown whether or not details were logged, so the caller still sees the
                    // original AggregateException.
                    throw;
                }

                return result;
            }

            /// <summary>
            /// Returns an empty collection when no usable parent item can be found. When
            /// createFolderIfNotPresent is true, the missing parent folder is created through the
            /// provider.
            /// </summary>
            public static IEnumerable<CoreItem> GetChildren(CoreExecutionContext executionContext,
                                                            ICoreProvider coreProvider,
                                                            CoreItem parentItem,
                                                            bool containerOnly,
                                                            bool createFolderIfNotPresent)
            {
                // MergeLogger may return null, in which case there is no performance log. A using
                // block on null is allowed and does nothing.
                using (IPerformanceLog _ = coreProvider.MergeLogger(executionContext)
                                                       ?.CreatePerformanceLog(LogType.Debug,
                                                                              tags: null, customProperties: new[]
                                                                                          {
                                                                                              KeyValuePairUtils.CreateStringPair("ContainersOnly",
                                                                                                                                containerOnly),
                                                                                              KeyValuePairUtils.CreateStringPair("CreateFolderIfNotPresent",
                                                                                                                                createFolderIfNotPresent)
                                                                                          },
                                                                              messageTemplate: "CoreGetChildren: {RelativePath}",
                                                                              propertyValues: new object[] { parentItem.RelativePath.Value }))
                {
                    var result = new ConcurrentBag<CoreItem>();
                    CoreItem returnedParentCoreItem = parentItem;
                    Item itemToUse = returnedParentCoreItem.ProviderItem;

                    // We need to figure out which item(s) to use as a parent - the one from the main or workspace provider
                    if (coreProvider.Workspace != null)
                    {
                        itemToUse = returnedParentCoreItem.ProviderItem;
                    }

                    if (coreProvider.WorkspaceFor != null)
                    {
                        // A provider with WorkspaceFor set is itself a workspace, so the parent is
                        // its workspace-side item.
                        itemToUse = returnedParentCoreItem.WorkspaceItem;
                    }

                    // But maybe we need to find or create that folder.
                    if ((parentItem.ProviderItem.IsNull && coreProvider.Workspace != null) ||
                        (coreProvider.WorkspaceFor != null && parentItem.WorkspaceItem.IsNull))
                    {
                        if (createFolderIfNotPresent)
                        {
                            // After the folder is created, its ProviderItem becomes the parent,
                            // whichever side the provider is on.
                            returnedParentCoreItem = coreProvider.GetOrCreateFolder(executionContext, (string)parentItem.RelativePath);
                            itemToUse = returnedParentCoreItem.ProviderItem;
                        }
                        else
                        {
                            // A lookup by path is used only if it gives exactly one item.
                            // Otherwise itemToUse keeps its null value and the result stays empty.
                            IDictionary<string, CoreItem> parentItems = coreProvider.GetItemsByPaths(executionContext, new[] { parentItem.RelativePath.Value });
                            if (parentItems != null && parentItems.Count == 1)
                            {
                                itemToUse = parentItems.First().Value.ProviderItem;
                            }
                        }
                    }

                    // A null item never reaches the provider, so a missing parent gives an empty
                    // bag rather than an error.
                    if (!itemToUse.IsNull)
                    {
                        result = GetChildren(coreProvider, executionContext, itemToUse, containerOnly);
                    }

                    return result;
                }
            }

            /// <summary>
            /// Returns null instead of false for text that bool.TryParse rejects. This lets callers
            /// tell a missing value from a real false.
            /// </summary>
            private static bool? BooleanTryParse(string booleanString)
            {
                if (!bool.TryParse(booleanString, out bool result))
                {
                    return null;
                }

                return result;
            }

            [SuppressMessage("Redundancy", "RCS1213:Remove unused member declaration.", Justification = "Preserved for compatibility.")]
            internal static IEnumerable<CoreItem> CombineMainAndWorkspace(CoreExecutionContext executionContext,
                                                                          ICoreProvider coreProvider,
                                                                          IEnumerable<CoreItem> mainItems,
                                                                          IEnumerable<CoreItem> workspaceItems,
                                                                          ConnectivityState connectivityState,
                                                                          bool removeItemsFromDisk = true)
            {
                if (mainItems is null && workspaceItems is null)
                {
                    return null;
                }

                if (workspaceItems is null)
                {
                    return mainItems;
                }

                if (mainItems is null)
                {
                    return workspaceItems;
                }

                ILogger logger = coreProvider?.MergeLogger(executionContext);
                const char slash = '\\';
                // Paths are compared with leading and trailing backslashes trimmed and case
                // ignored. For example, "\\Docs\\a.txt" and "docs\\A.txt" both become the key
                // "Docs\\a.txt" or its case variant and count as the same item.
                var mainLookup = new Dictionary<string, CoreItem>(StringComparer.OrdinalIgnoreCase);
                foreach (CoreItem item in mainItems)
                {
                    string relativePath = item.ProviderItem.RelativePath.Value.Trim(slash);
                    if (mainLookup.ContainsKey(relativePath) && logger != null)
                    {
                        logger.Log(LogType.Error, "{ProviderName} returned multiple files with the path of {RelativePath}. We are throwing away one of them.", coreProvider.Name, relativePath);
                    }

                    // With a duplicate path the last item wins. The error is logged only when a
                    // logger is available.
                    mainLookup[relativePath] = item;
                }

                List<CoreItem> workspaceOnlyItems = new List<CoreItem>();
                List<Item> workspaceItemsToRemove = new List<Item>();
                foreach (CoreItem item in workspaceItems)
                {
                    if (!item.ProviderItem.IsNull)
                    {
                        string relativePath = item.ProviderItem.RelativePath.Value.Trim(slash);
                        // A workspace item with a matching main item is not returned separately.
                        // It is attached to the main item as its WorkspaceItem.
                        if (mainLookup.ContainsKey(relativePath))
                        {
                            mainLookup[relativePath].WorkspaceItem = item.ProviderItem;
                        }
                        else
                        {
                            Item itemToRemove = item.ProviderItem;
                            // An unmatched workspace item with metadata is treated as deleted in
                            // the cloud. While not connected it is neither deleted nor returned,
                            // so it simply drops out of the result.
                            if (DoesItemHaveMetaDataFile(itemToRemove))
                            {
                                if (connectivityState == ConnectivityState.Connected)
                                {
                                    workspaceItemsToRemove.Add(itemToRemove);
                                    coreProvider.Logger?.Log(LogType.Information, "Deleting cached file {RelativePath} because it has been deleted in the cloud", item.ProviderItem.RelativePath.Value);
                                }
                            }
                            else
                            {
                                // A workspace-only item has no provider item. Its workspace side
                                // carries the file instead.
                                CoreItem finalItem = CoreItemFactory.CreateCoreItem(coreProvider, item);
                                finalItem.ProviderItem = default;
                                finalItem.WorkspaceItem = item.ProviderItem;
                                workspaceOnlyItems.Add(finalItem);
                            }
                        }
                    }
                }

                // Deletion also requires removeItemsFromDisk, so a caller can get the merged list
                // without touching the disk.
                if (workspaceItemsToRemove.Any() && removeItemsFromDisk && connectivityState == ConnectivityState.Connected)
                {
                    DeleteItemsFromWorkspaceAsync(executionContext, coreProvider, workspaceItemsToRemove);
                }

                // Union drops items that are equal under CoreItem's equality. ToList runs the
                // query now, so later changes to the inputs do not affect the result.
                return mainItems.Union(workspaceOnlyItems).ToList();
            }

            internal static IEnumerable<Task> OutstandingTasksForTestingOnly => _taskTrackerForDeleteItemsFromWorkspaceAsync.ActiveTasks;

            /// <summary>
            /// Fire-and-forget: the method returns before deletion finishes. The logger is merged
            /// on the calling thread before the work is queued, and the task is tracked so it can
            /// be observed later.
            /// </summary>
            private static void DeleteItemsFromWorkspaceAsync(CoreExecutionContext executionContext, ICoreProvider coreProvider, IEnumerable<Item> itemsToDelete)
            {
                ILogger combinedLogger = coreProvider.MergeLogger(executionContext);
                Task task = Task.Run(() => DeleteItemsFromWorkspace(coreProvider: coreProvider,
                                                                    itemsToDelete: itemsToDelete,
                                                                    logger: combinedLogger));
                _taskTrackerForDeleteItemsFromWorkspaceAsync.Track(task);
            }

            /// <summary>
            /// Returns false when State is null, when there is no HasMetadata key, or when every
            /// HasMetadata value fails to parse. For example, "HasMetadata=yes" is skipped and the
            /// search goes on to later pairs.
            /// </summary>
            internal static bool DoesItemHaveMetaDataFile(Item item)
            {
                bool result = false;
                if (item.State != null)
                {
                    foreach (KeyValuePair valuePair in item.State)
                    {
                        // The first parsable boolean for the key decides the result;
                        // "HasMetadata=false" returns false.
                        if (valuePair.Key.Equals("HasMetadata", StringComparison.OrdinalIgnoreCase))
                        {
                            bool? hasMetadata = BooleanTryParse(valuePair.Value);
                            if (hasMetadata.HasValue)
                            {
                                result = hasMetadata.Value;
                                break;
                            }
                        }
                    }
                }

                return result;
            }
        }
    }
}
