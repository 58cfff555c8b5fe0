/*
 * Copies items from this provider to a destination provider by staging them in a temporary
 * operation directory. The steps run in this order: optionally expand folders, gather references,
 * then patch missing and broken references. Next it builds a dependency graph, drops paths that
 * are too long, checks for overwrites, downloads to the temp directory, fixes references there and
 * finally uploads. Most branches depend on the relationship between the two providers. The
 * operation directory is deleted in the outer finally on every exit path.
 */
namespace Melvitia.Server.Core.Providers
{
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions.Collections;
    using Autodesk.Extensions.OpenTracing;
    using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
    using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
    using Melvitia.Common.Utilities;
    using Melvitia.Common.Utilities.Collections;
    using Melvitia.Common.Utilities.ExtensionMethods;
    using Melvitia.Server.Core.Utils;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using RelativePath = Autodesk.Common.IO.RelativePath;
    using ILogger = Autodesk.Common.Logging.ILogger;
    using LogType = Autodesk.Common.Logging.LogType;
    using FolderPath = Autodesk.Common.IO.FolderPath;

    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        internal partial class CoreSendToHelper
        {
            // Methods
            private CoreSendToResult SendToProviderHelper(CoreExecutionContext executionContext, IntPtr parentWindowHandle, ICoreProvider destinationProvider, IEnumerable<CoreItem> itemsToSend, CoreSendToOptions options, CoreProgressMonitor progressMonitor, ILogger combinedLogger, HashSet<string> outSkippedTooLongPaths)
            {
                // A null options argument is replaced with defaults, so every later read of
                // options properties can skip null checks.
                if (options == null)
                {
                    options = new CoreSendToOptions();
                }
                // This directory is the staging area for the whole send. Downloads land here, and
                // the temporary disk provider used for reference fixing is rooted here.
                string operationDirectory = this._provider.CreateOperationDirectory();
                // Counters gathered here are copied onto the result only at the very end, so the
                // early returns carry none of them.
                CoreCommandStatistics statistics = new CoreCommandStatistics();
                try
                {
                    // combinedLogger may be null; a using statement over a null resource simply
                    // skips Dispose, so the block still runs.
                    using (combinedLogger?.CreatePerformanceLog(LogType.MethodEnterExit, null, new KeyValuePair<string, string>[] { KeyValuePairUtils.CreateStringPair("SourceProvider", this._provider.Name), KeyValuePairUtils.CreateStringPair("DestinationProvider", destinationProvider.Name), KeyValuePairUtils.CreateStringPair("InventorProjectFile", options.InventorProjectFile), KeyValuePairUtils.CreateStringPair("ExpandFoldrs", options.ExpandFolders), KeyValuePairUtils.CreateStringPair("ItemPaths", itemsToSend.ToPathList()) }, "CoreSendToHelper.SendToProvider for: {RelativePath}", new object[] { itemsToSend.CoreItemsTopic() }))
                    {
                        if (options.ExpandFolders)
                        {
                            // One filter is passed for both filter parameters of ExpandFolders. It
                            // receives the caller's outSkippedTooLongPaths set, so that set may
                            // already hold entries before the later too-long check runs.
                            Func<CoreItem, bool> func = coreItem => this.SendToProviderExpandFoldersInclusionFilter(coreItem, outSkippedTooLongPaths);
                            itemsToSend = this.ExpandFolders(executionContext, itemsToSend, func, func, progressMonitor.CancellationToken);
                            // An expansion that yields nothing ends as Success with four empty
                            // collections, before any gathering or transfer; the finally still
                            // deletes the operation directory.
                            if (!itemsToSend.Any<CoreItem>())
                            {
                                return new CoreSendToResult(Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), Enumerable.Empty<CoreItem>(), CommandStatus.Success, false);
                            }
                        }
                        ProviderRelationship relationship = GetProviderRelationship(this._provider, destinationProvider);
                        // References are fixed in the temp directory except when the destination
                        // is a workspace for the source. In that case the download step is asked
                        // to fix them instead (see the flag set before PerformDownload).
                        bool fixReferencesInTemp = relationship != ProviderRelationship.DestinationIsWorkspaceForSource;
                        ICoreProvider primaryProvider = destinationProvider;
                        // For a workspace destination, start from the provider it is a workspace
                        // for. Then climb at most one further WorkspaceFor level. Example:
                        // destination D is a workspace for S, and S is a workspace for P, so
                        // primaryProvider ends as P.
                        if (relationship == ProviderRelationship.DestinationIsWorkspaceForSource)
                        {
                            primaryProvider = destinationProvider.WorkspaceFor;
                        }
                        if (primaryProvider.WorkspaceFor != null)
                        {
                            primaryProvider = primaryProvider.WorkspaceFor;
                        }
                        // Prefix overrides are computed against the resolved primary provider, not
                        // necessarily the destination itself.
                        PrefixOverrideComputer prefixOverrideComputer = new PrefixOverrideComputer(primaryProvider);
                        SendToMappings mappings = options.Mappings;
                        var destinationRootFolder = mappings?.DestinationRootFolder?.RelativePath;
                        // The root folder's path is passed as a string, or null when either the
                        // mappings or their destination root folder are absent.
                        Dictionary<RelativePath, RelativePath> prefixes = prefixOverrideComputer.ComputePrefixOverride(itemsToSend, destinationRootFolder.HasValue ? (string)destinationRootFolder.Value : null);
                        // The destination's configured workspace location is later handed to
                        // AddressCoreReferenceResponseErrors.
                        FolderPath workspaceFolder = new FolderPath(destinationProvider.ConfigurationInstance.WorkspaceLocation);
                        FolderPath localCoreProviderWorkspace = null;
                        // Only when the source is a workspace for the destination does the
                        // gatherer receive a local workspace; otherwise it gets null.
                        if (relationship == ProviderRelationship.SourceIsWorkspaceForDestination)
                        {
                            localCoreProviderWorkspace = new FolderPath(destinationProvider.ConfigurationInstance.WorkspaceLocation);
                        }
                        CoreReferenceGatherer.CoreReferenceResponse gathererResponse;
                        using (MultiSourcePerformanceLog log = new MultiSourcePerformanceLog(destinationProvider.Facilities.OpenTracer, combinedLogger, "Gathering references", Tags.PerformanceData))
                        {
                            try
                            {
                                // The gatherer is chosen from the source provider and the
                                // destination's primary provider, obtained through
                                // GetPrimaryProvider rather than the local primaryProvider.
                                ICoreReferenceGatherer gatherer = CoreReferenceGatherer.GetReferenceGatherer(this._provider, GetPrimaryProvider(destinationProvider));
                                gathererResponse = gatherer.GatherReferences(executionContext, itemsToSend, prefixes, options.InventorProjectFile, localCoreProviderWorkspace);
                                log?.TagWith("Destination Connector", destinationProvider.Name).TagWith("Number Of Initial Files", itemsToSend.Count<CoreItem>()).TagWith("Total Number of Files", gathererResponse.AllItemsById.Count).TagWith("Total Number of References", gathererResponse.ItemReferences.Count);
                            }
                            catch (Exception exception)
                            {
                                // The exception is tagged on the tracer and rethrown with its
                                // stack intact; the using block still disposes the log.
                                log?.OpenTracer?.IgnoreAndTag(exception);
                                throw;
                            }
                        }
                        // Cancellation is checked once gathering finishes, before any error
                        // handling or graph work.
                        progressMonitor.CancellationToken.ThrowIfCancellationRequested();
                        // Each returned pair links a missing reference to an existing item that
                        // stands in for it. Whether gathering errors propagate is controlled by
                        // BubbleGatheringReferencesErrors.
                        List<ValueTuple<MissingReference, Item>> syntheticItems = AddressCoreReferenceResponseErrors(executionContext, gathererResponse, workspaceFolder, primaryProvider, options.BubbleGatheringReferencesErrors);
                        List<SkipUploadItem> additionalSyntheticItemSkipUploadItems = new List<SkipUploadItem>();
                        // Synthetic items are merged only for unrelated providers. Fresh copies of
                        // the dictionary and list are built, so the gatherer's own collections are
                        // never modified.
                        if (relationship == ProviderRelationship.SourceAndDestinationAreUnrelated)
                        {
                            // Ids are compared case-insensitively, so ids that differ only in case
                            // share one entry and the indexer assignment below overwrites it.
                            Dictionary<string, Item> allItemsById = new Dictionary<string, Item>(gathererResponse.AllItemsById, StringComparer.OrdinalIgnoreCase);
                            List<Reference> itemReferences = new List<Reference>(gathererResponse.ItemReferences);
                            foreach ((MissingReference missingReference, Item originalItem) in syntheticItems)
                            {
                                // The synthetic item takes the missing child path as its id but
                                // copies name, relative path, times, flags and icon from the
                                // original item.
                                Item syntheticItem = new Item(missingReference.MissingChildPath.Value, originalItem.Name, (string)originalItem.RelativePath, originalItem.LastModifiedTime, originalItem.CreateTime, originalItem.IsContainer, originalItem.IsAddressable, originalItem.IsDownloadable, originalItem.IconFile, null, null);
                                // Pairing the synthetic item with its original lets it be appended
                                // to the upload skip list later, so it is never uploaded on its
                                // own.
                                additionalSyntheticItemSkipUploadItems.Add(new SkipUploadItem(syntheticItem, originalItem));
                                allItemsById[missingReference.MissingChildPath.Value] = syntheticItem;
                                // A new reference from the parent to the synthetic id makes the
                                // graph and the broken-reference search see the missing child as
                                // present.
                                itemReferences.Add(new Reference(missingReference.ParentItemId, missingReference.MissingChildPath.Value, missingReference.ReferenceId, false));
                            }
                            gathererResponse = new CoreReferenceGatherer.CoreReferenceResponse(allItemsById, itemReferences, gathererResponse.ReferenceErrors, gathererResponse.MissingReferences);
                        }
                        // Broken references are re-keyed by relative path because later lookups,
                        // in the download filter and the fix loop, only have paths. If two items
                        // share a relative path, the last one assigned wins.
                        Dictionary<Item, HashSet<Reference>> itemsWithBrokenReferences = gathererResponse.GetBrokenReferences();
                        Dictionary<RelativePath, HashSet<Reference>> relativePathsWithBrokenReferences = new Dictionary<RelativePath, HashSet<Reference>>();
                        foreach (KeyValuePair<Item, HashSet<Reference>> pair in itemsWithBrokenReferences)
                        {
                            relativePathsWithBrokenReferences[new RelativePath((string)pair.Key.RelativePath)] = pair.Value;
                        }
                        // With a virtual mount point and the source acting as workspace for the
                        // destination, every reference whose child lies outside the mount point's
                        // cone is marked broken on its parent. References are skipped when either
                        // the child or the parent id is unknown. AddToValueCollection adds to an
                        // existing set rather than replacing it.
                        if ((mappings.SourceVirtualMountPoint != null) && (relationship == ProviderRelationship.SourceIsWorkspaceForDestination))
                        {
                            foreach (Reference reference in gathererResponse.ItemReferences)
                            {
                                Item childItem;
                                Item parentItem;
                                if ((gathererResponse.AllItemsById.TryGetValue(reference.ChildItemId, out childItem) && mappings.IsOutsideTheConeOfVirtualMountPoint(new RelativePath((string)childItem.RelativePath))) && gathererResponse.AllItemsById.TryGetValue(reference.ParentItemId, out parentItem))
                                {
                                    relativePathsWithBrokenReferences.AddToValueCollection<RelativePath, HashSet<Reference>, Reference>(new RelativePath((string)parentItem.RelativePath), reference);
                                }
                            }
                        }
                        CoreGraphBuilder graphBuilder = new CoreGraphBuilder(this._provider);
                        // The graph is built from the requested items plus every gathered item.
                        // Its level count feeds the statistics, and the graph itself drives the
                        // upload.
                        CoreGraphBuilder.CoreGraphResponse graphResponse = graphBuilder.BuildGraph(executionContext, itemsToSend, gathererResponse);
                        Dictionary<string, Item>.ValueCollection itemValues = gathererResponse.AllItemsById.Values;
                        // This total counts every gathered item, including referenced children and
                        // any synthetic items.
                        statistics.TotalNumberOfFiles = itemValues.Count;
                        List<ValueTuple<Item, string>> itemsAndTooLongPaths = GetItemsAndFullPathsOfTooLongPaths(destinationProvider, mappings, itemValues);
                        IEnumerable<string> tooLongPaths = itemsAndTooLongPaths.Select(i => i.Item2);
                        // Too-long paths are added to the caller's set; the HashSet drops
                        // duplicates from folder expansion.
                        outSkippedTooLongPaths.UnionWith(tooLongPaths);
                        // When the source is a temporary disk provider, any too-long path,
                        // including one recorded during folder expansion, cancels the whole send
                        // after a message. Otherwise those items are just excluded further down.
                        if (DataSourceHost.DataSourceHost.IsTemporaryDiskProvider(this._provider) && (outSkippedTooLongPaths.Count != 0))
                        {
                            ShowPathTooLongMessageAndLogPaths(combinedLogger, outSkippedTooLongPaths);
                            return new CoreSendToResult(CommandStatus.Cancelled);
                        }
                        // CopyAllFiles stays in effect unless the overwrite check below picks
                        // another option.
                        CopyFileOption option = CopyFileOption.CopyAllFiles;
                        HashSet<string> projectFileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                        if (options.WillCheckForOverwrites)
                        {
                            // True when gathering added items beyond those requested. Example: 3
                            // items sent and 5 gathered gives true.
                            bool willFileReplacementListIncludeChildren = gathererResponse.AllItemsById.Count > itemsToSend.Count<CoreItem>();
                            IEnumerable<Item> itemsToCheck = itemValues;
                            if (gathererResponse.ItemsAlreadyInTargetLocation != null)
                            {
                                // Items the gatherer reports as already in the target location are
                                // not checked for overwrites; ItemComparer decides equality.
                                itemsToCheck = itemsToCheck.Except<Item>(gathererResponse.ItemsAlreadyInTargetLocation, new ItemComparer());
                            }
                            // The check can use the parent window handle. It returns the copy
                            // option chosen plus a set of project file names, which drives the
                            // filtering below.
                            Tuple<CopyFileOption, IEnumerable<string>> duplicatesResult = CheckForDuplicates(executionContext, parentWindowHandle, destinationProvider, mappings, itemsToCheck, willFileReplacementListIncludeChildren);
                            option = duplicatesResult.Item1;
                            projectFileNames.UnionWith(duplicatesResult.Item2);
                            progressMonitor.CancellationToken.ThrowIfCancellationRequested();
                        }
                        IEnumerable<Item> allItems = gathererResponse.AllItemsById.Values;
                        IEnumerable<Item> itemsToCopy = FilterItemsByCopyOptions(itemsToSend, allItems, projectFileNames, option, mappings, progressMonitor);
                        ItemComparer comparer = new ItemComparer();
                        IEnumerable<Item> tooLongItems = itemsAndTooLongPaths.Select(i => i.Item1);
                        // Items whose destination path is too long are removed here, using the
                        // same comparer as the other exclusions.
                        itemsToCopy = itemsToCopy.Except<Item>(tooLongItems, comparer);
                        // This array only feeds the ShouldUpload optimization. When fixing in
                        // temp, items with broken references are kept out of it, yet they are
                        // still downloaded below because that download set is built from
                        // itemsToCopy.
                        Item[] itemsToDownload = (from i in itemsToCopy
                                                  where !fixReferencesInTemp || !relativePathsWithBrokenReferences.ContainsKey(new RelativePath((string)i.RelativePath))
                                                  select i).ToArray<Item>();
                        CoreShouldUploadHandler shouldUploadHandler = new CoreShouldUploadHandler(this._provider);
                        ShouldUploadItemsResponse uploadResponse = shouldUploadHandler.ShouldUpload(executionContext, destinationProvider, itemsToDownload, mappings);
                        // Synthetic skip entries are appended; Union drops entries that are equal
                        // by default equality.
                        uploadResponse.ItemsToSkip = uploadResponse.ItemsToSkip.Union<SkipUploadItem>(additionalSyntheticItemSkipUploadItems).ToArray<SkipUploadItem>();
                        progressMonitor.CancellationToken.ThrowIfCancellationRequested();
                        // The skip list is logged only when it is non-empty and a logger exists.
                        if (uploadResponse.ItemsToSkip.Any<SkipUploadItem>() && (combinedLogger != null))
                        {
                            combinedLogger.Log(LogType.MethodEnterExit, new KeyValuePair<string, string>[] { KeyValuePairUtils.CreateStringPair("SkippedItems", uploadResponse.ItemsToSkip?.Select(i => i.SourceItem.RelativePath.Value)) }, "Skipping the upload of {NumItems} files due to optimizations", new object[] { uploadResponse.ItemsToSkip.Length });
                        }
                        // Materialized to an array so the later Except, Count and download calls
                        // do not re-run the filter.
                        IEnumerable<Item> downloadableItemsToSend = (from downloadableItem in itemsToCopy
                                                                     where downloadableItem.IsDownloadable
                                                                     select downloadableItem).ToArray<Item>();
                        IEnumerable<Item> skippedItems = from skipItem in uploadResponse.ItemsToSkip
                                                         select skipItem.SourceItem;
                        if (gathererResponse.ItemsAlreadyInTargetLocation != null)
                        {
                            // Items already in the target location also count as skipped, so they
                            // are neither downloaded nor uploaded.
                            skippedItems = skippedItems.Union<Item>(gathererResponse.ItemsAlreadyInTargetLocation);
                        }
                        // Except is lazy, so the Count calls below and PerformDownload each
                        // enumerate it again.
                        downloadableItemsToSend = downloadableItemsToSend.Except<Item>(skippedItems, comparer);
                        // The skipped count includes skip-list entries, synthetic originals and
                        // items already in the target, after Union removes duplicates.
                        statistics.TotalNumberOfSkippedFiles = skippedItems.Count<Item>();
                        statistics.TotalNumberOfLevels = graphResponse.Levels.LevelCount;
                        int totalFileCount = downloadableItemsToSend.Count<Item>();
                        // Each file gets two progress steps. With zero or one file the step count
                        // is not set here at all.
                        if (totalFileCount > 1)
                        {
                            progressMonitor.SetNumberOfSteps(totalFileCount * 2);
                        }
                        ConcurrentDictionary<string, CoreItemAndFile> downloadResult;
                        using (MultiSourcePerformanceLog downloadLog = new MultiSourcePerformanceLog(destinationProvider.Facilities.OpenTracer, combinedLogger, "Download To Temp", Tags.PerformanceData))
                        {
                            try
                            {
                                // True only for a workspace destination, the exact complement of
                                // fixReferencesInTemp, so each case fixes references in just one
                                // place.
                                bool fixReferencesAfterDownloadFromPrimaryToWorkspace = relationship == ProviderRelationship.DestinationIsWorkspaceForSource;
                                downloadResult = PerformDownload(executionContext, downloadableItemsToSend, operationDirectory, fixReferencesAfterDownloadFromPrimaryToWorkspace, progressMonitor);
                                // The total size of the downloaded files is added to the running
                                // statistics and tagged on the log.
                                long downloadSize = downloadResult.Values.Sum(f => f.FileSize);
                                statistics.TotalNumberOfBytesToTransfer += downloadSize;
                                downloadLog?.TagWith("Destination Connector", destinationProvider.Name).TagWith("Total Number of Files", downloadableItemsToSend.Count<Item>()).TagWith("Total Size of File(s) in bytes", downloadSize);
                            }
                            catch (Exception exception)
                            {
                                downloadLog?.OpenTracer?.IgnoreAndTag(exception);
                                throw;
                            }
                        }
                        // References are rebased against the destination root folder when the
                        // mappings name one, otherwise against nothing.
                        RelativePath referenceBaseOverride = mappings.DestinationRootFolder != null
                            ? new RelativePath((string)mappings.DestinationRootFolder.RelativePath)
                            : null;

                        // The temp fix runs only when temp fixing applies and at least one path
                        // has broken references.
                        if (fixReferencesInTemp && relativePathsWithBrokenReferences.Any())
                        {
                            using (MultiSourcePerformanceLog fixLog = new MultiSourcePerformanceLog(destinationProvider.Facilities.OpenTracer, combinedLogger, "Fix References", Tags.PerformanceData))
                            {
                                // A temporary disk provider rooted at the operation directory
                                // exposes the downloaded files under the source provider's id; the
                                // using block disposes it after the finally runs.
                                using (ICoreProvider provider = this._provider.CreateTemporaryDiskProvider(executionContext, operationDirectory, this._provider.Id, new RelativePath("")))
                                {
                                    try
                                    {
                                        // Every downloaded file is looked up by its relative path;
                                        // files without broken references are left untouched.
                                        foreach (CoreItemAndFile file in downloadResult.Values)
                                        {
                                            HashSet<Reference> brokenReferences = null;
                                            if (relativePathsWithBrokenReferences.TryGetValue(new RelativePath((string)file.ProviderItem.RelativePath), out brokenReferences))
                                            {
                                                string destinationRelativePath = mappings.GetDestinationRelativePath(file.ProviderItem);
                                                // The workspace path comes from the file's
                                                // destination relative path as mapped by the send-to
                                                // mappings.
                                                string workspacePath = GetWorkspacePath(executionContext, destinationProvider, destinationRelativePath);
                                                ICoreProvider provider2 = GetPrimaryProvider(destinationProvider);
                                                // FixReferences receives both the temp provider
                                                // holding the file and the destination's primary
                                                // provider, plus the full item map for resolving
                                                // reference targets.
                                                FixReferences(executionContext, provider, provider2, file.FileName, new RelativePath((string)file.ProviderItem.RelativePath), file.ProviderItem.IsAddressable, referenceBaseOverride, mappings.SourceVirtualMountPoint, brokenReferences.ToArray<Reference>(), workspacePath, gathererResponse.AllItemsById, mappings);
                                                // FileInfo is read after fixing, so the logged size
                                                // reflects the fixed file.
                                                System.IO.FileInfo info = new System.IO.FileInfo(file.FileName);
                                                fixLog?.TagWith("Destination Connector", destinationProvider.Name).TagWith("File Extension", info.GetAnalyticsFileExtension()).TagWith("Total Size of File(s) in bytes", info.Length).TagWith("Number Of References Being Fixed", brokenReferences.Count);
                                            }
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        fixLog?.OpenTracer?.IgnoreAndTag(exception);
                                        throw;
                                    }
                                    finally
                                    {
                                        // Shutdown runs whether the fixing succeeded or threw,
                                        // before the using block disposes the provider.
                                        provider.Shutdown(executionContext, false);
                                    }
                                }
                            }
                        }
                        CoreCommandResult sendToResult;
                        // The merge logger may be null, in which case no performance log wraps the
                        // upload.
                        using (this._provider.MergeLogger(executionContext)?.CreatePerformanceLog(LogType.MethodEnterExit, null, null, "CoreSendToHelper.SendToProvider Uploading {FileCount} items", new object[] { itemsToSend.Count<CoreItem>() }))
                        {
                            // The uploader receives the graph, the downloaded temp files and the
                            // skip decisions together, so all three must be final by this point.
                            CoreUploader.UploadItemsContext uploadContext = new CoreUploader.UploadItemsContext(progressMonitor, this._provider, destinationProvider, graphResponse, downloadResult, uploadResponse)
                            {
                                Mappings = mappings,
                                ShellNotifier = options.ShellNotifier
                            };
                            // Whenever the uploader raises PreUploadCompleted, the handler passes
                            // the event's items, the broken references by path and the gathered
                            // item map to the post-download fixer.
                            uploadContext.PreUploadCompleted += (s, e) =>
                            {
                                this.FixReferencesAfterDownloadFromPrimaryToWorkspace(executionContext, destinationProvider, e.Items, relativePathsWithBrokenReferences, gathererResponse.AllItemsById);
                            };
                            using (MultiSourcePerformanceLog uploadLog = new MultiSourcePerformanceLog(destinationProvider.Facilities.OpenTracer, combinedLogger, "Upload From Temp", Tags.PerformanceData))
                            {
                                try
                                {
                                    sendToResult = CoreUploader.UploadItems(executionContext, uploadContext);
                                    // Upload metrics come from the uploader's own result, not from
                                    // the local statistics.
                                    uploadLog?.TagWith("Total Number of Files", sendToResult.Created.Count<CoreItem>()).TagWith("Total Size of File(s) in bytes", sendToResult.Statistics.TotalNumberOfBytesToTransfer);
                                }
                                catch (Exception exception)
                                {
                                    uploadLog?.OpenTracer?.IgnoreAndTag(exception);
                                    throw;
                                }
                            }
                        }
                        // The final result pairs the upload outcome with the copy option chosen,
                        // then Copy brings in the locally gathered statistics.
                        CoreSendToResult result = new CoreSendToResult(sendToResult, option);
                        result.Statistics.Copy(statistics);
                        return result;
                    }
                }
                finally
                {
                    // Runs on every exit path, whether an early return, cancellation or failure,
                    // and removes the staging directory recursively, read-only files included.
                    Directory.DeleteDirectoryWithReadOnlyFiles(operationDirectory, true, combinedLogger);
                }
            }
        }
    }
}
