/*
 * Deletes a user's selection from both a provider's store and its local workspace. PerformDelete
 * asks the interactive handler for confirmation, then runs PerformDeleteWithoutPrompting on a
 * worker task under a cancellable modal progress job and blocks for its result. The worker
 * re-reads the selected paths from the provider and checks that every present item can be deleted
 * before anything is removed. It then deletes provider items followed by workspace items, and
 * sorts each re-read item by whether the deletions it needed were reported. Provider failures go
 * through CatchProviderExceptionAndPostMessage, which shows a ProviderException to the user and
 * turns it into a false return.
 */
using Autodesk.Common.IO;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities.Net;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using RelativePath = Autodesk.Common.IO.RelativePath;

namespace Melvitia.Server.Core.Providers.Commands
{
    internal static class DeleteCommand
    {
        /// <summary>
        /// Run the delete command, this will attempt to remove or empty the provider items as well as the workspace items (if there is an active workspace)
        /// </summary>
        public static CoreCommandResult PerformDelete(CoreExecutionContext executionContext,
            ICoreProvider provider,
            CoreCommandContext commandContext,
            ConnectivityState connectivityState)
        {
            if (!provider.InteractiveHandler.ShouldDeleteSelection(executionContext.ParentWindowHandle, connectivityState))
            {
                // Declining returns a Cancelled result with three empty item lists, and nothing is
                // read or deleted.
                CommandResult cancelResult = new CommandResult(Array.Empty<Item>(), Array.Empty<Item>(), Array.Empty<Item>(), CommandStatus.Cancelled, false);
                // users here just cancel the operation
                return new CoreCommandResult(provider, cancelResult);
            }

            using (CoreProvider.CoreProgressMonitor progressMonitor = new CoreProvider.CoreProgressMonitor(executionContext, provider.Facilities.JobReporter))
            {
                // The worker only observes the monitor's cancellation token between its phases, so
                // a cancel never interrupts a delete call that is already running.
                Task<CoreCommandResult> actualLongRunningTask = Task.Run(() =>
                    PerformDeleteWithoutPrompting(executionContext, provider, commandContext, progressMonitor.CancellationToken));
                bool isModalJobCancellable = true;
                progressMonitor.StartModalJob(
                    actualLongRunningTask,
                    executionContext.ParentWindowHandle,
                    provider,
                    Properties.Resources.InteractiveHandlerDeletePromptMessage,
                    Properties.Resources.InteractiveHandlerDeletePromptCaption,
                    isModalJobCancellable);
                // Result blocks until the worker finishes, and an exception thrown there, such as
                // the read-only InvalidOperationException, surfaces here wrapped in an
                // AggregateException.
                return actualLongRunningTask.Result;
                
            }
        }

        internal static CoreCommandResult PerformDeleteWithoutPrompting(CoreExecutionContext executionContext,
                                                                        ICoreProvider provider,
                                                                        CoreCommandContext commandContext,
                                                                        CancellationToken cancellationToken)
        {
            List<CoreItem> deleted = new List<CoreItem>();
            List<CoreItem> workspaceOnlyDeletedItems = new List<CoreItem>();
            // On an offline drive data source the workspace is neither collected nor deleted, so
            // only the provider's report decides where an item lands.
            bool offlineDrive = provider.IsOfflineDriveDataSource();
            var providerItemsToDelete = new Dictionary<RelativePath, Item>();
            Dictionary<RelativePath, Item> workspaceItemsToDelete = new Dictionary<RelativePath, Item>();
            // This query is deferred and is only materialized by ToArray inside the lambda below.
            var itemsByPath = commandContext.Items.Select(i => i.RelativePath.Value);
            IDictionary<string, CoreItem> updatedItems = null;

            if (!CatchProviderExceptionAndPostMessage(
                    () => { updatedItems = provider.GetItemsByPaths(executionContext, itemsByPath.ToArray()); },
                    "DeleteCommand.PerformDeleteWithoutPropmting: GetItemsbyPaths {ProviderName}", provider.Name))
            {
                // The helper has already posted the lookup failure to the user, so only the status
                // is returned.
                return new CoreCommandResult() { Status = CommandStatus.FailWithMessage };
            }

            // Every permission check runs before any deletion, so a single read-only item aborts
            // the whole command with nothing removed.
            foreach (var coreItem in updatedItems.Values)
            {
                var relativePath = new RelativePath(coreItem.RelativePath);
                if (!coreItem.ProviderItem.IsNull)
                {
                    if (!coreItem.ProviderItem.CanDelete)
                    {
                        throw new InvalidOperationException("Cannot delete read only files or folders");
                    }
                    providerItemsToDelete.Add(relativePath, coreItem.ProviderItem);
                }

                if (!offlineDrive)
                {
                    if (!coreItem.WorkspaceItem.IsNull)
                    {
                        if (!coreItem.WorkspaceItem.CanDelete)
                        {
                            throw new InvalidOperationException("Cannot delete read only files or folders");
                        }
                        workspaceItemsToDelete.Add(relativePath, coreItem.WorkspaceItem);
                    }
                }
            }

            CoreCommandResult cancelResult = new CoreCommandResult() { Status = CommandStatus.Cancelled };
            // This is the first of three cancellation checks between phases, and cancelling here
            // returns before anything is deleted.
            if (cancellationToken.IsCancellationRequested)
            {
                return cancelResult;
            }
            
            CoreCommandResult providerResult = new CoreCommandResult() { Status = CommandStatus.Success };
            CoreCommandResult workspaceResult = new CoreCommandResult() { Status = CommandStatus.Success };

            if (providerItemsToDelete.Any())
            {
                // A ProviderException here is posted and swallowed. providerResult then keeps its
                // Success default with no Deleted list, so every provider-backed item is later
                // classed as not deleted.
                CatchProviderExceptionAndPostMessage(
                    () => { providerResult = provider.Delete(executionContext, providerItemsToDelete.Values); },
                    "Deletecommand.PerformDeleteWithoutPrompting: Delete {ProviderName}", provider.Name);
                
                // A null reply from the provider is replaced so that the Deleted null check below
                // can run.
                providerResult = providerResult ?? new CoreCommandResult();
            }

            // A cancel seen here still returns Cancelled even though the provider items are
            // already gone, and the workspace step is skipped.
            if (cancellationToken.IsCancellationRequested)
            {
                return cancelResult;
            }

            if (workspaceItemsToDelete.Any())
            {
                // Unlike the provider delete, this call is not wrapped, so its exceptions
                // propagate to the caller.
                workspaceResult = provider.Workspace.Delete(executionContext, workspaceItemsToDelete.Values);
                workspaceResult = workspaceResult ?? new CoreCommandResult();
            }
            if (cancellationToken.IsCancellationRequested)
            {
                return cancelResult;
            }
            // there are the items that the provider deleted, think of the delete making an api call for each item that was selected by the user
            // or think of the call removing the entire folder, then all those items deleted.

            if (providerResult.Deleted == null)
            {
                providerResult.Deleted = new List<CoreItem>();
            }

            if (workspaceResult.Deleted == null)
            {
                workspaceResult.Deleted = new List<CoreItem>();
            }

            // convert the core items into dictionaries based on relative path
            var providerDeletedDictionary = providerResult.Deleted.ToDictionary(x => new RelativePath(x.RelativePath));
            // ToDictionary throws if two reported items produce equal RelativePath keys.
            var workspaceDeletedDictionary = workspaceResult.Deleted.ToDictionary(x => new RelativePath(x.RelativePath));

            // find all the updated items for this path and separate them out so the worksapce results know that these changed.
            // because unlike a provider moving an item, if an item is removed from a cloud provider it is permanently deleted, in the workspace we have merely moved it to a folder
            // that is different from the source content center folder. So we need to explicitly update the items that need it.
            foreach (var coreItem in updatedItems.Values)
            {
                var key = new RelativePath(coreItem.RelativePath);
                // An item goes to workspaceOnlyDeletedItems when a deletion it needed was not
                // reported. Example: the item has a provider part the provider did not list, or,
                // outside an offline drive, a workspace part the workspace did not list. An item
                // with neither part present falls through to deleted.
                if (!coreItem.ProviderItem.IsNull && !providerDeletedDictionary.ContainsKey(key))
                {
                    workspaceOnlyDeletedItems.Add(coreItem);
                    continue;
                }
                else if (!offlineDrive)
                {
                    if (!coreItem.WorkspaceItem.IsNull && !workspaceDeletedDictionary.ContainsKey(key))
                    {
                        workspaceOnlyDeletedItems.Add(coreItem);
                        continue;
                    }
                }

                deleted.Add(coreItem);
            }

            // The status is Success even when some items ended up only in the workspace-only list.
            return new CoreCommandResult(null, workspaceOnlyDeletedItems, deleted, null, CommandStatus.Success, fullReload:false);
        }
        private static bool CatchProviderExceptionAndPostMessage(Action a, string messageTemplate, params object[] propertyValues)
        {
            try
            {
                a();
                return true;
            }
            catch (ProviderException pex)
            {
                MessageProcessor.PostError(null, null, pex, messageTemplate, propertyValues);
                // Exceptions marked IExpectedException show their own message, and others show the
                // generic unexpected-error text. Exceptions other than ProviderException are not
                // caught and propagate.
                TrayNotifier.ShowBalloon((pex is Common.Contracts.Interfaces.IExpectedException) ? pex.Message
                            : Properties.Resources.UnexpectedError, TrayNotifier.PostType.Error, int.MaxValue);
                return false;
            }
        }
    }
}
