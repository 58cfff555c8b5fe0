/*
 * Routes desktop-connector requests for opening items from web data, translation, reference
 * lookup, connectivity, locking and lock status to either a mounted drive or a legacy data-source
 * provider. Most item requests first ask GetDriveFromId for the owning drive. If a drive owns the
 * item, a drive overload handles it. Otherwise a legacy path builds a CoreExecutionContext,
 * resolves the CoreItem and calls the provider found through m_dataSourceManager. That field is
 * shared state, and GoOffline can replace it through a callback. The open paths report failures as
 * tray messages, while the reference lookups turn failures into thrown fault exceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Net;
using Melvitia.Common.Utilities.Win32;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.Utils;
using static Melvitia.Server.Core.Utils.Logging;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.VirtualFileSystem.Contracts;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using File = System.IO.File;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using LogType = Autodesk.Common.Logging.LogType;
using System.Runtime.Serialization;
using FilePath = Autodesk.Common.IO.FilePath;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    /// <summary>
    ///     <see cref="IDesktopConnectorServiceInternal" />
    /// </summary>
    internal sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal
    {

        #region private methods used by public methods

        /// <summary>
        /// Copies each existing local file into the container's workspace folder while the drive is
        /// paused. A null or empty list returns Success at once without pausing. Once the copy loop
        /// has run, the result is Async, even if no file was actually copied.
        /// </summary>
        private CommandResult DropFilesOnContainer(IMountedDrive drive, ItemId container, IEnumerable<string> filePaths)
        {
            if (filePaths == null || !filePaths.Any())
            {
                return new CommandResult() { Status = CommandStatus.Success };
            }

            // The target folder is the workspace location joined with the container's relative
            // path, e.g. workspace "C:\W" and relative path "Proj\Sub" give "C:\W\Proj\Sub".
            MelvitiaId melvitiaId = container.ToMelvitiaId();
            FileSystemPath path = new FileSystemPath(Path.Combine(drive.GetWorkspaceLocation(), melvitiaId.RelativePath));

            // The pause lasts until the using block disposes it, which also happens on the return
            // inside the block, so every copy runs within one pause scope.
            using (drive.PauseDrive())
            {
                foreach (string filename in filePaths)
                {
                    // Paths that do not exist are skipped silently, with no error in the result.
                    if (File.Exists(filename))
                    {
                        string fileName = Path.GetFileName(filename);
                        // Only the file name is kept and overwrite is true, so two sources with
                        // the same name from different folders leave the last one copied in place.
                        File.Copy(filename, Path.Combine(path, fileName), true);
                    }
                }

                return new CommandResult()
                {
                    Status = CommandStatus.Async
                };
            }
        }

        /// <summary>
        /// Wraps one key/value into a single-element array so both overloads end in the same
        /// InteractiveHandler call.
        /// </summary>
        private void LogForTest(string key, string value)
        {
            KeyValuePair<string, string> keyValuePair = new KeyValuePair<string, string>(key, value);
            LogForTest(new[] { keyValuePair });
        }

        private void LogForTest(params KeyValuePair<string, string>[] keyValuePairs)
        {
            InteractiveHandler.LogForTest(keyValuePairs);
        }

        /// <summary>
        /// Emits usage commands for a drop result, and only for results with Success status.
        /// Creations that come with deletions count as a move, so 2 deleted plus 2 created logs
        /// Move only, while 3 created with 0 deleted logs Add. Update is logged on its own whenever
        /// any item was updated.
        /// </summary>
        private static void AdpLogDrop(CommandResult result, string commandSource, int extAppId)
        {
            if (result == null || result.Status != CommandStatus.Success)
            {
                return;
            }

            // A null ItemsDeleted array counts as zero, as do the other arrays below.
            int deletedCount = result.ItemsDeleted?.Length ?? 0;
            if (deletedCount > 0)
            {
                AdpLogger?.Command("Platform.Move", commandSource, extAppId);
            }

            if ((result.ItemsUpdated?.Length ?? 0) > 0)
            {
                AdpLogger?.Command("Platform.Update", commandSource, extAppId);
            }

            // Add is suppressed when anything was deleted, because created-plus-deleted was
            // already reported as Move above.
            if ((result.ItemsCreated?.Length ?? 0) > 0 && deletedCount == 0)
            {
                AdpLogger?.Command("Platform.Add", commandSource, extAppId);
            }
        }

        #endregion

        #region <IDesktopConnectorService public methods>

        /// <see cref="IDesktopConnectorService.OpenItemFromData" />
        public void OpenItemFromData(ExecutionContext executionContext,
            ExternalDataObject externalDataObject)
        {
            // The async body runs its argument checks before its try block, so those exceptions
            // are not absorbed by its catch.
            OpenItemFromDataInternalAsync(executionContext, externalDataObject).AwaitTaskToPropagateExceptions();
        }

        /// <summary>
        /// Shows an "opening" tray message, looks the data up through the legacy path, then opens
        /// through a provider, falls back to mounted drives, or reports that the item cannot be
        /// opened.
        /// </summary>
        private async Task OpenItemFromDataInternalAsync(ExecutionContext executionContext,
            ExternalDataObject externalDataObject)
        {
            if (executionContext == null)
            {
                throw new ArgumentNullException(nameof(executionContext));
            }

            if (externalDataObject == null)
            {
                throw new ArgumentNullException(nameof(externalDataObject));
            }

            // Name to display, "IntegrationEngine.ipt"
            // If the url encoded file name is applied too early here, it causes a file not found error
            //when the name contains spaces or certain special chars (which were pre-encoded on the web page
            String displayfileName = Uri.UnescapeDataString(externalDataObject.FileName)
                    .ShortenString(40, 18,"...");
            // The message is shown before the lookup so the user gets feedback while the item is
            // resolved. It uses the unescaped, shortened name.
            DisplayMessage(string.Format(CultureInfo.CurrentCulture,
                        Melvitia.Server.Core.Properties.Resources.EditOpeningFile,
                        Melvitia.Server.Core.Properties.Resources.ProductName, displayfileName),
                        Resources.EditOpeningFileTitle);

            // This lookup sits outside the try below, so its exceptions are not caught here.
            KeyValuePair<ItemDataResponse, DataSourceInstance> result =
                GetItemFromDataLegacy(executionContext, externalDataObject);
            // The usage command is logged before the outcome is known, so failed opens are counted
            // too.
            AdpLogger?.Command("Platform.EditOnDesktop", "Platform", executionContext.ExternalApplicationId);
            try
            {
                // Supported data with a non-null item and a DataSourceInstance value opens through
                // that provider. Incompatible data goes to the mounted-drive search. Every other
                // case, including Supported data with a null item, falls through to the error
                // message.
                if (result.Key.DataFormat == DataFormatStatus.Supported)
                {
                    if (!result.Key.Item.IsNull)
                    {
                        if (result.Value is DataSourceInstance dsi)
                        {
                            CoreItem coreItem = ProviderItemtoPrimaryCoreItem(m_dataSourceManager.ProviderById(dsi.Id), result.Key.Item);
                            OpenFile(executionContext, coreItem);
                            return;
                        }
                    }
                }
                else if (result.Key.DataFormat == DataFormatStatus.Incompatible)
                {
                    // Awaited inside the try so failures in the drive search reach the catch
                    // below.
                    await OpenItemFromDC2DriveAsync(executionContext, externalDataObject).ConfigureAwait(false);
                    return;
                }

                // Reached only when none of the branches above returned.
                DisplayCannotOpenErrorMessage(externalDataObject.FileName);
            }
            catch (Exception ex)
            {
                // The exception is reported and logged but not rethrown, so the caller sees the
                // open complete normally.
                ProcessException(ex, nameof(OpenItemFromDataInternalAsync));

                _logger?.Log(LogType.Error, $"OpenItemFromDataInternal: Exception opening file {externalDataObject.FileName}. {ex}");
            }
        }

        /// <summary>
        /// Asks each mounted drive in turn to resolve the encoded id from Data, which must be
        /// non-null. The first drive that returns information opens the file and ends the search.
        /// If no drive knows the id, the cannot-open message is shown.
        /// </summary>
        private async Task OpenItemFromDC2DriveAsync(ExecutionContext executionContext, ExternalDataObject externalDataObject)
        {
            string encodedFileId = externalDataObject.Data.GetNonNullOrThrow(nameof(externalDataObject.Data), nameof(OpenItemFromDC2DriveAsync));

            IReadOnlyCollection<IMountedDrive> mountedDrives = _driveSelector.GetMountedDrives();
            foreach (IMountedDrive drive in mountedDrives)
            {
                // Drives are queried one after another and cannot be cancelled, because
                // CancellationToken.None is passed.
                Melvitia.FileSystem.Common.Contracts.IFileSystemObjectInformation fsInfo = await drive.GetItemFromDataAsync(encodedFileId, CancellationToken.None).ConfigureAwait(false);
                if (fsInfo != null)
                {
                    string fullLocalFilePath = Path.Combine(drive.GetWorkspaceLocation(), fsInfo.RelativePath);

                    IFileOpener fileOpener = _facilities.FileOpener;
                    // When no Inventor project is found for the file, an empty string is passed as
                    // the project path.
                    string inventorProjectPath = ((FileSystemPath)drive.GetInventorProjectFromWorkspacePaths(fullLocalFilePath.ToFilePath()))?.Value ?? string.Empty;
                    // A failed open on the matching drive shows the error but still returns, so
                    // later drives are not tried.
                    if (!fileOpener.OpenFileNew(executionContext.ParentWindowHandle, fullLocalFilePath, inventorProjectPath))
                    {
                        DisplayCannotOpenErrorMessage(externalDataObject.FileName);
                    }

                    return;
                }
            }

            // Reached when no mounted drive recognised the id.
            DisplayCannotOpenErrorMessage(externalDataObject.FileName);
            return;
        }

        private static void DisplayCannotOpenErrorMessage(string fileName)
        {
            // A null name is replaced by fixed text so the format call always has a value to
            // insert.
            string encodedFilename = (fileName?.ShortenString(40, 18, "...")) ?? "Unexpected null FileName";
            DisplayMessage(string.Format(CultureInfo.CurrentCulture,
                Melvitia.Server.Core.Properties.Resources.EditOperationFailed,
                Melvitia.Server.Core.Properties.Resources.ProductName, encodedFilename),
                TrayNotifier.PostType.Error);
        }

        /// <see cref="IDesktopConnectorService.FileClosedWithinRunningProcess" />
        public void FileClosedWithinRunningProcess(ExecutionContext executionContext,
            int processId, string closedFilePath)
        {
            // A null context throws, and an empty closedFilePath throws ArgumentNullException just
            // as null does.
            if (executionContext == null)
            {
                throw new ArgumentNullException(nameof(executionContext));
            }
            else if (string.IsNullOrEmpty(closedFilePath))
            {
                throw new ArgumentNullException(nameof(closedFilePath));
            }

            // Workspace monitor failures are reported through ProcessException and not rethrown to
            // the caller.
            try
            {
                this.WorkspaceMonitor.FileClosedWithinRunningProcess(processId, closedFilePath);
            }
            catch (Exception ex)
            {
                ProcessException(ex, nameof(FileClosedWithinRunningProcess));
            }
        }

        /// <see cref="IDesktopConnectorService.TranslateItem" />
        public IEnumerable<TranslationResult> TranslateItem(ExecutionContext executionContext, IEnumerable<TranslationItem> items)
        {
            // Translates a batch. An empty batch returns an empty array. The drive is chosen from
            // the first item only, and if one is found the whole batch goes to it. If the first id
            // is null or has no drive, each item is translated on its own through the single-item
            // overload, and results keep the input order.
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(items, nameof(items));

            if (!items.Any())
            {
                return Array.Empty<TranslationResult>();
            }

            // it is expected that all itemIDs here are on the same drive, so we can simply take the first one
            ItemId firstItemId = items.First().ItemId;
            // A null first ItemId yields a null drive and so selects the per-item path.
            var firstDrive = firstItemId != null ? GetDriveFromId(firstItemId) : null;
            if (firstDrive != null)
            {
                // we can skip the package translation here as it uses a different call and therefore does not land in the files-per-drive group of requests
                return TranslateItem(firstDrive, items);
            }
            else
            {
                var results = new List<TranslationResult>();
                foreach (TranslationItem item in items)
                {
                    TranslationResult result = TranslateItem(executionContext, item);
                    results.Add(result);
                }

                return results;
            }
        }

        /// <see cref="IDesktopConnectorService.TranslateItem"/>
        public IEnumerable<TranslationResult> TranslateItem(IMountedDrive drive, IEnumerable<TranslationItem> items)
        {
            // Validates every item, resolves each item's file information on the drive, sends all
            // items in one TranslateItems call, then maps each result back to a vtip id through
            // the FileId dictionary.
            var ditems = new List<Melvitia.FileSystem.Common.Contracts.Currency.TranslationItem>();
            var dictIdPath = new Dictionary<Melvitia.FileSystem.Common.Contracts.FileSystemId, Melvitia.FileSystem.Common.Contracts.IFileSystemObjectInformation>();

            foreach (var item in items)
            {
                // check data
                item.ItemId.GetNonNullOrThrow(nameof(item.ItemId), nameof(TranslateItem));
                // The checks run inside the loop before the batch call, so one item with a null
                // field aborts the call before anything is sent to the drive.
                item.TranslationType.GetNonNullOrThrow(nameof(item.TranslationType), nameof(TranslateItem));
                item.OutputPath.GetNonNullOrThrow(nameof(item.OutputPath), nameof(TranslateItem));
                item.CustomParameters.GetNonNullOrThrow(nameof(item.CustomParameters), nameof(TranslateItem));

                var filePathResult = item.ItemId.ToFileSystemPath(drive);
                // translate item requires to make sure the original file is out of the drive.
                // for version issue, should only translate "Checked In" file.
                // this means we have to get item info from the drive and then translate it.
                var fileInfo = drive.GetFileSystemInfos(new[] { filePathResult }).First().Value;

                var customParams = new List<KeyValuePair<string, object>>();
                // Entries with a null key are dropped, and null values become empty strings, e.g.
                // ("fmt","step"), (null,"x"), ("q",null) give ("fmt","step"), ("q","").
                foreach (var p in item.CustomParameters.Where(p => p.Key != null) ?? [])
                {
                    var key = p.Key.GetNonNullOrThrow(nameof(p.Key), nameof(TranslateItem));
                    customParams.Add(new KeyValuePair<string, object>(key, p.Value ?? string.Empty));
                }

                // Trailing separators are trimmed before the full path is resolved, so "C:\out\"
                // becomes "C:\out". A relative path resolves against the process's current
                // directory.
                var outputPath = new FilePath(Path.GetFullPath(item.OutputPath?.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) ?? string.Empty));

                var ditem = new Melvitia.FileSystem.Common.Contracts.Currency.TranslationItem(fileInfo.FileId, item.TranslationType, outputPath, customParams);

                ditems.Add(ditem);
                // Dictionary.Add throws if two items resolve to the same FileId, so a duplicate
                // file fails the whole call before translation.
                dictIdPath.Add(fileInfo.FileId, fileInfo);
            }

            var dr = drive.TranslateItems(ditems);

            var results = new List<TranslationResult>();
            foreach (var r in dr)
            {
                // Results follow the drive's order, not the input order, and any result other than
                // Success is reported as Failure.
                results.Add(new TranslationResult()
                {
                    ItemId = dictIdPath[r.ItemID].ToVtipItem(drive).Id,
                    ItemResult = (r.ItemResult == Melvitia.FileSystem.Common.Contracts.Currency.TranslateItemResult.Success ? Result.Success : Result.Failure),
                    LocalPath = r.ResultPath,
                });
            }

            return results;
        }

        /// <see cref="IDesktopConnectorService.GetLocalFileReferences" />
        public IEnumerable<LocalReferenceResult> GetLocalFileReferences(ExecutionContext context, ItemId parentFile)
        {
            // Returns the distinct child ids the workspace provider reports for a file. Containers
            // and items without a workspace item yield an empty result. Provider, expected and
            // other exceptions are each converted to a thrown exception by their own handler.
            try
            {
                Check.IsNotNull(context, nameof(context));
                Check.IsNotNull(parentFile, nameof(parentFile));

                // build context
                string serializedPathPrefixOverride = DataContractSerializer.SerializeAsXmlString(
                        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase), typeof(Dictionary<string, string>));

                // The override map is serialised empty and stored under the enum member's name,
                // with keys matched case-insensitively.
                var legacyParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    [nameof(CoreExecutionContext.LegacyParameterKey.PathPrefixOverride)] = serializedPathPrefixOverride,
                };
                CoreExecutionContext coreContext = context.ToCoreExecutionContext(_facilities.ProcessManager, legacyParameters);

                // Throws when the id cannot be resolved to a core item, and that exception goes
                // through the catch blocks below.
                CoreItem sourceCoreItem = CoreItemFromIdOrThrow(coreContext, parentFile, nameof(GetLocalFileReferences));

                Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item workspaceItem = sourceCoreItem.WorkspaceItem;
                if (sourceCoreItem.IsContainer || workspaceItem.IsNull)
                {
                    return Array.Empty<LocalReferenceResult>();
                }

                // The workspace side of the provider is queried with SSO not required, unlike the
                // cloud lookup below.
                GetReferenceResponse response = m_dataSourceManager.ProviderById(sourceCoreItem.DataSourceId).Workspace
                    .GetReferences(coreContext, new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] { workspaceItem }, SsoRequirement.NotRequired);

                // Distinct keeps each child once even when it is referenced several times, and
                // parent ids are not returned.
                return response.References
                    .Select(r => r.ChildItemId)
                    .Distinct()
                    .Select(id => new LocalReferenceResult(id))
                    .ToList();
            }
            catch (ProviderException ex)
            {
                throw HandleProviderExceptions(ex, nameof(GetLocalFileReferences));
            }
            catch (Melvitia.Common.Contracts.Interfaces.ExpectedException ex)
            {
                throw HandleExpectedException(ex);
            }
            catch (Exception ex)
            {

                // Unexpected errors are reported with display data first, then rethrown as a fault
                // exception.
                ProcessExceptionWithDisplayErrorData(ex, nameof(GetLocalFileReferences));
                throw CreateMelvitiaFaultExceptionFromException(ex);
            }
        }

        /// <see cref="IDesktopConnectorService.GetCloudReferences" />
        public IEnumerable<CloudReferenceResult> GetCloudReferences(ExecutionContext context, ItemId parentFile)
        {
            // Asks the provider for cloud references of a file with SSO required. It builds a
            // shell-item cache from the returned items, then converts each reference's parent and
            // child to shell-item ids.
            try
            {
                Check.IsNotNull(context, nameof(context));
                Check.IsNotNull(parentFile, nameof(parentFile));

                // build context
                string serializedPathPrefixOverride = DataContractSerializer.SerializeAsXmlString(
                        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase), typeof(Dictionary<string, string>));

                var legacyParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    [nameof(CoreExecutionContext.LegacyParameterKey.PathPrefixOverride)] = serializedPathPrefixOverride,
                };
                CoreExecutionContext coreContext = context.ToCoreExecutionContext(_facilities.ProcessManager, legacyParameters);

                CoreItem sourceCoreItem = CoreItemFromIdOrThrow(coreContext, parentFile, nameof(GetCloudReferences));

                Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item fileItem = sourceCoreItem.MainItem;
                // Only containers are rejected here. No null-item check is made, unlike the
                // local-reference path.
                if (fileItem.IsContainer)
                {
                    return Array.Empty<CloudReferenceResult>();
                }

                // The same provider is used both for the reference call and for building every
                // shell item in the cache.
                ICoreProvider provider = m_dataSourceManager.ProviderById(sourceCoreItem.DataSourceId);

                GetReferenceResponse response = provider.GetReferences(coreContext, new Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item[] { sourceCoreItem.ProviderItem }, SsoRequirement.Required);

                // build cache
                var cachedShellItemById = new Dictionary<string, Item>(StringComparer.OrdinalIgnoreCase);
                // The cache is keyed case-insensitively on provider item id, so references can be
                // matched to items regardless of id casing.
                foreach (Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item responseItem in response.Items)
                {
                    CoreItem responseCoreItem = CoreItemFactory.CreateCoreItem(provider, responseItem);
                    // Add throws on ids that repeat, ignoring case, and that ends in the general
                    // catch as a fault.
                    cachedShellItemById.Add(responseItem.Id, ShellItemFromCoreItem(provider, responseCoreItem));
                }

                // transform references
                var strippedResults = new List<CloudReferenceResult>();
                foreach (Reference reference in response.References)
                {
                    // The indexer throws KeyNotFoundException when a reference names an item
                    // missing from response.Items, which is likewise turned into a fault.
                    Item parent = cachedShellItemById[reference.ParentItemId];
                    Item child = cachedShellItemById[reference.ChildItemId];
                    // The result carries shell-item ids built from the cache, not the provider's
                    // raw ids.
                    strippedResults.Add(new CloudReferenceResult(reference.ReferenceId, reference.HasPathChanged, parent.Id, child.Id));
                }

                return strippedResults;
            }
            catch (ProviderException ex)
            {
                throw HandleProviderExceptions(ex, nameof(GetCloudReferences));
            }
            catch (Melvitia.Common.Contracts.Interfaces.ExpectedException ex)
            {
                throw HandleExpectedException(ex);
            }
            catch (Exception ex)
            {
                ProcessExceptionWithDisplayErrorData(ex, nameof(GetCloudReferences));
                throw CreateMelvitiaFaultExceptionFromException(ex);
            }
        }
        #endregion

        #region Sync Operations

        /// <see cref="IDesktopConnectorService.GoOffline" />
        public Task GoOffline(ExecutionContext executionContext, Boolean forced, String reason)
        {
            // The setter lambda lets the connectivity manager replace m_dataSourceManager, and
            // GetDataSources is passed so data sources can be fetched again.
            return _facilities.ConnectivityManager.GoOfflineAsync(executionContext, forced, reason, _facilities, m_dataSourceManager,
                dsm => m_dataSourceManager = dsm, GetDataSources);
        }

        /// <see cref="IDesktopConnectorService.IsOnline" />
        public Boolean IsOnline()
        {
            // Only the Online state counts, so every other connectivity state returns false.
            return _facilities.ConnectivityManager.ConnectivityState == ConnectivityState.Online;
        }

        #endregion

        #region Locks

        /// <see cref="IDesktopConnectorService.LockFile(ExecutionContext, ItemId)"/>
        public LockResponse LockFile(ExecutionContext executionContext, ItemId itemId)
        {
            // When a drive owns the id the drive overload runs; otherwise the provider-backed
            // legacy path does.
            IMountedDrive drive = GetDriveFromId(itemId);
            if (drive != null)
            {
                return LockFile(drive, itemId);
            }

            return LockFileLegacy(executionContext, itemId);

        }

        /// <summary>
        /// Resolves the core item, asks its provider to lock it, and wraps the provider's result
        /// with the original id.
        /// </summary>
        private LockResponse LockFileLegacy(ExecutionContext executionContext, ItemId itemId)
        {
            CoreExecutionContext coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);

            CoreItem sourceCoreItem = CoreItemFromIdOrThrow(coreContext, itemId, nameof(LockFileLegacy));
            ICoreProvider provider = m_dataSourceManager.ProviderById(sourceCoreItem.DataSourceId);

            var lockResult = provider.LockFile(coreContext, sourceCoreItem);

            return new LockResponse(lockResult, itemId);
        }

        /// <summary>
        /// Nothing is locked here: the call is logged as an API compatibility message and Success
        /// is returned with an empty message.
        /// </summary>
        private LockResponse LockFile(IMountedDrive drive, ItemId itemId)
        {
            LogApiCompatibilityMessage(drive, nameof(LockFile));
            return new LockResponse(itemId, LockResult.Success, string.Empty);
        }

        /// <see cref="IDesktopConnectorService.LockIfNoActionsPending"/>
        public LockResponse LockIfNoActionsPending(ExecutionContext executionContext, ItemId itemId)
        {
            IMountedDrive drive = GetDriveFromId(itemId);
            if (drive != null)
            {
                return LockIfNoActionsPending(drive, itemId);
            }

            return LockIfNoActionsPendingLegacy(executionContext, itemId);
        }

        private LockResponse LockIfNoActionsPendingLegacy(ExecutionContext executionContext, ItemId itemId)
        {
            CoreExecutionContext coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);

            CoreItem sourceCoreItem = CoreItemFromIdOrThrow(coreContext, itemId, nameof(LockIfNoActionsPendingLegacy));
            ICoreProvider provider = m_dataSourceManager.ProviderById(sourceCoreItem.DataSourceId);

            Autodesk.Common.IO.RelativePath path = new Autodesk.Common.IO.RelativePath(sourceCoreItem.RelativePath);
            // If the item's relative path is in the upload list from locking tasks, the lock is
            // refused with BlockedByPendingAction and the provider is never called.
            if (_facilities.PendingTasksManager.PotentialUploadListFromLockingTasks().Contains(path))
            {
                return new LockResponse(itemId, LockResult.BlockedByPendingAction, Resources.LockBlockedByPendingAction);
            }

            var lockResult = provider.LockFile(coreContext, sourceCoreItem);

            return new LockResponse(lockResult, itemId);
        }

        /// <summary>
        /// Like the plain drive lock, this logs compatibility and returns Success without checking
        /// pending actions.
        /// </summary>
        private LockResponse LockIfNoActionsPending(IMountedDrive drive, ItemId itemId)
        {
            LogApiCompatibilityMessage(drive, nameof(LockIfNoActionsPending));
            return new LockResponse(itemId, LockResult.Success, string.Empty);
        }

        /// <see cref="IDesktopConnectorService.UnlockFile"/>
        public LockResponse UnlockFile(ExecutionContext executionContext, ItemId itemId)
        {
            IMountedDrive drive = GetDriveFromId(itemId);
            if (drive != null)
            {
                return UnlockFile(drive, itemId);
            }

            return UnlockFileLegacy(executionContext, itemId);
        }

        /// <summary>
        /// Same flow as the legacy lock, but the provider is asked to unlock.
        /// </summary>
        private LockResponse UnlockFileLegacy(ExecutionContext executionContext, ItemId itemId)
        {
            CoreExecutionContext coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);

            CoreItem sourceCoreItem = CoreItemFromIdOrThrow(coreContext, itemId, nameof(UnlockFileLegacy));
            ICoreProvider provider = m_dataSourceManager.ProviderById(sourceCoreItem.DataSourceId);

            var lockResult = provider.UnlockFile(coreContext, sourceCoreItem);

            return new LockResponse(lockResult, itemId);
        }

        /// <summary>
        /// Logs compatibility and reports Success without unlocking anything.
        /// </summary>
        private LockResponse UnlockFile(IMountedDrive drive, ItemId itemId)
        {
            LogApiCompatibilityMessage(drive, nameof(UnlockFile));
            return new LockResponse(itemId, LockResult.Success, string.Empty);
        }

        /// <see cref="IDesktopConnectorService.UnlockIfNoActionsPending"/>
        public LockResponse UnlockIfNoActionsPending(ExecutionContext executionContext, ItemId itemId)
        {
            IMountedDrive drive = GetDriveFromId(itemId);
            if (drive != null)
            {
                return UnlockIfNoActionsPending(drive, itemId);
            }

            return UnlockIfNoActionsPendingLegacy(executionContext, itemId);
        }

        /// <summary>
        /// Same pending-upload check as the legacy lock-if-no-actions path, followed by a provider
        /// unlock.
        /// </summary>
        private LockResponse UnlockIfNoActionsPendingLegacy(ExecutionContext executionContext, ItemId itemId)
        {
            CoreExecutionContext coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);

            CoreItem sourceCoreItem = CoreItemFromIdOrThrow(coreContext, itemId, nameof(UnlockIfNoActionsPendingLegacy));
            ICoreProvider provider = m_dataSourceManager.ProviderById(sourceCoreItem.DataSourceId);

            Autodesk.Common.IO.RelativePath path = new Autodesk.Common.IO.RelativePath(sourceCoreItem.RelativePath);
            if (_facilities.PendingTasksManager.PotentialUploadListFromLockingTasks().Contains(path))
            {
                return new LockResponse(itemId, LockResult.BlockedByPendingAction, Resources.LockBlockedByPendingAction);
            }

            var lockResult = provider.UnlockFile(coreContext, sourceCoreItem);

            return new LockResponse(lockResult, itemId);
        }

        /// <summary>
        /// Logs compatibility and reports Success without checking pending actions.
        /// </summary>
        private LockResponse UnlockIfNoActionsPending(IMountedDrive drive, ItemId itemId)
        {
            LogApiCompatibilityMessage(drive, nameof(UnlockIfNoActionsPending));            
            return new LockResponse(itemId, LockResult.Success, string.Empty);
        }

        /// <see cref="IDesktopConnectorService.GetLockStatus"/>
        public LockStatusResponse GetLockStatus(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            // Only itemIds is checked here, and an empty sequence returns an empty response before
            // any drive lookup.
            Check.IsNotNull(itemIds, nameof(itemIds));

            if (!itemIds.Any())
            {
                return new LockStatusResponse(Array.Empty<LockStatus>());
            }

            // The drive is chosen from the first id, and all ids go to that branch.
            IMountedDrive drive = GetDriveFromId(itemIds.First());
            if (drive != null)
            {
                return GetLockStatus(drive, itemIds);
            }

            return GetLockStatusLegacy(executionContext, itemIds);
        }

        /// <summary>
        /// Removes duplicate ids, resolves each to a core item, requires them all to share one data
        /// source, and maps the provider's statuses back to the original ids.
        /// </summary>
        private LockStatusResponse GetLockStatusLegacy(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            CoreExecutionContext coreContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);

            // The value comparer makes ids with equal values count once, so duplicates in the
            // request produce one status.
            var uniqueItemIds = itemIds.Distinct(ItemId.Comparer.ValueComparer);
            // The dictionary is keyed by CoreItem so each provider status can be matched back to
            // its original ItemId. Any id that does not resolve throws here.
            var coreItemsToItemIds = uniqueItemIds.ToDictionary(i => CoreItemFromIdOrThrow(coreContext, i, nameof(GetLockStatusLegacy)));

            var coreItems = coreItemsToItemIds.Keys;
            // The collection is non-empty because the public method already returned on an empty
            // input.
            var dsId = coreItems.First().DataSourceId;
            if (coreItems.Any(x => x.DataSourceId != dsId))
            {
                throw new InvalidOperationException("All provided item Ids should be from the same data source.");
            }

            // Each status is looked up through its CoreItem, so the response holds one entry per
            // status returned by the provider.
            var lockStatuses = m_dataSourceManager.ProviderById(coreItems.First().DataSourceId).GetLockStatus(coreContext, coreItems)
                .Select(cls => new LockStatus(cls, coreItemsToItemIds[cls.CoreItem])).ToArray();

            return new LockStatusResponse(lockStatuses);
        }

        #endregion
    }
}
