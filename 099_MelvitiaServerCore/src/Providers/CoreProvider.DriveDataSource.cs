/*
 * Adds nested helpers to CoreProvider that pick a reference gatherer, repair a broken provider,
 * and route drive data source operations through one retrying call path. A reference gatherer is
 * either the real CoreReferenceGatherer or NoReferenceGatherer, which only echoes the items back
 * with empty reference lists. CoreProviderRepair swaps in a new data source, add-in process and
 * core services on the owning CoreProvider. Every CoreProviderDriveDataSource operation reaches
 * the main, workspace or offline data source through RetryableProviderCall, with GetOrCreateFolder
 * going through a per-context folder cache first. That helper checks single sign-on when needed,
 * sets up a repair-based retry, and adds a tracing span and handshake for non-workspace sources
 * unless tracing is omitted.
 */
using Autodesk.Extensions.OpenTracing;
using System;
using System.Collections.Generic;
using System.AddIn.Hosting;
using Autodesk.Common;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities.Logging;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.WorkspaceMonitor;
using Newtonsoft.Json;
using Autodesk.Extensions;
using AsyncPump = Melvitia.Common.Utilities.Threading.AsyncPump;
using RelativePath = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath;
using FilePath = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FilePath;
using static Autodesk.Extensions.Check;
using FolderPath = Autodesk.Common.IO.FolderPath;
using FolderRelativePath = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FolderRelativePath;

namespace Melvitia.Server.Core.Providers
{
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        internal class NoReferenceGatherer : ICoreReferenceGatherer
        {
            public CoreReferenceGatherer.CoreReferenceResponse GatherReferences(CoreExecutionContext executionContext, IEnumerable<CoreItem> itemsToSend, Dictionary<Autodesk.Common.IO.RelativePath, Autodesk.Common.IO.RelativePath> overridePathMapping, string inventorProjectFile = null, FolderPath destinationWorkspaceRoot = null)
            {
                // Keys are item Ids compared without case, so two items whose Ids differ only in
                // case make ToDictionary throw an ArgumentException rather than collapse into one
                // entry.
                var allItems = itemsToSend.ToDictionary(i => i.Id, i => i.MainItem, StringComparer.OrdinalIgnoreCase);
                // The three lists stay empty, so callers get a well-formed response they can
                // iterate without any null checks.
                var references = new List<Reference>();
                var nonExistentReferences = new List<GetReferenceError>();
                var missingReferenceReports = new List<MissingReference>();
                return new CoreReferenceGatherer.CoreReferenceResponse(allItems, references, nonExistentReferences, missingReferenceReports);
            }
        }

        internal partial class CoreReferenceGatherer : ICoreReferenceGatherer
        {
            /// <summary>
            /// Provider the gatherer works against; it is set once in the private constructor and
            /// never replaced.
            /// </summary>
            private readonly ICoreProvider _provider;

            /// <summary>
            /// Unconditional factory: always builds the real gatherer, with no capability check.
            /// </summary>
            public static ICoreReferenceGatherer GetReferenceGatherer(ICoreProvider provider)
            {
                return new CoreReferenceGatherer(provider);
            }

            /// <summary>
            /// A null destination counts as reference-capable, so only a destination whose
            /// Capabilities.References is false gets the NoReferenceGatherer; for example, a
            /// destination reporting References = false yields the no-op gatherer even when the
            /// source supports references.
            /// </summary>
            public static ICoreReferenceGatherer GetReferenceGatherer(ICoreProvider provider, ICoreProvider destinationProvider)
            {
                if (destinationProvider == null || destinationProvider.Capabilities.References)
                {
                    return new CoreReferenceGatherer(provider);
                }

                return new NoReferenceGatherer();
            }

            /// <summary>
            /// Boolean form of the factory: true gives the real gatherer, false gives the no-op
            /// one.
            /// </summary>
            public static ICoreReferenceGatherer GetReferenceGatherer(ICoreProvider provider, bool enableReferences)
            {
                return enableReferences ? new CoreReferenceGatherer(provider) : new NoReferenceGatherer();
            }

            /// <summary>
            /// Private so that instances are created only through the GetReferenceGatherer
            /// factories.
            /// </summary>
            private CoreReferenceGatherer(ICoreProvider provider)
            {
                _provider = provider;
            }
        }

        /// <summary>
        /// Holds the owning CoreProvider and replaces its runtime pieces in place, so code holding
        /// that provider keeps the same object after a repair.
        /// </summary>
        private sealed class CoreProviderRepair : ICoreProviderRepair
        {
            private readonly CoreProvider _provider;

            /// <summary>
            /// Fails fast on a null owner, because Repair dereferences it without a further check.
            /// </summary>
            public CoreProviderRepair(CoreProvider provider)
            {
                IsNotNull(provider, nameof(provider));

                _provider = provider;
            }

            /// <summary>
            /// All three arguments are validated before anything changes, so a null argument throws
            /// with the provider still untouched rather than half repaired; the data source is
            /// reset first, then Process and CoreServices are replaced.
            /// </summary>
            public void Repair(IDriveDataSource newDriveDataSource, AddInProcess newAddinProcess, CoreServices newCoreServices)
            {
                IsNotNull(newDriveDataSource, nameof(newDriveDataSource));
                IsNotNull(newAddinProcess, nameof(newAddinProcess));
                IsNotNull(newCoreServices, nameof(newCoreServices));

                // Reaches the owner's private drive data source wrapper and points it at the new
                // main provider, instead of building a new wrapper.
                _provider._driveDataSource.ResetMainProvider(newDriveDataSource);
                _provider.Process = newAddinProcess;
                _provider.CoreServices = newCoreServices;
            }
        }

        private sealed partial class CoreProviderDriveDataSource
        {
            /// <summary>
            /// Workspace operations call AsWorkspaceDriveDataSource directly and ignore the host
            /// context; they need no sign-on but still go through the retry path.
            /// </summary>
            public RelativePath WorkspaceGetMappedPath(
                CoreExecutionContext executionContext,
                RelativePath sourceRelativePath,
                RelativePath defaultRelativePath,
                RelativePathToRelativePath[] pathPrefixOverrides)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => AsWorkspaceDriveDataSource.GetMappedPath(sourceRelativePath, defaultRelativePath, pathPrefixOverrides), SsoRequirement.NotRequired);
            }

            /// <summary>
            /// Has no result, so it goes through the void overload of RetryableProviderCall, which
            /// also calls AllowForegroundStealing.
            /// </summary>
            public void WorkspaceFixReferences(CoreExecutionContext executionContext, FilePath fileToFix,
                FilePath finalDestinationPath, string inventorProjectFileFullPath,
                UpdatedReference[] updatedReferences)
            {
                RetryableProviderCall(executionContext,
                    hostContext =>
                    {
                        AsWorkspaceDriveDataSource.FixReferences(fileToFix, finalDestinationPath,
                            inventorProjectFileFullPath, updatedReferences);
                    }, SsoRequirement.NotRequired);
            }

            /// <summary>
            /// Resolves a workspace-relative path to a full path through the workspace data source,
            /// without any sign-on step.
            /// </summary>
            public string WorkspaceRelativePathToFullPath(CoreExecutionContext executionContext,
                RelativePath relativePath)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => AsWorkspaceDriveDataSource.RelativePathToFullPath(relativePath), SsoRequirement.NotRequired);
            }

            /// <summary>
            /// ToArray runs inside the lambda, so a lazily evaluated sequence is enumerated again
            /// on each retry attempt.
            /// </summary>
            public CommandResult Delete(CoreExecutionContext executionContext,
                IEnumerable<Item> itemsToDelete)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.Delete(hostContext, itemsToDelete.ToArray()), SsoRequirement.Required);
            }

            /// <summary>
            /// Like Delete, the items are materialized inside the lambda, and the operation
            /// requires sign-on when the provider uses it.
            /// </summary>
            public CommandResult Move(CoreExecutionContext executionContext,
                IEnumerable<Item> itemsToMove, Item targetLocation)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.Move(hostContext, itemsToMove.ToArray(), targetLocation), SsoRequirement.Required);
            }

            public CommandResult Rename(CoreExecutionContext executionContext, Item itemToRename,
                string newName)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.Rename(hostContext, itemToRename, newName), SsoRequirement.Required);
            }

            /// <summary>
            /// Converts the Autodesk.Common.IO paths into host-view RelativePath and
            /// FolderRelativePath values by their Value strings before calling the provider.
            /// </summary>
            public AllowedFileOperationResults IsFileOperationAllowed(
                CoreExecutionContext executionContext,
                IEnumerable<Autodesk.Common.IO.RelativePath> sourceItems,
                Autodesk.Common.IO.RelativePath targetFolder,
                FileOperations allowedOperations)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.IsFileOperationAllowed(hostContext,
                        sourceItems.Select(i => new RelativePath(i.Value)).ToArray(),
                        new FolderRelativePath(targetFolder.Value), allowedOperations),
                    SsoRequirement.Required);
            }

            /// <summary>
            /// Looks the folder up in the execution context's cache, keyed by provider Id and
            /// folder path; the provider call, with sign-on and retry, runs only for a path not yet
            /// cached in that context.
            /// </summary>
            public Item GetOrCreateFolder(CoreExecutionContext executionContext, string relativePath)
            {
                return executionContext.GetOrCreateFolderCache.Get(_provider.Id,
                    new FolderRelativePath(relativePath),
                    uncachedPath => RetryableProviderCall(executionContext,
                        hostContext => MainProvider.GetOrCreateFolder(hostContext, uncachedPath),
                        SsoRequirement.Required));
            }

            /// <summary>
            /// Passes the existing items sharing the prefix so the provider can choose a folder
            /// name that does not collide with them.
            /// </summary>
            public Item NewFolder(CoreExecutionContext executionContext, Item parentFolder,
                string desiredPrefix, RelativePath[] existingItemsWithPrefix)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.NewFolder(hostContext, parentFolder, desiredPrefix,
                        existingItemsWithPrefix), SsoRequirement.Required);
            }

            /// <summary>
            /// Uploads against the container's ProviderItem, and the local path string is wrapped
            /// in a host-view FilePath.
            /// </summary>
            public UploadResponse UploadToMainProvider(CoreExecutionContext executionContext, CoreItem container, string path,
                ExistingItemInformation itemExistence, ReferencedItem[] children,
                ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.Upload(hostContext, container.ProviderItem,
                        new FilePath(path),
                        itemExistence,
                        children, circularReferencesToUploadedItem, properties), SsoRequirement.Required);
            }

            /// <summary>
            /// The local target path is wrapped in a host-view FilePath before being handed to the
            /// provider's Download.
            /// </summary>
            public DownloadResponse Download(CoreExecutionContext executionContext, Item itemToDownload, string path)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.Download(hostContext, itemToDownload,
                        new FilePath(path)), SsoRequirement.Required);
            }

            /// <summary>
            /// Generic pass-through for a named provider method; the parameters and the result are
            /// opaque key-value arrays.
            /// </summary>
            public KeyValuePair[] ExecuteMethod(CoreExecutionContext executionContext, string method,
                KeyValuePair[] parameters)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.ExecuteMethod(hostContext, method, parameters), SsoRequirement.Required);
            }

            /// <summary>
            /// Tracing is omitted here, so no span or handshake is created, but sign-on is still
            /// required.
            /// </summary>
            public VersionInformation GetVersionInformation(CoreExecutionContext executionContext, Item item,
                string localFileName, DateTime createDate,
                DateTime originalLastModifiedDate, DateTime currentLastModifiedDate,
                KeyValuePair[] propertiesFromDownload)
            {
                return RetryableProviderCall(executionContext,
                    hostContext =>
                    {
                        return MainProvider.GetVersionInformation(hostContext, item, new FilePath(localFileName),
                            createDate, originalLastModifiedDate, currentLastModifiedDate,
                            propertiesFromDownload);
                    }, SsoRequirement.Required, omitTracing: true);
            }

            /// <summary>
            /// Also untraced; the provider receives the sizes of the files in the next level so it
            /// can choose upload settings.
            /// </summary>
            public UploadSettings GetUploadSettings(CoreExecutionContext executionContext, long[] fileSizesInNextLevel)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetUploadSettings(hostContext, fileSizesInNextLevel),
                    SsoRequirement.Required, omitTracing: true);
            }

            /// <summary>
            /// The null-conditional call makes shutdown a no-op when there is no main provider, and
            /// NotRequired means shutdown never prompts for a login.
            /// </summary>
            public void Shutdown(CoreExecutionContext executionContext)
            {
                RetryableProviderCall(executionContext,
                    hostContext => { MainProvider?.Shutdown(hostContext); }, SsoRequirement.NotRequired);
            }

            /// <summary>
            /// Unlike GetThumbnail, this passes the item's ProviderItem, and the custom parameters
            /// are materialized to an array inside the retried lambda.
            /// </summary>
            public TranslationResponse TranslateItem(CoreExecutionContext executionContext, CoreItem item,
                string translationType, string outputPath, IEnumerable<KeyValuePair> customParameters)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.TranslateItem(hostContext, item.ProviderItem,
                        translationType, outputPath,
                        customParameters.ToArray()), SsoRequirement.Required);
            }

            /// <summary>
            /// Passes the item's MainItem and converts the pixel size to int for the host-view
            /// call.
            /// </summary>
            public byte[] GetThumbnail(CoreExecutionContext executionContext, CoreItem item,
                uint maximumSizeInPixels)
            {
                return RetryableProviderCall(executionContext,
                    hostContext =>
                        MainProvider.GetThumbnail(hostContext, item.MainItem, (int)maximumSizeInPixels),
                    SsoRequirement.Required);
            }

            /// <summary>
            /// Does not use the host context at all; it needs no sign-on and is untraced.
            /// </summary>
            public string GetPropertyDisplayNameFromSystemName(CoreExecutionContext executionContext, string systemName)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetPropertyDisplayNameFromSystemName(systemName),
                    SsoRequirement.NotRequired, omitTracing: true);
            }

            /// <summary>
            /// containerOnly is passed straight through, so any filtering of non-folder children is
            /// left to the provider.
            /// </summary>
            public Item[] GetChildren(CoreExecutionContext executionContext, Item parentItem, bool containerOnly)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetChildren(hostContext, parentItem, containerOnly),
                    SsoRequirement.Required);
            }

            /// <summary>
            /// Goes to the offline view of the data source and needs no sign-on.
            /// </summary>
            public OfflineComputedChanges OfflineProviderComputeChangesWhileOffline(CoreExecutionContext executionContext)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => AsOfflineDriveDataSource.ComputeChangesWhileOffline(hostContext), 
                    SsoRequirement.NotRequired);
            }

            /// <summary>
            /// The only operation whose sign-on requirement is chosen by the caller instead of
            /// being fixed here.
            /// </summary>
            public GetReferenceResponse GetReferences(CoreExecutionContext executionContext, Item[] items,
                SsoRequirement ssoRequirement)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetReferences(hostContext, items), ssoRequirement);
            }

            /// <summary>
            /// Property lookup is forwarded as-is, with the property ids and settings passed
            /// through unchanged.
            /// </summary>
            public GetPropertyResponse GetPropertiesForItems(CoreExecutionContext executionContext, Item[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetPropertiesForItems(hostContext, items, propertyDefinitionIds, settings),
                    SsoRequirement.Required);
            }

            /// <summary>
            /// Lock and unlock both return a LockResponse, and both require sign-on before reaching
            /// the provider.
            /// </summary>
            public LockResponse LockFile(CoreExecutionContext executionContext, Item item)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.LockFile(hostContext, item),
                    SsoRequirement.Required);
            }

            public LockResponse UnlockFile(CoreExecutionContext executionContext, Item item)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.UnlockFile(hostContext, item),
                    SsoRequirement.Required);
            }

            /// <summary>
            /// Queries lock state for several items in one provider call.
            /// </summary>
            public LockStatusResponse GetLockStatus(CoreExecutionContext executionContext, Item[] items)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetLockStatus(hostContext, items),
                    SsoRequirement.Required);
            }

            /// <summary>
            /// Needs no sign-on and is untraced; the paths are materialized inside the lambda.
            /// </summary>
            public KeyValuePair[] GetOverridePathPrefixForRelatedData(CoreExecutionContext executionContext, IEnumerable<RelativePath> paths)
            {
                return RetryableProviderCall(executionContext,
                    hostContext => MainProvider.GetOverridePathPrefixForRelatedData(hostContext, paths.ToArray()), SsoRequirement.NotRequired, omitTracing: true);
            }

            /// <summary>
            /// Shared path for every provider call; callerMemberName captures the public method's
            /// name so that it becomes the tracing span name.
            /// </summary>
            private T RetryableProviderCall<T>(CoreExecutionContext executionContext, Func<ExecutionContext, T> action, SsoRequirement ssoRequirement,
                bool omitTracing = false, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
            {
                // The login check runs only when the provider uses single sign-on and the call
                // requires it; a failed login throws ProviderException before the provider is
                // touched.
                if (Capabilities.UsesSingleSignOn && ssoRequirement == SsoRequirement.Required)
                {
                    var didLogin = InteractiveHandler.EnsureSsoAuthentication(executionContext.ParentWindowHandle);
                    if (!didLogin)
                    {
                        throw new ProviderException(_provider.Id, _provider.Name, Resources.NotLoggedInExplorerText, true, true);
                    }
                }

                // Handed to RetryableCalls as the retry-without-cache step; it repairs the main
                // provider through the owner's CoreProviderRepair, which is what ends up in
                // ResetMainProvider.
                var retryWithoutCacheAction = new Action(() =>
                {
                    Repairer.RepairMainProvider(executionContext, _provider, _provider._repair);
                });

                // Workspace data sources and calls with omitTracing skip the span and handshake
                // and take the plain call below.
                if (!IsWorkspaceDataSource && !omitTracing)
                {
                    // The tags dictionary is passed to span creation and then serialized, so
                    // whatever the tracer writes into it reaches the host under the
                    // OpenTracingHandshake key.
                    var tracingTags = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    using (var clientSpan = _provider.Facilities.OpenTracer?.ClientTracer.CreateActiveClientSpan(callerMemberName, tracingTags))
                    {
                        var asJson = JsonConvert.SerializeObject(tracingTags);
                        var otHandshakeDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                        {
                            { "OpenTracingHandshake", asJson },
                        };
                        // The cloned context is built once, outside the retried lambda, so every
                        // attempt sends the same handshake.
                        var clonedContext = executionContext.Clone(otHandshakeDictionary);
                        // Returning inside the using keeps the span open across all retry
                        // attempts, and the span is disposed only after the final result or
                        // exception.
                        return RetryableCalls.RetryableProviderCall(
                            _provider._id, _provider._providerName,
                            () => action(clonedContext.ToHostViewsContext()),
                            retryWithoutCacheAction,
                            ex => clientSpan.IgnoreAndTag(ex));
                    }
                }

                // The untraced path passes no exception callback to RetryableCalls.
                return RetryableCalls.RetryableProviderCall(_provider._id, _provider._providerName,
                    () => action(executionContext.ToHostViewsContext()), retryWithoutCacheAction, null);
            }

            /// <summary>
            /// Adapts a void action to the generic path by returning a dummy true, and forwards
            /// callerMemberName so the span is named after the public method, not this overload.
            /// </summary>
            private void RetryableProviderCall(CoreExecutionContext executionContext, Action<ExecutionContext> action, SsoRequirement ssoRequirement,
                bool omitTracing = false, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
            {
                // Only void operations call AllowForegroundStealing, and it runs before any
                // sign-on check or provider call.
                AllowForegroundStealing();

                RetryableProviderCall(executionContext, hostContext =>
                {
                    action(hostContext);

                    return true;
                }, ssoRequirement, omitTracing: omitTracing, callerMemberName: callerMemberName);
            }
        }
    }
}
