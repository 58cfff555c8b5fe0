/*
 * Handles rename, tooltip, data-source-set id, tray menu, sign-on and drive refresh requests for
 * the service, and turns provider command results into service results and change events. Commands
 * reach an ICoreProvider through Rename or ExecuteCommandInternal, and the returned
 * CoreCommandResult is mapped by ConvertProviderResultsToComandResult. When notifications are
 * requested, a tracked background task raises the created, deleted, updated and directory-updated
 * events under a shared lock. Deleted items are evicted from the static CoreItemCache, while
 * ShellItemFromCoreItem stores items in it as it builds service Item objects. Path helpers join a
 * provider's workspace root with relative paths to form shell paths.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;

using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Tasks;
using Melvitia.Common.Utilities;

using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using static Melvitia.Server.Core.Utils.Logging;

using CoreBranding = Melvitia.Server.Core.Properties.Resources;
using Melvitia.Server.Core;
using Autodesk.Common.Exceptions;
using ExceptionUtils = Autodesk.Common.Exceptions.ExceptionUtils;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    internal sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal, IDesktopConnectorService
    {
        #region Interface

        /// <summary>
        /// Validates the arguments, resolves the item, checks the new name and the rename
        /// permission, then asks either the provider or its workspace to rename. Problems reported
        /// by tray balloon, and any ProviderException, return a Failure status instead of throwing,
        /// while an ExpectedException is converted to a fault and thrown.
        /// </summary>
        public CommandResult Rename(ExecutionContext executionContext, ItemId itemToRename, string newName, bool allowOpenFileOverride = false)
        {
            if (itemToRename == null)
            {
                throw new ArgumentNullException(nameof(itemToRename));
            }
            // An empty name is rejected the same way as null, with ArgumentNullException.
            if (String.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException(nameof(newName));
            }
            // The return value is discarded; only the call's effects matter before
            // CoreItemFromIdOrThrow resolves the id.
            GetItemsByPaths(executionContext, itemToRename.ToMelvitiaId().DataSourceId, new[] { itemToRename.ToRelativePath().Value });
            CoreItem item = CoreItemFromIdOrThrow(executionContext, itemToRename, "Rename");
            ICoreProvider provider = GetProviderById(item.DataSourceId);
            AdpLogger?.Command("Platform.Rename", provider.AddInName, executionContext.ExternalApplicationId);

            CoreCommandResult coreResult;
            try
            {
                // Leading whitespace goes, and trailing dots and spaces go in any mix, so "
                // report. " becomes "report" and " a b.txt." becomes "a b.txt"; interior spaces
                // stay.
                newName = newName.TrimStart().TrimEnd('.', ' ');
                // If stripping invalid characters changes the name, it held such characters; the
                // comparison ignores case, so only removed characters make it differ.
                if (!Autodesk.Common.IO.File.RemoveInvalidFileNameCharacters(newName).Equals(newName, StringComparison.OrdinalIgnoreCase))
                {
                    // The message names a folder or a file depending on whether the item is a
                    // container.
                    string errorString = item.MainItem.IsContainer
                                       ? CoreBranding.FolderDisplayText
                                       : CoreBranding.FileDisplayText;
                    TrayNotifier.ShowBalloon(String.Format(System.Globalization.CultureInfo.CurrentCulture, CoreBranding.InvalidFileNameErrorMessage, errorString),
                                             TrayNotifier.PostType.Error,
                                             Int32.MaxValue);
                    return new CommandResult() { Status = CommandStatus.Failure };
                }
                if (!item.MainItem.CanRename)
                {
                    TrayNotifier.ShowBalloon(String.Format(System.Globalization.CultureInfo.CurrentCulture, CoreBranding.UnableToRenameItem, item.Name), TrayNotifier.PostType.Warning, Int32.MaxValue);
                    return new CommandResult() { Status = CommandStatus.Failure };
                }

                // The provider side wins: when both a provider item and a workspace item exist,
                // only the provider is asked to rename.
                if (!item.ProviderItem.IsNull)
                {
                    coreResult = provider.Rename(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), item.ProviderItem, newName, allowOpenFileOverride);
                }
                else if (!item.WorkspaceItem.IsNull)
                {
                    coreResult = provider.Workspace.Rename(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), item.WorkspaceItem, newName, allowOpenFileOverride);
                    // The workspace result is mapped into the primary provider's form before the
                    // common conversion below.
                    coreResult = ConvertWorkspaceToPrimaryResult(provider, coreResult);
                }
                else
                {
                    // With neither a provider nor a workspace item there is nothing to rename, so
                    // no provider call is made.
                    return new CommandResult() { Status = CommandStatus.Failure };
                }
            }
            catch (ProviderException ex)
            {
                ProcessExceptionWithDisplayErrorData(ex);
                return new CommandResult() { Status = CommandStatus.Failure };
            }
            catch (ExpectedException e)
            {
                throw HandleExpectedException(e);
            }

            // No container and no shell notifications are passed, so Rename's result raises no
            // change events here.
            return ConvertProviderResultsToComandResult(executionContext, coreResult, null, provider, false);
        }

        /// <summary>
        /// Returns null when the id cannot be resolved, rather than throwing; only a null id
        /// throws.
        /// </summary>
        public string GetToolTip(ExecutionContext executionContext, ItemId item)
        {
            Check.IsNotNull(item, nameof(item));

            CoreItem coreItem = CoreItemFromId(executionContext, item);
            if (coreItem is null)
            {
                return null;
            }

            var mainItem = coreItem.MainItem;
            return coreItem.ToolTip;
        }

        /// <summary>
        /// Builds a string from the number of data sources and the most recent
        /// LastGetOrCreateInstance of any visible provider, so it changes when either changes. For
        /// three sources and a latest instance at 14:05:07 in a 24-hour culture the result is
        /// "3-14:05:07".
        /// </summary>
        public string GetDataSourceSetId(ExecutionContext executionContext)
        {
            string result = GetDataSources(executionContext).Count().ToString(System.Globalization.CultureInfo.CurrentCulture);
            DateTime latestChangeDate = DateTime.MinValue;

            foreach (ICoreProvider provider in m_dataSourceManager.ProviderInstances)
            {
                // Only visible providers count, and the strict comparison keeps the earlier value
                // on ties; with no visible provider DateTime.MinValue remains and its time of day
                // is formatted.
                if (provider.Visible && DateTime.Compare(provider.LastGetOrCreateInstance, latestChangeDate) > 0)
                {
                    latestChangeDate = provider.LastGetOrCreateInstance;
                }
            }

            // ToLongTimeString uses the current culture and renders only the time of day of the
            // instant.
            result += "-" + latestChangeDate.ToLongTimeString();
            return result;
        }

        /// <summary>
        /// Collects menu items from each provider whose capabilities request custom tray menus,
        /// wrapping each one so that it runs through its own provider. A ProviderException while
        /// collecting is processed and the menus gathered so far are returned; an ExpectedException
        /// is thrown as a fault.
        /// </summary>
        public IEnumerable<CoreTrayMenuItem> GetCustomMenusFromProviders()
        {
            List<CoreTrayMenuItem> menus = new List<CoreTrayMenuItem>();

            try
            {
                foreach (IDataSourceConnectorFactory provider in m_dataSourceManager.Providers.Where(provider => provider.Capabilities.UseCustomTrayMenus))
                {
                    IEnumerable<IMenuItem> items = provider.GetCustomTrayMenus();

                    // A provider may return null, which is treated as no items.
                    if (items != null)
                    {
                        foreach (IMenuItem item in items)
                        {
                            menus.Add(new CoreTrayMenuItem(item)
                            {
                                Execute = (nint parent, string commandId) =>
                                {
                                    try
                                    {
                                        provider.ExecuteCustomTrayMenu(new CoreExecutionContext(parent) { CommandId = commandId }, commandId);
                                    }
                                    catch (Exception)
                                    {
                                        // The provider may have shut down between building the
                                        // menu and the click; failures are then dropped, and
                                        // otherwise rethrown to the caller.
                                        if (provider.IsShutdown)
                                        {
                                            return;
                                        }

                                        throw;
                                    }
                                }
                            });
                        }
                    }
                }
            }
            catch (ProviderException ex)
            {
                ProcessException(ex);
            }
            catch (ExpectedException e)
            {
                throw HandleExpectedException(e);
            }

            return menus;
        }

        public void OnLoggedOut()
        {
            ForEachSingleSignOnProvider(cs => cs.OnLoggedOut());
        }

        /// <summary>
        /// Drives are refreshed after the sign-on providers are notified; RefreshFixedDrives does
        /// nothing unless InteractiveHandler reports authentication.
        /// </summary>
        public void OnLoggedIn()
        {
            ForEachSingleSignOnProvider(cs => cs.OnLoggedIn());
            RefreshFixedDrives();
        }

        /// <summary>
        /// Wraps each provider instance that uses single sign-on in a new CoreServices and runs the
        /// action on it; nothing is caught, so an exception stops the remaining providers.
        /// </summary>
        private void ForEachSingleSignOnProvider(Action<CoreServices> action)
        {
            foreach (var provider in m_dataSourceManager.ProviderInstances
                                                        .Where(provider => provider.Capabilities.UsesSingleSignOn))
            {
                var cs = new CoreServices(provider);
                action(cs);
            }
        }

        public void RefreshFixedDrives()
        {
            // The parameterless form is the non-manual refresh.
            RefreshFixedDrives(false);
        }

        public void RefreshFixedDrives(bool manualRefresh)
        {
            if (InteractiveHandler.IsAuthenticated())
            {
                // When ConnectivityManager is null the span is null, which using accepts;
                // otherwise the transition context is disposed only after the refresh finishes.
                using (var span = _facilities.ConnectivityManager?.EnterSystemTransitionContext(CoreBranding.RefreshingDrives))
                {
                    // WaitSynchronously blocks the caller until the asynchronous refresh
                    // completes.
                    m_dataSourceManager.RefreshFixedDrivesAsync(manualRefresh).WaitSynchronously();
                }
            }
        }

        public void ReceiveConnectivityStateChangedEvents(EventHandler<ConnectivityStateChangedEventArgs> connectivityStateChanged)
        {
            _facilities.ConnectivityManager.ConnectivityStateChanged += connectivityStateChanged;
        }

        public void StopReceivingConnectivityStateChangedEvents(EventHandler<ConnectivityStateChangedEventArgs> connectivityStateChanged)
        {
            // The same delegate instance given to ReceiveConnectivityStateChangedEvents must be
            // passed to unsubscribe it.
            _facilities.ConnectivityManager.ConnectivityStateChanged -= connectivityStateChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null provider result yields a new CommandResult with its default status. Otherwise
        /// FailWithMessage maps to Failure, Async to Async and every other provider status to
        /// Success.
        /// </summary>
        public CommandResult ConvertProviderResultsToComandResult(ExecutionContext executionContext, CoreCommandResult providerResult, CoreItem containerItem, ICoreProvider provider, bool sendShellNotifications)
        {
            CommandResult result = new CommandResult();

            if (providerResult != null)
            {
                var status = providerResult.Status == Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus.FailWithMessage ||
                           providerResult.Status == Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus.FailWithMessage
                           ? CommandStatus.Failure :
                           providerResult.Status == Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus.Async
                           ? CommandStatus.Async
                           : CommandStatus.Success;

                result = ProviderResultToCommandResult(provider, providerResult);
                // The mapped status overwrites whatever ProviderResultToCommandResult set.
                result.Status = status;

                // Notifications are queued, so this method returns before any change event is
                // raised.
                if (sendShellNotifications)
                {
                    // Throw it in a task
                    SendNotificationsFromCommandResults(result, containerItem, provider);
                }
            }

            return result;
        }

        /// <summary>
        /// Exposes the tasks still held by the static tracker so tests can wait for queued
        /// notifications.
        /// </summary>
        internal static IEnumerable<Task> OutstandingTasksForTestingOnly => _taskTrackerForSendNotificationsFromCommandResultsAsync.ActiveTasks;

        internal void SendNotificationsFromCommandResults(CommandResult commandResult, CoreItem containerItem, ICoreProvider provider)
        {
            // The caller does not wait; the task is registered with the tracker after it starts.
            var task = Task.Run(() => SendNotificationsFromCommandResultsSynchronous(commandResult, containerItem, provider));
            _taskTrackerForSendNotificationsFromCommandResultsAsync.Track(task);
        }

        internal void SendNotificationsFromCommandResultsSynchronous(CommandResult commandResult, CoreItem containerItem, ICoreProvider provider)
        {
            // The lock lets only one notification batch run at a time, so events from two commands
            // handled here do not interleave.
            lock (_notificationLock)
            {
                var providerId = provider.Id;

                // The order is created, deleted, updated, then directory updates; null lists
                // become empty ones and FireItemEvent skips empty lists, so no event fires for
                // them.
                ItemsCreatedEvent(commandResult.ItemsCreated ?? Enumerable.Empty<Item>(), providerId);
                ItemsDeletedEvent(commandResult.ItemsDeleted ?? Enumerable.Empty<Item>(), providerId);
                ItemsUpdatedEvent(commandResult.ItemsUpdated ?? Enumerable.Empty<Item>(), providerId);

                var itemsRequiringRefresh = new List<Item>();
                if (commandResult.ItemsRequiringRefresh != null && commandResult.ItemsRequiringRefresh.Any())
                {
                    itemsRequiringRefresh.AddRange(commandResult.ItemsRequiringRefresh);
                }
                // A full reload also refreshes the container itself, but only when a container was
                // supplied.
                if (commandResult.IsFullReloadRequired && !(containerItem is null))
                {
                    itemsRequiringRefresh.AddRange(ProviderItemsToServiceItems(provider, new[] { containerItem }));
                }

                // If no items need a refresh, FireItemEvent skips the event entirely.
                ItemsDirectoryUpdatedEvent(itemsRequiringRefresh, providerId, commandResult.RefreshItemsRecursively);
            }
        }

        private void ItemsCreatedEvent(IEnumerable<Item> items, Guid providerId)
        {
            FireItemsCreatedEvent(items, providerId);
        }

        public void FireItemsCreatedEvent(IEnumerable<Item> items, Guid providerId)
        {
            // The method group binds to the string-path overload, since FireItemEvent expects a
            // delegate taking paths and a provider id.
            FireItemEvent(FireItemsCreatedEvent, items, providerId);
        }

        public void FireItemsCreatedEvent(IEnumerable<string> relativePaths, Guid providerId)
        {
            // Unlike the Item overloads, this raises ItemsCreated even for an empty path list.
            FireItemEventRelativePathEvent(ItemsCreated, relativePaths, providerId);
        }

        private void ItemsUpdatedEvent(IEnumerable<Item> items, Guid providerId)
        {
            FireItemsUpdatedEvent(items, providerId);
        }

        public void FireItemsUpdatedEvent(IEnumerable<Item> items, Guid providerId)
        {
            FireItemEvent(FireItemsUpdatedEvent, items, providerId);
        }

        public void FireItemsUpdatedEvent(IEnumerable<string> relativePaths, Guid providerId)
        {
            FireItemEventRelativePathEvent(ItemsUpdated, relativePaths, providerId);
        }

        private void ItemsDeletedEvent(IEnumerable<Item> items, Guid providerId)
        {
            SendDeleteNotificationsShellboost(items, providerId);
        }

        /// <summary>
        /// Cache entries are removed before the event, so handlers that look in CoreItemCache do
        /// not find the deleted items.
        /// </summary>
        private void SendDeleteNotificationsShellboost(IEnumerable<Item> items, Guid providerId)
        {
            RemoveItemsFromCoreItemCache(items);

            FireItemsDeletedEvent(items, providerId);
        }

        private static void RemoveItemsFromCoreItemCache(IEnumerable<Item> items)
        {
            foreach (MelvitiaId melvitiaId in GetMelvitiaIds(items))
            {
                CoreItemCache.Remove(melvitiaId);
            }
        }

        /// <summary>
        /// The list is built at once, so the ids are computed a single time however often the
        /// result is enumerated.
        /// </summary>
        private static IEnumerable<MelvitiaId> GetMelvitiaIds(IEnumerable<Item> items)
        {
            List<MelvitiaId> result = new List<MelvitiaId>();

            result.AddRange(items.Select(item => new MelvitiaId(item.DataSourceId, item.RelativePath)));

            return result;
        }

        private void FireItemsDeletedEvent(IEnumerable<Item> items, Guid providerId)
        {
            FireItemEvent(FireItemsDeletedEvent, items, providerId);
        }

        private void FireItemsDeletedEvent(IEnumerable<string> relativePaths, Guid providerId)
        {
            FireItemEventRelativePathEvent(ItemsDeleted, relativePaths, providerId);
        }

        private void ItemsDirectoryUpdatedEvent(IEnumerable<Item> items, Guid providerId, bool refreshItemsRecursively)
        {
            FireDirectoryUpdatedEvent(items, providerId, refreshItemsRecursively);
        }

        private void FireDirectoryUpdatedEvent(IEnumerable<Item> items, Guid providerId, bool refreshItemsRecursively)
        {
            // The lambda captures refreshItemsRecursively so the three-argument overload fits
            // FireItemEvent's two-argument delegate.
            FireItemEvent((rp, pid) => FireDirectoryUpdatedEvent(rp, pid, refreshItemsRecursively) , items, providerId);
        }

        private void FireDirectoryUpdatedEvent(IEnumerable<string> relativePaths, Guid providerId,  bool refreshItemsRecursively)
        {
            DirectoryUpdatedEventArgs args = new DirectoryUpdatedEventArgs(relativePaths, providerId, refreshItemsRecursively);
            // With no subscribers nothing is raised.
            DirectoryUpdated?.Invoke(this, args);
        }

        /// <summary>
        /// Gathers every id into one ChangeNotifier for the given shell event and sends once after
        /// all are added.
        /// </summary>
        private void SendNotifications(ShellChangeNotifyEvent shellEvent, IEnumerable<MelvitiaId> melvitiaIds)
        {
            ChangeNotifier notifier = new ChangeNotifier(shellEvent, this);

            foreach (var melvitiaId in melvitiaIds)
            {
                notifier.Add(melvitiaId);
            }

            notifier.SendNotifications();
        }

        /// <summary>
        /// Null or empty item lists raise nothing. The paths are a lazy projection, so a handler
        /// that enumerates them more than once maps the items again each time.
        /// </summary>
        private static void FireItemEvent(Action<IEnumerable<string>, Guid> fireEvent, IEnumerable<Item> items, Guid providerId)
        {
            if (items is not null && items.Any())
            {
                IEnumerable<string> paths = items.Select(i => i.RelativePath);
                fireEvent(paths, providerId);
            }
        }

        private void FireItemEventRelativePathEvent(EventHandler<ItemRelativePathsEventArgs> eventHandler, IEnumerable<string> relativePaths, Guid providerId)
        {
            // The arguments are built even when no handler is attached.
            var args = new ItemRelativePathsEventArgs(relativePaths, providerId);

            if (eventHandler != null)
            {
                eventHandler(this, args);
            }
        }

        public bool ProviderExists(Guid datasourceId)
        {
            return m_dataSourceManager.ProviderExists(datasourceId);
        }

        public ICoreProvider GetProviderById(Guid dataSourceId)
        {
            return m_dataSourceManager.ProviderById(dataSourceId);
        }

        public ICoreProvider GetProviderByIdOrNull(Guid dataSourceId)
        {
            return m_dataSourceManager.ProviderByIdOrNull(dataSourceId);
        }

        /// <summary>
        /// A single leading backslash is stripped because Path.Combine would treat a rooted
        /// relativePath as absolute and drop the earlier parts. For example, ("", "C:\Root",
        /// "\a\b.txt") gives "C:\Root\a\b.txt". Null prefixes become empty, and relativePath itself
        /// must not be null.
        /// </summary>
        private static string RelativePathCombine(string path1, string path2, string relativePath)
        {
            if (relativePath.StartsWith("\\", StringComparison.OrdinalIgnoreCase))
            {
                relativePath = relativePath.Substring(1);
            }

            if (path1 == null)
            {
                path1 = String.Empty;
            }

            if (path2 == null)
            {
                path2 = String.Empty;
            }

            return System.IO.Path.Combine(path1, path2, relativePath);
        }

        private static FaultException<ProviderFault> HandleProviderExceptions(ProviderException ex, [CallerMemberName] string callerMemberName = "")
        {
            return HandleProviderExceptionsWithErrorFormatString(null, true, ex, callerMemberName);
        }

        private static FaultException<ProviderFault> HandleProviderExceptionsWithErrorFormatString(string errorFormatString, bool showBalloon, ProviderException ex, [CallerMemberName] string callerMemberName = "")
        {
            // Processing, and any balloon, is skipped only for an authentication error the user
            // cancelled; the fault is still built and returned for the caller to throw.
            if (!ex.IsAuthenticationError || !ex.UserCancelledAuthentication)
            {
                ProcessException(showBalloon, ex, callerMemberName);
            }

            return FaultFromProviderException(ex, errorFormatString);
        }

        private static FaultException<ProviderFault> HandleExpectedException(ExpectedException ex)
        {
            return FaultFromExpectedException(ex, null);
        }

        private static string ShellPathFromRelativePath(string rootPath, string relativePath)
        {
            return RelativePathCombine(String.Empty, rootPath, relativePath);
        }

        /// <summary>
        /// Returns the root id of the provider's workspace provider, or an empty string, in which
        /// case shell paths are just the relative paths, for example "a\b.txt".
        /// </summary>
        private static string GetRootPath(ICoreProvider provider)
        {
            ICoreProvider workspaceProvider = CoreProvider.GetWorkspaceProvider(provider);

            if (workspaceProvider != null)
            {
                return workspaceProvider.Root.Id;
            }

            return String.Empty;
        }

        internal static string ShellPathFromProviderRelativePath(ICoreProvider provider, string relativePath)
        {
            return ShellPathFromRelativePath(GetRootPath(provider), relativePath);
        }

        /// <summary>
        /// Builds the service Item for a core item and, as a side effect, stores the core item in
        /// CoreItemCache.
        /// </summary>
        private static Item ShellItemFromCoreItem(string rootPath, CoreItem sourceItem)
        {
            var item = sourceItem.MainItem;

            string jalranixPath = ShellPathFromRelativePath(rootPath, item.RelativePath);

            DateTime modTime;
            // When both sides exist, the later of the two modification times is reported;
            // otherwise the main item's time is used.
            if (!sourceItem.ProviderItem.IsNull && !sourceItem.WorkspaceItem.IsNull)
            {
                modTime = sourceItem.ProviderItem.LastModifiedTime > sourceItem.WorkspaceItem.LastModifiedTime
                        ? sourceItem.ProviderItem.LastModifiedTime
                        : sourceItem.WorkspaceItem.LastModifiedTime;
            }
            else
            {
                modTime = item.LastModifiedTime;
            }

            CoreItemCache.Set(sourceItem);

            // The two presence flags tell callers whether a workspace copy and a provider copy
            // exist, and a missing icon index defaults to 0.
            return new Item(sourceItem.DataSourceId,
                            item.RelativePath,
                            jalranixPath,
                            sourceItem.Name,
                            sourceItem.ToolTip,
                            sourceItem.IsContainer,
                            modTime,
                            item.CreateTime,
                            sourceItem.IsAddressable,
                            sourceItem.CanDelete,
                            sourceItem.CanMove,
                            sourceItem.CanRename,
                            sourceItem.CanCreate,
                            sourceItem.IsDownloadable,
                            !sourceItem.WorkspaceItem.IsNull,
                            !sourceItem.ProviderItem.IsNull,
                            sourceItem.Properties?.Select(prop => new ItemProperty(prop.Key, prop.Value)),
                            new ItemIcon(sourceItem.MainItem.IconFile.FullPath, sourceItem.MainItem.IconFile.Index ?? 0));
        }

        internal static IEnumerable<Tuple<Item, CoreItem>> ShellItemsFromCoreItems(ICoreProvider provider, IEnumerable<CoreItem> sourceItems)
        {
            // A null input yields an empty array, not null.
            if (sourceItems is null)
            {
                return Array.Empty<Tuple<Item, CoreItem>>();
            }

            string rootPath = GetRootPath(provider);
            // The root path is computed once for all items, and ToList runs the conversion
            // immediately, so the cache is filled now rather than when the caller enumerates.
            return sourceItems.Select(sourceItem => new { sourceItem, item = ShellItemFromCoreItem(rootPath, sourceItem) })
                              .Select(a => Tuple.Create(a.item, a.sourceItem)).ToList();
        }

        internal static Item ShellItemFromCoreItem(ICoreProvider provider, CoreItem sourceItem)
        {
            // Wraps one item in an array and takes the single result.
            return ShellItemsFromCoreItems(provider, new[] { sourceItem }).Single().Item1;
        }

        /// <summary>
        /// Groups the item ids by data source and refuses, with Failure, any command spanning more
        /// than one source. With no items and no container the command is a successful no-op.
        /// Otherwise the source comes from the items or the container, export and drive removal are
        /// handled locally, and other commands go to the provider.
        /// </summary>
        private CommandResult ExecuteCommandInternal(ExecutionContext executionContext, Command command, CommandContext commandContext)
        {
            CoreExecutionContext coreExecutionContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);
            coreExecutionContext.CommandId = command.Id;

            var itemsBucketedByDataSource = ConvertIdsIntoItemsBucketedByDataSource(coreExecutionContext, commandContext.ItemIds);

            if (itemsBucketedByDataSource.Keys.Count > 1)
            {
                return new CommandResult() { Status = CommandStatus.Failure };
            }

            CommandResult commandResult = new CommandResult();

            // The container is resolved only when an id is given.
            CoreItem container = commandContext.ContainerId is not null ? CoreItemFromId(executionContext, commandContext.ContainerId) : null;

            IEnumerable<CoreItem> coreItems;
            Guid dataSourceId;

            if (itemsBucketedByDataSource.Count == 0)
            {
                if (container is null)
                {
                    return new CommandResult() { Status = CommandStatus.Success };
                }

                dataSourceId = container.DataSourceId;
                coreItems = Array.Empty<CoreItem>();
            }
            else
            {
                // At this point there is exactly one bucket, so First is that bucket.
                var testEntry = itemsBucketedByDataSource.First();
                dataSourceId = testEntry.Key;
                coreItems = testEntry.Value;
            }

            ICoreProvider provider = m_dataSourceManager.ProviderById(dataSourceId);

            var commandArgs = new CoreCommandContext(coreItems.ToArray(),
                                                     container,
                                                     commandContext.ParentWindowHandle,
                                                     commandContext.WorkspaceRoot,
                                                     commandContext.AllowGUICommands,
                                                     false)
            { ProgressStyle = commandContext.ProgressStyle };

            // Usage is logged under the provider's add-in name, or under "Platform" when there is
            // no provider or no name.
            if (provider != null && !String.IsNullOrEmpty(provider.AddInName))
            {
                AdpLogger?.Command(command.Id, provider.AddInName, executionContext.ExternalApplicationId);
            }
            else
            {
                AdpLogger?.Command(command.Id, "Platform", executionContext.ExternalApplicationId);
            }

            CoreCommandResult coreResult;
            if (command.Id.Equals(ExportCommandId, StringComparison.OrdinalIgnoreCase))
            {
                // Export and drive removal require a provider and throw without one.
                ExceptionUtils.GetNonNullOrThrow(provider, nameof(provider), nameof(ExecuteCommandInternal));
                coreResult = ExportFiles(coreExecutionContext, provider, coreItems, commandArgs);
            }
            else if (command.Id.Equals(RemoveDriveCommandId, StringComparison.OrdinalIgnoreCase))
            {
                ExceptionUtils.GetNonNullOrThrow(provider, nameof(provider), nameof(ExecuteCommandInternal));
                coreResult = RemoveDrive(executionContext, provider);
            }
            else
            {
                // With no provider, coreResult stays null and an empty CommandResult is returned.
                coreResult = provider?.ExecuteCommand(coreExecutionContext, command.Id, commandArgs);
            }

            if (coreResult is not null)
            {
                ExceptionUtils.GetNonNullOrThrow(provider, nameof(provider), nameof(ExecuteCommandInternal));
                // Command results here send shell notifications, with the resolved container used
                // for full reloads.
                commandResult = ConvertProviderResultsToComandResult(executionContext, coreResult, container, provider, true);
            }

            return commandResult;
        }



        /// <summary>
        /// Opens a file by finding the default command for it, with its parent folder as the
        /// container, and executing that command. The parent folder comes from the provider item's
        /// relative path and is fetched or created through the provider.
        /// </summary>
        private void OpenFile(ExecutionContext executionContext, CoreItem fileItem)
        {
            if (executionContext == null)
            {
                throw new ArgumentNullException(nameof(executionContext));
            }

            if (fileItem == null)
            {
                throw new ArgumentNullException(nameof(fileItem));
            }

            CoreExecutionContext coreExecutionContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);

            ICoreProvider provider = m_dataSourceManager.ProviderById(fileItem.DataSourceId);
            var item = fileItem.ProviderItem;
            var parentPath = new RelativePath(item.RelativePath).GetParentFolder();
            CoreItem foundecoreItem = provider.GetOrCreateFolder(coreExecutionContext, parentPath.Value);
            CommandContext commandContext = new CommandContext()
            {
                ContainerId = new ItemId(foundecoreItem),
                ItemIds = new[] { new ItemId(fileItem) } 
            };

            // First throws InvalidOperationException when no command is marked as default.
            Command command = this.GetCommands(executionContext, commandContext)
                                  .First(c => c.IsDefaultCommand);

            // The command result is not used.
            this.ExecuteCommand(executionContext, command, commandContext);
        }

        #endregion
    }
}
