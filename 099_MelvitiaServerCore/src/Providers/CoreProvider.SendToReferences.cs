/*
 * Supports sending items from this provider to another provider. Folders are expanded recursively
 * into filtered item lists, and missing references from a reference gatherer are resolved against
 * the destination provider. Unresolved references are reported through a tray balloon and the
 * merge logger. A single item can be downloaded into a temporary operation directory, have its
 * broken references rewritten, and then be uploaded. Destination relative paths, which the
 * reference rewriting needs, come either from SendToMappings or from a source-location and
 * destination-location prefix rule.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Net;
using Melvitia.Core;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Directory = Autodesk.Common.IO.Directory;
using Path = System.IO.Path;
using RelativePath = Autodesk.Common.IO.RelativePath;
using LogType = Autodesk.Common.Logging.LogType;
using FolderPath = Autodesk.Common.IO.FolderPath;

namespace Melvitia.Server.Core.Providers
{
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        internal partial class CoreSendToHelper
        {
            /// <summary>
            /// Inclusion filter for folder expansion. It keeps an item only if its path is not too
            /// long, it is downloadable and its ProviderItem is not null. As a side effect it
            /// records the full workspace path of every too-long item in outSkippedTooLongPaths, so
            /// the caller can report what was skipped; the set drops duplicate paths.
            /// </summary>
            private bool SendToProviderExpandFoldersInclusionFilter(
                CoreItem coreItem,
                HashSet<string> outSkippedTooLongPaths)
            {
                // The too-long check runs first, so a too-long item is recorded even if it would
                // also fail the downloadable or provider-item tests.
                if (coreItem.IsPathTooLong)
                {
                    var path = _provider.GetFullPathInWorkspace(coreItem);
                    outSkippedTooLongPaths.Add(path);
                    return false;
                }

                if (!coreItem.IsDownloadable)
                {
                    return false;
                }

                return !coreItem.ProviderItem.IsNull;
            }

            /// <summary>
            /// Depth-first recursive expansion. At each level, items passing fileInclusionFilter
            /// are added before the folders passing folderInclusionFilter are expanded through
            /// GetChildren. A folder reaches the result only if it also passes the file filter.
            /// Each recursion level opens its own performance log entry. A null or empty input
            /// returns an empty list.
            /// </summary>
            private List<CoreItem> ExpandFolders(
                CoreExecutionContext executionContext,
                IEnumerable<CoreItem> items,
                Func<CoreItem, bool> fileInclusionFilter,
                Func<CoreItem, bool> folderInclusionFilter,
                CancellationToken cancellationToken)
            {
                using (
                    new MultiSourcePerformanceLog(
                        _provider.Facilities.OpenTracer,
                        executionContext.Logger,
                        "Expanding Folders",
                        Tags.PerformanceData))
                {
                    var expandedItems = new List<CoreItem>();
                    if (items != null && items.Any())
                    {
                        // The two filters are applied independently, so an item matching both is
                        // added to the result and also expanded.
                        var currentFiles = items.Where(fileInclusionFilter).ToArray();
                        expandedItems.AddRange(currentFiles);

                        var folders = items.Where(folderInclusionFilter).ToArray();
                        foreach (var folder in folders)
                        {
                            // Cancellation is checked once per folder before its children are
                            // fetched, so a cancelled token stops the walk with an
                            // OperationCanceledException rather than a partial result.
                            cancellationToken.ThrowIfCancellationRequested();
                            var folderChildren = _provider.GetChildren(
                                executionContext,
                                folder,
                                false);
                            expandedItems.AddRange(
                                ExpandFolders(
                                    executionContext, 
                                    folderChildren, 
                                    fileInclusionFilter,
                                    folderInclusionFilter,
                                    cancellationToken));
                        }
                    }           
                    
                    return expandedItems;
                }
            }
            
            /// <summary>
            /// Splits the gatherer's missing references into two groups. References whose path lies
            /// under the destination workspace root are looked up in the destination provider by
            /// relative path; all others are unfound. Found pairs (missing reference, destination
            /// item) are returned. Unfound references and gatherer ReferenceErrors are reported
            /// rather than thrown. Example: with root C:\ws, a missing C:\ws\parts\a.dat is queried
            /// as parts\a.dat, while D:\other\b.dat goes straight to the unfound set.
            /// </summary>
            private List<(MissingReference MissingReference, Item ResolvedReference)>
                AddressCoreReferenceResponseErrors(
                    CoreExecutionContext executionContext,
                    CoreReferenceGatherer.CoreReferenceResponse gathererResponse,
                    FolderPath destinationWorkspaceRoot,
                    ICoreProvider destinationCloudProvider,
                    bool bubbleErrors)
            {
                var foundReferences =
                    new List<(MissingReference MissingReference, Item ResolvedReference)>();
                var unfoundReferences = new HashSet<MissingReference>();

                if (gathererResponse.MissingReferences != null)
                {
                    // Despite its name, this holds only references inside the destination root,
                    // keyed by relative path. A later reference with the same relative path
                    // replaces an earlier one, so one reference per path is resolved or reported.
                    var externalWorkspaceMissingRefs = new Dictionary<RelativePath, MissingReference>();

                    foreach (var missingReference in gathererResponse.MissingReferences)
                    {
                        if (!Directory.IsDescendentOf(
                            missingReference.MissingChildPath.Value,
                            destinationWorkspaceRoot.Value,
                            true))
                        {
                            unfoundReferences.Add(missingReference);
                            continue;
                        }
                        var relPathString = Directory.RelativePathFromFullPath(
                            destinationWorkspaceRoot.Value,
                            missingReference.MissingChildPath.Value);
                        var relPath = new RelativePath(relPathString);
                        externalWorkspaceMissingRefs[relPath] = missingReference;
                    }

                    if (externalWorkspaceMissingRefs.Any())
                    {
                        // The keys are converted to the host-view RelativePath type that
                        // GetItemsByPaths accepts. The results are converted back below so they
                        // can be matched against these keys.
                        var relPaths = externalWorkspaceMissingRefs.Keys.Select(
                            k => new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath(k.Value));
                        var externalItems = destinationCloudProvider.GetItemsByPaths(
                            executionContext,
                            relPaths.ToArray());
                        // ToDictionary throws an ArgumentException if the destination returns two
                        // items whose relative paths compare equal.
                        var externalItemsByPaths =
                            externalItems.ToDictionary(i => new RelativePath(i.RelativePath.Value), i => i);

                        foreach (var externalRefKvp in externalWorkspaceMissingRefs)
                        {
                            // A path the destination provider did not return counts as unfound and
                            // joins the error report.
                            if (!externalItemsByPaths.ContainsKey(externalRefKvp.Key))
                            {
                                unfoundReferences.Add(externalRefKvp.Value);
                                continue;
                            }
                            foundReferences.Add((externalRefKvp.Value, externalItemsByPaths[externalRefKvp.Key]));
                        }
                    }
                }

                // ReferenceErrors is dereferenced without a null check, unlike MissingReferences,
                // so the gatherer must always supply a collection.
                if (gathererResponse.ReferenceErrors.Any() || unfoundReferences.Any())
                {
                    var tooltipBuilder = new StringBuilder();
                    tooltipBuilder.Append(Resources.FailureGatheringReferences);
                    var totalReferenceErrors = gathererResponse.ReferenceErrors.Count + unfoundReferences.Count;

                    // The tooltip shows at most two file names, then a count of the rest. Example:
                    // one reference error and three unfound references give a total of 4. The
                    // error's name is shown, then the first unfound name, and the second unfound
                    // reference triggers "more" with 4 - 2 = 2 before the loop breaks.
                    var numDisplayed = 0;
                    var maxDisplayedReferences = 2;
                    foreach (var referenceError in gathererResponse.ReferenceErrors)
                    {
                        if (numDisplayed >= maxDisplayedReferences)
                        {
                            tooltipBuilder.AppendLine();
                            tooltipBuilder.Append(
                                String.Format(
                                    CultureInfo.CurrentCulture,
                                    Resources.NumberMore,
                                    (totalReferenceErrors - maxDisplayedReferences).ToString(CultureInfo.CurrentCulture)
                                ));
                            break;
                        }

                        // Only the file name is shown in the balloon; the full path and the
                        // exception go to the log message built below.
                        var fileName = Path.GetFileName(referenceError.FileName);
                        tooltipBuilder.AppendLine();
                        tooltipBuilder.Append(fileName);
                        numDisplayed++;
                    }
                    foreach (var missingRef in unfoundReferences)
                    {
                        if (numDisplayed >= maxDisplayedReferences)
                        {
                            tooltipBuilder.AppendLine();
                            tooltipBuilder.Append(
                                String.Format(
                                    CultureInfo.CurrentCulture,
                                    Resources.NumberMore,
                                    (totalReferenceErrors - maxDisplayedReferences).ToString(CultureInfo.CurrentCulture)
                                ));
                            break;
                        }

                        var fileName = Path.GetFileName(missingRef.MissingChildPath.Value);
                        tooltipBuilder.AppendLine();
                        tooltipBuilder.Append(fileName);
                        numDisplayed++;
                    }
                    if (numDisplayed > 0)
                    {
                        // The balloon appears only when the caller asks for errors to bubble up;
                        // the log entry below is written either way.
                        if (bubbleErrors)
                        {
                            TrayNotifier.ShowBalloon(
                                tooltipBuilder.ToString(),
                                TrayNotifier.PostType.Warning,
                                int.MaxValue);
                        }

                        // Unlike the truncated tooltip, the log message lists every gatherer
                        // error, with its provider name when present, its file name and its
                        // exception, followed by every unfound reference path.
                        var logMessageBuilder = new StringBuilder();
                        logMessageBuilder.Append(Resources.FailureGatheringReferences);

                        logMessageBuilder.AppendLine();
                        logMessageBuilder.Append(Resources.FilesWithColon);
                        logMessageBuilder.Append(" ");
                        logMessageBuilder.Append(totalReferenceErrors);
                        logMessageBuilder.AppendLine().AppendLine();

                        logMessageBuilder.AppendLine(Resources.ReferenceErrors);
                        foreach (var file in gathererResponse.ReferenceErrors)
                        {
                            logMessageBuilder.AppendLine();
                            if (!String.IsNullOrWhiteSpace(file.ProviderName))
                            {
                                logMessageBuilder.Append(file.ProviderName);
                                logMessageBuilder.Append(": ");
                            }

                            logMessageBuilder.Append(file.FileName);
                            logMessageBuilder.AppendLine();
                            logMessageBuilder.Append(Resources.ErrorWithColon);
                            logMessageBuilder.Append(" ");
                            logMessageBuilder.Append(file.Exception);
                            logMessageBuilder.AppendLine();
                        }

                        logMessageBuilder.AppendLine();
                        logMessageBuilder.AppendLine(Resources.MissingReferences);
                        foreach (var missingRef in unfoundReferences)
                        {
                            logMessageBuilder.AppendLine();
                            logMessageBuilder.Append(missingRef.MissingChildPath.Value);
                            logMessageBuilder.AppendLine();
                        }
                        // MergeLogger may return null, in which case the detailed report is
                        // dropped silently.
                        _provider.MergeLogger(executionContext)?.Log(
                            LogType.Error,
                            "Failure gathering references: {Details}",
                            logMessageBuilder.ToString());
                    }
                }

                // Reference problems never fail this method; callers get only the references that
                // were resolved in the destination.
                return foundReferences;
            }

            /// <summary>
            /// Uploads one item using references the caller already has, instead of gathering them.
            /// The item is downloaded into a fresh operation directory. When hasBrokenRefs is set,
            /// the references inside the downloaded file are rewritten to point at the children's
            /// destination paths. The file is then uploaded through CoreUploader.UploadSingleItem
            /// along with the supplied children and circular references. One progress step is
            /// marked and the upload result is returned. The operation directory is deleted in the
            /// finally block, whether the method succeeds or throws.
            /// </summary>
            internal CoreCommandResult SendToProviderWithoutGathering(
                CoreExecutionContext executionContext,
                ICoreProvider destinationProvider,
                Item itemToSend,
                ExistingItemInformation itemExistence,
                IEnumerable<ReferencedItem> childrenInDestination,
                IEnumerable<ReferencedItem> circularReferencesToUploadedItem,
                bool hasBrokenRefs,
                bool recycleExistingFile,
                CoreProgressMonitor progressMonitor)
            {
                var logger = _provider.MergeLogger(executionContext);
                var operationDirectory = _provider.CreateOperationDirectory();
                try
                {
                    var downloadedItems = _provider.DownloadItems(
                        executionContext,
                        new[] {itemToSend},
                        operationDirectory,
                        progressMonitor);
                    // A download result without the requested id is treated as an argument error.
                    // It is logged when a logger exists, then thrown; the finally block still
                    // removes the operation directory.
                    if (!downloadedItems.ContainsKey(itemToSend.Id))
                    {
                        var error = string.Format(
                            CultureInfo.CurrentCulture,
                            "Item with Id:{0} and Path:{1} was not in the filesAndItemsById dictionary",
                            itemToSend.Id,
                            itemToSend.RelativePath);
                        if (logger != null)
                        {
                            logger.Log(
                                LogType.Error,
                                "SendToProviderWithoutGathering failure. Item with Id:{ItemId} and Path:{RelativePath} was not found in the filesAndItemsById dictionary",
                                itemToSend.Id,
                                itemToSend.RelativePath);
                        }

                        throw new ArgumentOutOfRangeException(nameof(itemToSend), error);
                    }

                    var itemAndFile = downloadedItems[itemToSend.Id];

                    if (hasBrokenRefs)
                    {
                        // The temporary disk provider is rooted at the operation directory with an
                        // empty relative root, so it can rewrite references in the freshly
                        // downloaded copy. Shutdown is called in the inner finally before the
                        // using block disposes it.
                        using (var diskProvider = _provider.CreateTemporaryDiskProvider(
                            executionContext,
                            operationDirectory,
                            _provider.Id,
                            new RelativePath("")))
                        {
                            try
                            {
                                // need to calculate references to "internal" provider the current sendto operation has been made to. primary provider if no sendto was made (i.e. primary to files)
                                var itemAndFileRelativePath = new RelativePath(
                                    (string)itemAndFile.ProviderItem.RelativePath);
                                // Child ids are matched case-insensitively. A duplicate id in
                                // childrenInDestination makes ToDictionary throw. That sequence is
                                // enumerated several times in this method (here, for the
                                // references and for the two Count calls), so it should be a
                                // materialised collection.
                                var childItemsById = childrenInDestination
                                    .ToDictionary(x => x.Item.Id, x => x.Item, StringComparer.OrdinalIgnoreCase);
                                // Each child in the destination becomes a reference from the item
                                // being sent to that child, carrying the child's ReferenceId.
                                // FixReferences uses that ReferenceId to pick which reference in
                                // the file to update.
                                var references = childrenInDestination
                                    .Select(
                                        refs => new Reference(
                                            itemAndFile.ProviderItem.Id,
                                            refs.Item.Id,
                                            refs.ReferenceId,
                                            true));
                                var filesystemDestination = GetWorkspacePath(
                                    executionContext,
                                    destinationProvider,
                                    (string)itemAndFile.ProviderItem.RelativePath);
                                var filesystemProvider = GetPrimaryProvider(destinationProvider);
                                // No alternate folder, source location or mappings are passed, and
                                // remapping is allowed.
                                // DetermineExpectedDestinationRelativePath_NoMapping therefore
                                // calls CombineRelativePaths with a null root, and every
                                // destination path stays equal to the virtual source relative
                                // path.
                                FixReferences(
                                    executionContext,
                                    diskProvider,
                                    filesystemProvider,
                                    itemAndFile.FileName,
                                    itemAndFileRelativePath,
                                    true,
                                    null,
                                    null,
                                    references.ToArray(),
                                    filesystemDestination,
                                    childItemsById);
                            }
                            finally
                            {
                                diskProvider.Shutdown(executionContext, false);
                            }
                        }
                    }

                    // These read the same entry as itemAndFile; the DownloadData's
                    // VersionIdentityProperties are passed on to the upload.
                    var fileName = downloadedItems[itemToSend.Id].FileName;
                    var downloadData = downloadedItems[itemToSend.Id].DownloadData;
                    // The performance log is created only when a logger exists; a null resource in
                    // a using statement is allowed and simply not disposed. The tags record both
                    // provider names, the existence state, the child and circular-reference counts
                    // and the recycle flag.
                    using (
                        var log = logger?.CreatePerformanceLog(
                            LogType.Debug,
                            (IEnumerable<string>)null,
                            new KeyValuePair<string, string>[]
                            {
                                KeyValuePairUtils.CreateStringPair(
                                    "SourceProvider",
                                    _provider.Name),
                                KeyValuePairUtils.CreateStringPair(
                                    "DestinationProvider",
                                    destinationProvider.Name),
                                KeyValuePairUtils.CreateStringPair(
                                    "ItemExistence",
                                    itemExistence.Existence.ToString()),
                                KeyValuePairUtils.CreateStringPair(
                                    "NumChildren",
                                    childrenInDestination.Count()),
                                KeyValuePairUtils.CreateStringPair(
                                    "NumCircularReferences",
                                    circularReferencesToUploadedItem.Count()),
                                KeyValuePairUtils.CreateStringPair(
                                    "RecycleExistingFile",
                                    recycleExistingFile)
                            },
                            "CoreSendToHelper.SendToProviderWithoutGathering Uploading Item : {RelativePath}",
                            itemToSend.RelativePath))
                    {
                        var itemToUpdate = CoreUploader.UploadSingleItem(
                            executionContext,
                            _provider,
                            destinationProvider,
                            itemToSend,
                            itemExistence,
                            fileName,
                            childrenInDestination,
                            circularReferencesToUploadedItem,
                            recycleExistingFile,
                            downloadData.VersionIdentityProperties);
                        // The progress step is marked only after a successful upload; an exception
                        // from the upload leaves the step unfinished.
                        progressMonitor.StepFinished();
                        return itemToUpdate;
                    }
                }
                finally
                {
                    // Removes the whole operation directory recursively, read-only files included,
                    // so the downloaded copy never outlives the call.
                    Directory.DeleteDirectoryWithReadOnlyFiles(operationDirectory, true, logger);
                }
            }

            /// <summary>
            /// When copying from primary to the file system, the final destination is known ahead of time
            /// however when copying from the file system to primary, the file species 
            /// (server name, workspace guid, project guid) are not known
            /// </summary>
            /// <param name="executionContext"></param>
            /// <param name="diskProvider"></param>
            /// <param name="targetPrimaryProvider"></param>
            /// <param name="locationOfFileToFix"></param>
            /// <param name="relativePathOfFileToFix"></param>
            /// <param name="canRelativePathOfFileToFixRemap">
            /// A dependency item can be re-mapped when copying the root item to a remapping provider (files or primary)
            /// </param>
            /// <param name="relativePathOfAlternateDestinationFolderInTargetLocation">
            /// This is the relative path that is appended to sourceRoot, when attempting to copy
            /// a dependency from source to destination.
            /// </param>
            /// <param name="relativePathOfSourceLocation">
            /// The relative path of which relativePathOfSourceLocation is a parent
            /// if a dependency has a relative path of "a\b" then the copy to destination will
            /// have a path of relativePathOfSourceLocation + "a\b"
            /// </param>
            /// <param name="brokenFileReferences"></param>
            /// <param name="finalDestinationWorkspaceFullPath"></param>
            /// <param name="itemsById"></param>
            /// <param name="mappings"></param>
            /// <returns></returns>
            internal static void FixReferences(
                CoreExecutionContext executionContext,
                ICoreProvider diskProvider,
                ICoreProvider targetPrimaryProvider,
                string locationOfFileToFix,
                RelativePath relativePathOfFileToFix,
                bool canRelativePathOfFileToFixRemap,
                RelativePath relativePathOfAlternateDestinationFolderInTargetLocation,
                RelativePath relativePathOfSourceLocation,
                IEnumerable<Reference> brokenFileReferences,
                string finalDestinationWorkspaceFullPath,
                Dictionary<string, Item> itemsById,
                SendToMappings mappings = null)
            {
                // Despite its name this is a flag. It becomes true once any reference resolves to
                // a known item, and WorkspaceFixReferences is called only in that case.
                var numFoundReferences = false;

                // The destination of the file itself is computed using the caller's remap flag.
                // Children below use each item's own IsAddressable instead.
                var fileToFixDestinationRelativePath = DetermineExpectedDestinationRelativePath(
                    relativePathOfFileToFix,
                    relativePathOfSourceLocation,
                    relativePathOfAlternateDestinationFolderInTargetLocation,
                    canRelativePathOfFileToFixRemap,
                    mappings);

                // The project-file lookup uses the file's destination path and its extension. When
                // there is no target provider or the lookup finds nothing, the value stays null or
                // empty and is passed on as-is. It is logged only when found.
                string inventorProjectFile = null;
                if (targetPrimaryProvider != null)
                {
                    inventorProjectFile = targetPrimaryProvider.GetInventorProjectFile(
                        executionContext,
                        fileToFixDestinationRelativePath,
                        new string[1] {Path.GetExtension((string)relativePathOfFileToFix)},
                        true);
                    if (!String.IsNullOrEmpty(inventorProjectFile))
                    {
                        targetPrimaryProvider.MergeLogger(executionContext)?.Log(
                            LogType.Debug,
                            new KeyValuePair<string, string>[]
                            {
                                KeyValuePairUtils.CreateStringPair("InventorProjectFile", inventorProjectFile)
                            },
                            "Fixing references for {FileName}",
                            finalDestinationWorkspaceFullPath);
                    }
                }

                var updateReferences = new List<UpdatedReference>();

                // References whose child id is not in itemsById are dropped without notice, so
                // only known children are rewritten.
                foreach (var childRef in brokenFileReferences)
                {
                    if (itemsById.TryGetValue(childRef.ChildItemId, out var item))
                    {
                        var canItemRemap = item.IsAddressable;

                        var itemDestinationRelativePath =
                            DetermineExpectedDestinationRelativePath(
                                item,
                                relativePathOfSourceLocation,
                                relativePathOfAlternateDestinationFolderInTargetLocation,
                                canItemRemap,
                                mappings);

                        // The new reference is the child's destination path expressed relative to
                        // the file's destination path, so the link holds once both files are in
                        // place.
                        var newReferenceRelativePath = Melvitia.Common.Utilities.Shell.FileSystem.GetPathOfFileRelativeToAnother(
                            fileToFixDestinationRelativePath,
                            itemDestinationRelativePath);

                        var updateReference = new UpdatedReference(childRef.ReferenceId, newReferenceRelativePath.Value);
                        updateReferences.Add(updateReference);
                        numFoundReferences = true;
                    }
                }

                if (numFoundReferences)
                {
                    try
                    {                        
                        // The rewrite is done by diskProvider on the file at locationOfFileToFix;
                        // finalDestinationWorkspaceFullPath and the project file give it the
                        // target context.
                        diskProvider.WorkspaceFixReferences(
                            executionContext,
                            locationOfFileToFix,
                            finalDestinationWorkspaceFullPath,
                            inventorProjectFile,
                            updateReferences.ToArray());
                    }
                    catch (Exception)
                    {
                        // The user is alerted with a balloon, then the original exception is
                        // rethrown with its stack intact so callers still see the failure.
                        TrayNotifier.ShowBalloon(
                            Resources.FailureFixingReferences,
                            TrayNotifier.PostType.Error,
                            int.MaxValue);
                        throw;
                    }
                }
            }

            /// <summary>
            /// Path overload. With mappings, the remap flag is inverted into preventRemapping and
            /// the location arguments are ignored. Without mappings, it falls back to the prefix
            /// rule.
            /// </summary>
            private static RelativePath DetermineExpectedDestinationRelativePath(
                RelativePath sourceItemRelativePath,
                RelativePath relativePathOfSourceLocation,
                RelativePath relativePathOfDestinationLocation,
                bool canRelativePathRemap,
                SendToMappings mappings)
            {
                if (mappings != null)
                {
                    bool preventRemapping = !canRelativePathRemap;
                    return new RelativePath(
                        mappings.GetDestinationRelativePath(
                            sourceItemRelativePath,
                            preventRemapping));
                }

                return DetermineExpectedDestinationRelativePath_NoMapping(
                    sourceItemRelativePath,
                    relativePathOfSourceLocation,
                    relativePathOfDestinationLocation,
                    canRelativePathRemap);
            }

            /// <summary>
            /// Item overload. With mappings, the mapping decides from the item alone and
            /// canRelativePathRemap is ignored. Otherwise the item's relative path is converted and
            /// handled by the prefix rule.
            /// </summary>
            private static RelativePath DetermineExpectedDestinationRelativePath(
                Item sourceItem,
                RelativePath relativePathOfSourceLocation,
                RelativePath relativePathOfDestinationLocation,
                bool canRelativePathRemap,
                SendToMappings mappings)
            {
                if (mappings != null)
                {
                    return new RelativePath(mappings.GetDestinationRelativePath(sourceItem));
                }

                return DetermineExpectedDestinationRelativePath_NoMapping(
                    new RelativePath((string)sourceItem.RelativePath),
                    relativePathOfSourceLocation,
                    relativePathOfDestinationLocation,
                    canRelativePathRemap);
            }

            /// <summary>
            /// Determine where the first item will eventually be copied, in relativepath format
            /// only used if a <see cref="SendToMappings"/> hasn't been specified
            /// </summary>
            /// <param name="sourceItemRelativePath"></param>
            /// <param name="relativePathOfSourceLocation"></param>
            /// <param name="relativePathOfDestinationLocation"></param>
            /// <param name="shouldPrefixPathWithDestinationLocation"></param>
            /// <returns></returns>
            private static RelativePath DetermineExpectedDestinationRelativePath_NoMapping(
                RelativePath sourceItemRelativePath,
                RelativePath relativePathOfSourceLocation,
                RelativePath relativePathOfDestinationLocation,
                bool shouldPrefixPathWithDestinationLocation)
            {
                // First the source location is removed from the item's path through
                // SendToMappings.GetVirtualSourceRelativePath. The destination location is then
                // prepended only when the flag allows it; otherwise the stripped path is returned
                // as the destination.
                RelativePath sourceRelativePathRelativeToSourceLocation =
                    SendToMappings.GetVirtualSourceRelativePath(
                        sourceItemRelativePath.Value,
                        relativePathOfSourceLocation);

                RelativePath destinationRelativePath = sourceRelativePathRelativeToSourceLocation;

                if (shouldPrefixPathWithDestinationLocation)
                {
                    destinationRelativePath = CombineRelativePaths(
                        relativePathOfDestinationLocation,
                        sourceRelativePathRelativeToSourceLocation);
                }

                return destinationRelativePath;
            }           

            /// <summary>
            /// Fixes references only when the destination is the workspace of this provider; any
            /// other relationship, or a null uploadedItems, does nothing. For each uploaded item's
            /// destination copy, the broken references recorded under its relative path are
            /// rewritten in place in the workspace. The destination provider acts as the disk
            /// provider and the itemsById lookup is shared across all items.
            /// </summary>
            private void FixReferencesAfterDownloadFromPrimaryToWorkspace(
                CoreExecutionContext executionContext,
                ICoreProvider destinationProvider,
                IEnumerable<Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.UploadedItem> uploadedItems,
                Dictionary<RelativePath, HashSet<Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Reference>> relativePathsWithBrokenReferences,
                Dictionary<string, Item> itemsById)
            {
                if (uploadedItems == null)
                {
                    return;
                }

                var revisionManager = CoreProvider.GetProviderRelationship(_provider, destinationProvider);
                if (revisionManager == Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges.ProviderRelationship.DestinationIsWorkspaceForSource)
                {                    
                    var downloadedItems = uploadedItems.Select(
                        i => i.DestinationItem);
                    foreach (var itemThatIWasCheckedOut in downloadedItems)
                    {
                        // The lookup succeeds only if this RelativePath compares equal to the key
                        // recorded for the same file when the broken references were collected.
                        var itemToFixPath = new RelativePath((string)itemThatIWasCheckedOut.RelativePath);

                        HashSet<Reference> childReferences = null;
                        // dependencies get named like other files, no extra renaming needed.
                        // so we'll fix the references for this item to correspond with the independent copies
                        // of its children
                        if (relativePathsWithBrokenReferences.TryGetValue(itemToFixPath, out childReferences))
                        {
                            var locationOfFileToFixInWorkspace = GetWorkspacePath(
                                executionContext,
                                destinationProvider,
                                itemToFixPath.Value);
                            var filesystemProvider = GetPrimaryProvider(destinationProvider);
                            
                            FixReferences(
                                executionContext,
                                destinationProvider,
                                filesystemProvider,
                                locationOfFileToFixInWorkspace,
                                itemToFixPath,
                                true,
                                null,
                                null,
                                childReferences,
                                itemThatIWasCheckedOut.Id,
                                itemsById);
                        }
                    }
                }
            }
            /// <summary>
            /// Joins two relative paths with the platform separator. A null root returns the path
            /// unchanged, which is how the no-prefix case works. Example: root out and path a\b.x
            /// give out\a\b.x on Windows.
            /// </summary>
            private static RelativePath CombineRelativePaths(
                RelativePath newRoot,
                RelativePath path)
            {
                if (newRoot == null)
                {
                    return path;
                }

                return new RelativePath(newRoot.Value + Path.DirectorySeparatorChar + path.Value);
            }

            /// <summary>
            /// Resolves each source item to a full path under the provider's configured workspace
            /// location, using the mapped destination relative path, and keeps only the pairs that
            /// IsPathTooLong rejects. mappings is dereferenced for every item, so it must not be
            /// null when sourceItems is non-empty. If a mapped path is rooted, Path.Combine returns
            /// it unchanged.
            /// </summary>
            private static List<(Item, string)> GetItemsAndFullPathsOfTooLongPaths(
                ICoreProvider provider,
                SendToMappings mappings,
                IEnumerable<Item> sourceItems)
            {
                var workspaceRoot = provider.ConfigurationInstance.WorkspaceLocation;
                return sourceItems
                    .Select(i => (i, Path.Combine(workspaceRoot, mappings.GetDestinationRelativePath(i))))
                    .Where(i => IsPathTooLong(i.Item2))
                    .ToList();
            }
        }
    }
}
