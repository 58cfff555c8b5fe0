/*
 * Collects the references of items about to be sent to another location, and starts send-to jobs
 * under a progress monitor. GatherReferences returns a plain item map when the provider does not
 * support references. Otherwise it wraps GatherReferencesFromProvider in a performance log. That
 * method puts the transfer settings on a cloned execution context, calls the provider's
 * GetReferences and merges the raw response into a CoreReferenceResponse keyed by item id.
 * GetBrokenReferences then groups the references whose paths changed under their parent items.
 * CoreSendToHelper runs the send as a Task tied to a progress monitor and waits for it, returning
 * a cancelled result if the wait ends in cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions.Collections;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Branding;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Core;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.VirtualFileSystem.Contracts;
using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;
using Reference = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Reference;
using RelativePath = Autodesk.Common.IO.RelativePath;
using ILogger = Autodesk.Common.Logging.ILogger;
using LogType = Autodesk.Common.Logging.LogType;
using FolderPath = Autodesk.Common.IO.FolderPath;
using System.Runtime.Serialization;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    ///   Single instance of a provider.  A provider represents a system level provider, workspace provider(s) each have their own unique instance
    /// </summary>
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        #region Nested classes

        #region CoreReferenceGatherer

        /// <summary>
        ///   Helper class that gathers references.
        /// </summary>
        internal partial class CoreReferenceGatherer : ICoreReferenceGatherer
        {
            #region ICoreReferenceGatherer Members

            public CoreReferenceResponse GatherReferences(CoreExecutionContext executionContext, IEnumerable<CoreItem> itemsToSend, Dictionary<RelativePath, RelativePath> overridePathMapping, string inventorProjectFile = null, FolderPath destinationWorkspaceRoot = null)
            {
                CoreReferenceResponse result;

                // Without reference support, each sent item is keyed by its Id to its
                // ProviderItem, and the three lists are empty. ToDictionary throws if two items
                // share an Id, including Ids that differ only in case.
                // ItemsAlreadyInTargetLocation stays null on this path.
                if (!_provider.Capabilities.References)
                {
                    // If the provider does not support active references the response is simple
                    result = new CoreReferenceResponse(itemsToSend.ToList().ToDictionary(item => item.Id, item => item.ProviderItem, StringComparer.OrdinalIgnoreCase),
                        new List<Reference>(),
                        new List<GetReferenceError>(),
                        new List<MissingReference>());
                }
                else
                {
                    // MergeLogger is called with the null-conditional operator, so a null logger
                    // gives a null using resource and the gather runs without a performance log. A
                    // missing destination root is logged as a null value.
                    using (this._provider.MergeLogger(executionContext)?.CreatePerformanceLog(LogType.Communication, null, new[]{ KeyValuePairUtils.CreateStringPair("DestinationWorkspaceRoot", ((destinationWorkspaceRoot != null) ? destinationWorkspaceRoot.Value : null)),
                        KeyValuePairUtils.CreateStringPair("InventorProjectFile", inventorProjectFile),
                        KeyValuePairUtils.CreateStringPair("ItemPaths", itemsToSend.ToPathList()) },
                        "CoreReferenceGatherer.GatherReferences for: {RelativePath}", itemsToSend.CoreItemsTopic()))
                    {
                        result = this.GatherReferencesFromProvider(executionContext, itemsToSend, overridePathMapping, inventorProjectFile, destinationWorkspaceRoot);
                    }
                }

                return result;
            }
            #endregion

            /// <summary>
            /// Holds the merged outcome of one gather. AllItemsById resolves the ParentItemId of
            /// each reference back to its Item in GetBrokenReferences.
            /// </summary>
            internal class CoreReferenceResponse
            {
                public Dictionary<string, Item> AllItemsById { get; private set; }
                /// <summary>
                /// This is the only property with a setter outside the constructors.
                /// GatherReferencesFromProvider assigns it after construction, so it may be null.
                /// </summary>
                public IEnumerable<Item> ItemsAlreadyInTargetLocation { get; internal set; }
                public List<Reference> ItemReferences { get; private set; }
                public List<GetReferenceError> ReferenceErrors { get; private set; }
                public List<MissingReference> MissingReferences { get; }

                public CoreReferenceResponse(Dictionary<string, Item> allItemsById, 
                    List<Reference> itemReferences, 
                    List<GetReferenceError> getReferenceErrors, 
                    List<MissingReference> missingReferences)
                {
                    AllItemsById = allItemsById;
                    ItemReferences = itemReferences;
                    ReferenceErrors = getReferenceErrors;
                    MissingReferences = missingReferences;
                }

                /// <summary>
                /// Starts with empty collections so GatherReferencesFromProvider can fill them with
                /// AddRange and Add. Ids are compared case-insensitively, so "A.ipt" and "a.ipt"
                /// count as one item.
                /// </summary>
                internal CoreReferenceResponse()
                {
                    AllItemsById = new Dictionary<string, Item>(StringComparer.OrdinalIgnoreCase);
                    ItemReferences = new List<Reference>();
                    ReferenceErrors = new List<GetReferenceError>();
                    MissingReferences = new List<MissingReference>();
                }

                /// <summary>
                ///   Given the item and reference information, reverse engineers the structure into a list of broken parents and their broken references.
                ///   The result is a dictionary mapping the broken parent item to a list of references indicating the child reference and the original and target paths.
                /// </summary>
                /// <returns>A dictionary mapping item -> list(references)</returns>
                internal Dictionary<Item, HashSet<Reference>> GetBrokenReferences()
                {
                    // Example: references P→C1 (path changed), P→C2 (unchanged) and Q→C3 (changed,
                    // Q not in AllItemsById) give {P: {P→C1}}. Unchanged references and references
                    // whose parent is unknown are left out without an error.
                    var brokenReferencesByItem = new Dictionary<Item, HashSet<Reference>>();

                    foreach (Reference reference in ItemReferences)
                    {
                        Item parentItem;

                        if (reference.HasPathChanged && AllItemsById.TryGetValue(reference.ParentItemId, out parentItem))
                        {
                            brokenReferencesByItem.AddToValueCollection(parentItem, reference);
                        }
                    }

                    return brokenReferencesByItem;
                }
            }

            /// <summary>
            ///   Makes a call into the provider and gathers the references and missing references.
            /// </summary>
            private CoreReferenceResponse GatherReferencesFromProvider(CoreExecutionContext executionContext, IEnumerable<CoreItem> itemsToSend, Dictionary<RelativePath, RelativePath> overridePathMapping, string inventorProjectFile = null, FolderPath destinationWorkspaceRoot = null)
            {
                var itemsToSendList = itemsToSend.ToList();
                var result = new CoreReferenceResponse();
                // Each CoreItem is mapped to its provider Item in the original order. This array
                // is what GetReferences receives, and it is later seeded into AllItemsById.
                var itemsToSendCoreItemsToItemsList = itemsToSendList.Select(i => _provider.GetMatchingProviderItem(executionContext, i)).ToArray();

                var transferProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // The project file is added only when it is non-empty. The target root is added
                // only when it is non-null, so the provider may find either key missing.
                if (!string.IsNullOrEmpty(inventorProjectFile))
                {   
                    transferProperties.Add("InventorProjectFile", inventorProjectFile);
                }
                if (destinationWorkspaceRoot != null)
                { 
                    transferProperties.Add("TargetWorkspaceRoot", destinationWorkspaceRoot.Value);
                }

                // PathPrefixOverride is always sent. When overridePathMapping is null, an empty
                // dictionary is serialized instead. Keys and values are the RelativePath string
                // values. Two keys that differ only in case make ToDictionary throw.
                var clientPrefArgMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (overridePathMapping != null)
                {
                    clientPrefArgMap = overridePathMapping.ToDictionary(x => x.Key.Value, x => x.Value.Value, StringComparer.OrdinalIgnoreCase);
                }
                var serializedPathMapping = Service.DataContractSerializer.SerializeAsXmlString(clientPrefArgMap, typeof(Dictionary<string, string>));
                transferProperties.Add("PathPrefixOverride", serializedPathMapping);

                // The transfer properties reach the provider only through this cloned context. The
                // original executionContext is still the one used later for the items-by-path
                // cache update.
                CoreExecutionContext transferExecutionContext = executionContext.Clone(transferProperties);
                
                // Single sign-on is required for this call. Every field of the raw response is
                // checked for null before use, except ItemsAlreadyInTargetWorkspace, which is
                // copied as is.
                GetReferenceResponse rawResult = _provider.GetReferences(transferExecutionContext, itemsToSendCoreItemsToItemsList, SsoRequirement.Required);

                if (rawResult.References != null)
                {
                    result.ItemReferences.AddRange(rawResult.References);
                    // The items-by-path cache is updated only when references came back and the
                    // provider has a workspace.
                    if (_provider.Workspace != null)
                    {
                        _provider.UpdateItemsByPathCache(executionContext, rawResult.Items);
                    }
                }

                result.ItemsAlreadyInTargetLocation = rawResult.ItemsAlreadyInTargetWorkspace;

                if (rawResult.ReferenceErrors != null)
                {
                    result.ReferenceErrors.AddRange(rawResult.ReferenceErrors);
                }

                // Ensure that the ones we sent across are listed as part of this set
                foreach (Item item in itemsToSendCoreItemsToItemsList)
                {
                    if (!result.AllItemsById.ContainsKey(item.Id))
                    {
                        result.AllItemsById.Add(item.Id, item);
                    }
                }

                if (rawResult.Items != null)
                {
                    foreach (Item item in rawResult.Items)
                    {
                        if (!result.AllItemsById.ContainsKey(item.Id))
                        {
                            result.AllItemsById.Add(item.Id, item);
                        }    
                    }
                }

                if (rawResult.MissingReferences != null)
                {
                    result.MissingReferences.AddRange(rawResult.MissingReferences);
                }

                return result;
            }
        }
        #endregion

        /// <summary>
        ///   Handles SendTo flow, everything other than the workspace to workspace transfer
        /// </summary>
        internal partial class CoreSendToHelper
        {
            /// <summary>
            /// Provider the items are sent from. It supplies the job reporter, the logger and the
            /// source identity given to the progress monitor.
            /// </summary>
            private readonly ICoreProvider _provider;

            public CoreSendToHelper(ICoreProvider provider)
            {
                _provider = provider;
            }

            internal CoreSendToResult SendToProvider(CoreExecutionContext executionContext, IntPtr parentWindowHandle, ProgressStyle progressStyle, ICoreProvider destinationProvider, IEnumerable<CoreItem> itemsToSend, CoreSendToOptions options)
            {
                // A null options argument is replaced with defaults, so the later reads of
                // ChainedProgressMonitor, OnDemandProgress and BlockExit do not need null checks.
                if (options == null)
                {
                    options = new CoreSendToOptions();
                }

                CoreProgressMonitor progressMonitor = new CoreProgressMonitor(executionContext, _provider.Facilities.JobReporter, options.ChainedProgressMonitor);

                // The task is created but not started here. Its delegate runs the private overload
                // with the same monitor, and the monitor's cancellation token is passed to the
                // task.
                var sendTask = new Task<CoreSendToResult>(task => this.SendToProvider(executionContext, parentWindowHandle, destinationProvider, itemsToSend, options, progressMonitor), progressMonitor.CancellationToken);

                // No items gives an empty job name. More than one item uses the multiple-files
                // header, and exactly one uses that item's Name. itemsToSend is enumerated several
                // times here and in the task.
                string jobName = string.Empty;
                if (itemsToSend.Any())
                {
                    jobName = itemsToSend.Count() > 1
                        ? Resources.MultipleFilesProgressDialogHeader
                        : itemsToSend.First().Name;
                }

                // In the modal branch the task is handed to StartModalJob and this method does not
                // call Start on it. In the non-modal branch StartJob registers the job and then
                // Start is called explicitly.
                if (progressStyle == ProgressStyle.ApplicationModal)
                {
                    progressMonitor.StartModalJob(sendTask, parentWindowHandle, destinationProvider, jobName, null, _provider, itemsToSend, true);
                }
                else
                {
                    progressMonitor.StartJob(sendTask, destinationProvider, jobName, options.OnDemandProgress, options.BlockExit, _provider, itemsToSend);
                    sendTask.Start();
                }

                // The progress monitor is disposed once the task completes, not when this method
                // returns.
                TaskUtilities.DisposeObjectOnTaskCompletion(sendTask, progressMonitor);

                // Fallback result when the wait ends in cancellation: four empty item sets, status
                // Cancelled and a false flag.
                var noResult = new CoreSendToResult(Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), CommandStatus.Cancelled, false);

                return TaskUtilities.WaitForTaskCompletionOrCancellation(sendTask, progressMonitor, noResult);
            }

            /// <summary>
            /// Runs inside the send task. Paths found to be too long are collected in
            /// resultPathsTooLong by the helper and reported once after the send finishes.
            /// </summary>
            private CoreSendToResult SendToProvider(CoreExecutionContext executionContext, IntPtr parentWindowHandle, ICoreProvider destinationProvider, IEnumerable<CoreItem> itemsToSend, CoreSendToOptions options, CoreProgressMonitor progressMonitor)
            {
                ILogger logger = _provider.MergeLogger(executionContext);

                var resultPathsTooLong = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                var result = this.SendToProviderHelper(executionContext, parentWindowHandle, destinationProvider, itemsToSend, options, progressMonitor, logger, resultPathsTooLong);
                
                // A failed or cancelled send returns at once, so the path-too-long message appears
                // only after a successful send.
                if (result.Status != CommandStatus.Success)
                {
                    return result;
                }
                if (resultPathsTooLong.Count > 0)
                {
                    CoreProvider.ShowPathTooLongMessageDuringDownloadAndLogForPathsTooLong(logger, resultPathsTooLong);
                }
                
                return result;
            }
        }
        #endregion
    }
}
