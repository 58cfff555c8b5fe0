using Autodesk.Common.Logging;
using Autodesk.Common.IO;
using Autodesk.Extensions.Collections;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Help;
using Melvitia.Common.Utilities.Process;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.WorkspaceMonitor;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.Server.Core.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;
using ProgressStyle = Melvitia.Server.Core.Providers.ProgressStyle;
using RelativePath = Autodesk.Common.IO.RelativePath;
using LogType = Autodesk.Common.Logging.LogType;
using LockStatus = Melvitia.Server.Core.Providers.LockStatus;
using LockState = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LockState;
using CommandStatus = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus;

namespace Melvitia.Server.Core.PendingTasks
{
    /// <summary>
    /// Responsible for requesting a sync of files from a provider and saving the reslults of that to the workspace
    /// </summary>
    [DataContract]
    internal class WorkspaceMonitorPendingTaskGroupedByProvider : PendingTask
    {
        /// <summary>
        /// Used as a context instruction to explicitly note that the opreation is a Save (versus an open). This is used by some
        /// providers in conjunction with their feature flags.
        /// </summary>
        public const string WorkspaceSyncSaveExecutionContextInstruction = "IsWorkspaceSyncSave";

        public WorkspaceMonitorPendingTaskGroupedByProvider(IDesktopConnectorServiceInternal service,
            IPendingTasksManagerInternal pendingTasksManager,
            Guid providerId, IEnumerable<RelativePath> relativePaths, bool isSave, int processId,
            bool suppressLockNotifications, bool silentSync)
            : base(service, pendingTasksManager, providerId)
        {
            Action = Core.Properties.Resources.WorkspaceMonitorPendingTaskGroupedByProviderAction;
            IsSave = isSave;
            ProcessId = processId;
            SuppressLockNotifications = suppressLockNotifications;
            SilentSync = silentSync;

            // Each path becomes its own PendingTaskFile, in the order given. Duplicates are kept
            // here and folded later in Apply.
            foreach (var relativePath in relativePaths)
            {
                PendingTaskFileCollection.Add(new PendingTaskFile(service, relativePath));
            }

            // Finallly, set to run immediately if this is not a save, or defer to the background thread 
            // until the save succeeds.
            RunImmediately = !IsSave;
        }

        #region private properties

        /// <summary>
        /// Only IsSave is marked for the DataContract serializer. ProcessId,
        /// SuppressLockNotifications, SilentSync and ComingOnline are not, so after deserialization
        /// they hold their type defaults (0 and false).
        /// </summary>
        [DataMember]
        private bool IsSave { get; set; }

        private int ProcessId { get; set; }

        private bool SuppressLockNotifications { get; }

        private bool SilentSync { get; }

        private Server.WorkspaceMonitor.IWorkspaceMonitor WorkspaceMonitor => PendingTasksManager.Facilities.MelvitiaWorkspaceMonitor.WorkspaceMonitor;

        internal bool ComingOnline { get; set; }

        #endregion

        private string ExternalEntryPointAbbreviaton()
        {
            // "OL" marks syncs triggered while coming online. Everything else uses the workspace
            // monitor's own entry point abbreviation.
            return ComingOnline ? "OL" : MelvitiaWorkspaceMonitor.ExternalEntryPointAbbreviaton;
        }

        #region Core PendingTask Implementatoin

        /// <summary>
        /// The expectation here is that all exceptions that occur should be caught.
        /// That is because all exceptions are already being logged deep inside it all; it isn't vital to us that we find out
        /// we can't do this. Throwing up exceptions into the scheduler causes a single1 error dialog
        /// to be displayed to the end user for each batch of files we are syncing; although we should try
        /// to NOT do that in the scheduler as well.
        /// 
        /// It is OK to occasionally return false out of here; that sync was canceled or otherwise self-healed.
        /// In those cases it was because of what we said we'd do if we are not allowed to communicate with
        /// the provider and can not avoid it.
        /// </summary>
        internal override bool Apply(IntPtr parentWindow)
        {
            try
            {
                // Every file maps to the single ProcessId, so SyncGroupedFiles builds exactly one
                // process group. The indexer also folds duplicate paths into one key, where Add
                // would throw.
                var relativePathToProccessId = new Dictionary<RelativePath, int>();
                foreach (var pendingTaskFile in PendingTaskFiles)
                {
                    relativePathToProccessId[pendingTaskFile.RelativePath] = ProcessId;
                }

                var processData = DesktopConnectorService.GetProcessInformation(ProcessId);

                // (DSGDECINF-3504) Reuse existing ExternalApplication from SharedExecutionContext.ExternalApplication 
                // if it exists, instead of always creating a external application based on the data in the WSM.
                // For example: Visual Studio creates open instructions from the vsix extension that load an external application.
                // Without this check, we would overwrite that information and pertinent information would be lost.
                var externalApplication = SharedExecutionContext?.ExternalApplication;
                // An external application already on the shared context takes precedence. One is
                // only built from process data when none was supplied.
                if (externalApplication == null)
                {
                    // The operation index tells the provider whether this entry point was an open
                    // or a save.
                    var entryPointOperationIndex = IsSave
                        ? MelvitiaWorkspaceMonitor.ExternalEntryPointOperationIndex_SAVE
                        : MelvitiaWorkspaceMonitor.ExternalEntryPointOperationIndex_OPEN;

                    externalApplication = CoreExecutionContext.CreateExternalApplicationInfo(processData,
                        ExternalEntryPointAbbreviaton(),
                        MelvitiaWorkspaceMonitor.ExternalEntryPointVersionAbbreviaton,
                        entryPointOperationIndex);
                }

                // Keys compare case-insensitively, so a provider looking up "isworkspacesyncsave"
                // also finds the flag.
                var contextInstructions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (IsSave)
                {
                    // The flag is only added on saves. Its absence means an open.
                    contextInstructions.Add(WorkspaceSyncSaveExecutionContextInstruction, "true");
                }

                var executionContext = new CoreExecutionContext(parentWindow, TaskId, SharedExecutionContext, externalApplication, contextInstructions);

                // OK to not set progress displayed to user here since our file paths have been pre-grouped by process
                // but set it as on demand if this file sync was from a copy command (which comes from the workspace monitor inbox op)
                ProgressStyle progressStyle = ProgressStyle.OnDemand;
                // Only a positive process id gets an application-modal progress. Zero, and the -1
                // set after a failure, keep OnDemand.
                if (!SilentSync && ProcessId > 0)
                {
                    progressStyle = ProgressStyle.ApplicationModal;
                }

                var syncGroupedFilesResult =
                    SyncGroupedFiles(DesktopConnectorService, DataSourceId, relativePathToProccessId, executionContext, parentWindow.ToInt64(),
                        progressStyle);
                // Saves report references outside the synced area. Opens ignore the result.
                if (syncGroupedFilesResult != null)
                {
                    if (IsSave)
                    {
                        List<string> filesWithOutOfConeReferences = new List<string>();
                        // Provider-relative paths are turned into shell paths before they are
                        // passed to the workspace monitor.
                        foreach (var relativePath in syncGroupedFilesResult.RelativePathsWithNonAddressableItems)
                        {
                            var fullname =
                                Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DesktopConnectorService.ShellPathFromProviderRelativePath(
                                    PendingTaskUtil.GetProviderById(this), relativePath.Value);
                            filesWithOutOfConeReferences.Add(fullname);
                        }

                        // The workspace monitor is only called when at least one file has
                        // references outside the synced area.
                        if (filesWithOutOfConeReferences.Any())
                        {
                            WorkspaceMonitor?.SetFilesWithOutOfConeReferences(filesWithOutOfConeReferences);
                        }
                    }
                }
                
                return true;
            }
            catch (Exception)
            {
                // ProcessId is not a DataMember, so this reset lasts only while the object lives.
                // A later Apply then gets progressStyle OnDemand because ProcessId > 0 fails, and
                // GetParentWindowFromProcessId skips the process lookup and uses the default
                // handle.
                ProcessId = -1;
                throw;
            }
        }

        /// <summary>
        /// Every file in the task counts as a possible upload, whether it is an open or a save.
        /// </summary>
        internal override IEnumerable<RelativePath> PotentialUploadFiles()
        {
            return PendingTaskFiles.Select(x => x.RelativePath);
        }

        #endregion

        #region private sync functions

        internal SyncGroupedFilesResult SyncGroupedFiles(IDesktopConnectorServiceInternal service, Guid providerId,
            Dictionary<RelativePath, int> relativePathToProccessId, CoreExecutionContext context, long defaultWindowHandle, ProgressStyle progressStyle)
        {
            var commandResults = new List<CoreCommandResult>();
            var provider = PendingTaskUtil.GetProviderById(service, providerId);

            var relativePathFileNames = relativePathToProccessId.Keys.Select(i => Path.GetFileName(i.Value));

            // There should be a unique item in the workspace for each file path, but as one job completes it
            // puts items back into the workspace and it's possible that later process runs don't see them...
            // that's a work item for a future architecture improvement.
            var processIdToRelativePaths = new Dictionary<int, HashSet<RelativePath>>();
            foreach (var keyValuePair in relativePathToProccessId)
            {
                processIdToRelativePaths.AddToValueCollection(keyValuePair.Value, keyValuePair.Key);
            }

            foreach (var item in processIdToRelativePaths)
            {
                var processId = item.Key;
                var relativePaths = item.Value;

                var stopwatch = new Stopwatch();
                var operationId = Guid.NewGuid().ToString();
                var externalApplication = context.ExternalApplication?.ExternalApplicationNameForLogging;
                var parentWindow = GetParentWindowFromProcessId(processId, defaultWindowHandle);

                if (context.ParentWindowHandle == IntPtr.Zero)
                    context.ParentWindowHandle = parentWindow;

                string featureFlags;
                if (IsSave)
                {
                    featureFlags = provider.Facilities.FeatureFlagsForOperations.GenerateFeatureFlagsForSave(
                        provider.Facilities.FeatureFlags);
                }
                else
                {
                    featureFlags = provider.Facilities.FeatureFlagsForOperations.GenerateFeatureFlagsForOpen(
                        provider.Facilities.FeatureFlags);
                }

                using (var tScope = new MultiSourcePerformanceLog(provider.Facilities.OpenTracer, context.Logger,
                    "Workspace Monitor Pending Task Grouped by Provider - SyncGroupedFiles",
                    Tags.PerformanceData))
                {
                    try
                    {
                        // This is every key in the dictionary, not just the current group's
                        // relativePaths. With one process group, as Apply builds it, the two sets
                        // are the same.
                        var filteredPaths = relativePathToProccessId.Keys.Select(rp => rp.Value);
                        ThrowIfPathsTooLong(provider, filteredPaths);
                        var itemsByPath = provider.GetItemsByPaths(context, filteredPaths);

                        var items = itemsByPath.Values;
                        // Inform the provider about any pending open operation associated with each item.
                        foreach (var i in itemsByPath)
                        {
                            int associatedProcessId;
                            // Items whose path is not a key keep whatever OpeningProcessId they
                            // already had.
                            if (relativePathToProccessId.TryGetValue(new RelativePath(i.Key),
                                out associatedProcessId))
                            {
                                i.Value.OpeningProcessId = associatedProcessId;
                            }
                        }
                    
                      // Locks are reported only on open. On save the user is the one writing, and
                      // callers can turn the report off with SuppressLockNotifications.
                      if (!SuppressLockNotifications && !IsSave)
                        {
                            // notify the user if they open a locked out file e.g. power bi cloud file that is check out by someone else
                            // note, this is not done when saving because the save will always be done by the user
                            if (provider.Capabilities.Locking)
                            {
                                var providerItems = items.Where(ci => !ci.ProviderItem.IsNull);
                                // GetLockStatus is only called when at least one item has a
                                // provider item. Otherwise an empty sequence means no
                                // notification.
                                var status = providerItems.Any() ? provider.GetLockStatus(context, providerItems) : Enumerable.Empty<LockStatus>();
                                if (status.Any(s => s.ProviderLockStatus.State == LockState.LockedByOther))
                                {
                                    // The message is shown on a pool thread so the sync goes on
                                    // without waiting for the user to dismiss it. Only the first
                                    // checked-out status supplies the owner and lock time.
                                    Task.Run(() =>
                                    {
                                        var stateToShow = status.First(x => x.ProviderLockStatus.State == LockState.LockedByOther);
                                        var lockOwner = stateToShow.ProviderLockStatus.LockOwner;
                                        var timeForUserTimeZone = stateToShow.ProviderLockStatus.LockTime.ToLocalTime();
                                        var notificationMessage = string.Format(CultureInfo.CurrentCulture,
                                            Resources.LockNotificationMessage, itemsByPath.First().Value.Name, lockOwner,
                                            timeForUserTimeZone);
                                        var link = HelpLinks.GetLocalizedHelpLink(ConfigurationSettings.FaqUrl);
                                        var learnMoreMessage = string.Format(CultureInfo.CurrentCulture,
                                            Resources.LearnMoreLink,
                                            link);

                                        notificationMessage += "\n\n" + learnMoreMessage;
                                        provider.Facilities.InteractiveHandler.ShowMessage(parentWindow,
                                            Resources.LockNotificationPrompt,
                                            notificationMessage,
                                            true,
                                            IconOption.Warning);
                                    });
                                }
                            }
                        }

                      // ShouldSyncItem removes containers, non-downloadable items on open and
                      // unchanged cached items on save. The command may therefore get fewer items
                      // than were requested.
                      var commandContext = new CoreCommandContext(items.Where(i => ShouldSyncItem(context, provider, i)).ToArray(), null, parentWindow, provider.Workspace.Root.Id, true, IsSave)
                            {ProgressStyle = progressStyle};

                      // This overrides the handle set above, so the command always runs against
                      // the window resolved for this process group.
                      context.ParentWindowHandle = parentWindow;

                      var commandId = "Platform.Sync";


                      // With an empty dictionary the group loop never runs, so these First() calls
                      // are only reached when at least one path exists.
                      var analyticsEvent1 =
                          new OpenOrSaveAnalyticsDto(
                              new AnalyticsDto("Started", relativePathFileNames.First(), provider.Name, featureFlags, externalApplication),
                              relativePathFileNames.Count(), IsSave, operationId);
                      provider.Facilities.Analytics?.SendOpenOrSaveAnalytic(analyticsEvent1);

                      // Timing covers only ExecuteCommand, not item lookup or lock checks. The
                      // catch stops the same stopwatch so the failure analytic carries the elapsed
                      // time up to the exception.
                      stopwatch.Start();
                      context.CommandId = commandId;

                      var providerResult = provider.ExecuteCommand(context, commandId, commandContext);
                      var commandStatistics = providerResult.Statistics;
                      stopwatch.Stop();

                      // Any status other than Success, Failed or Cancelled is reported as
                      // "Indeterminate".
                      string resultStatus = "Indeterminate";
                      if (providerResult.Status == CommandStatus.Success)
                      {
                        resultStatus = "Success";
                      }
                      else if (providerResult.Status == CommandStatus.FailWithMessage)
                      {
                        resultStatus = "Failure";
                      }
                      else if (providerResult.Status == CommandStatus.Cancelled)
                      {
                        resultStatus = "Cancelled";
                      }

                      // The "Started" and result events share operationId so they can be paired.
                      // The file name is the first path only, alongside the total count.
                      var analyticsEvent2 =
                          new OpenOrSaveSuccessAnalyticsDto(new OpenOrSaveAnalyticsDto(
                                  new AnalyticsDto(resultStatus, relativePathFileNames.First(), provider.Name, featureFlags, externalApplication,
                                      stopwatch.Elapsed),
                                  relativePathFileNames.Count(), IsSave, operationId),
                              commandStatistics.TotalNumberOfFiles, providerResult.Updated.Count(),
                              commandStatistics.TotalNumberOfSkippedFiles, commandStatistics.TotalNumberOfFailures,
                              commandStatistics.TotalNumberOfLevels, commandStatistics.TotalNumberOfBytesToTransfer);
                      provider.Facilities.Analytics?.SendOpenOrSaveSuccessAnalytic(analyticsEvent2);

                      TrayNotifier.ShowBalloonDebug(
                          string.Format(CultureInfo.CurrentCulture, "Update completed for:\r\n {0}",
                              string.Join("\r\n", relativePathFileNames)), TrayNotifier.PostType.Information, null);
                    
                      Logger?.Log(LogType.Information, new[] { KeyValuePairUtils.CreateStringPair("FileNames", relativePathFileNames) },
                          "Update completed for: {FileName} via CommandId: {CommandId}",
                          relativePathFileNames.Count() == 1
                              ? relativePathFileNames.First()
                              : "Multiple files",
                          commandId);

                      service.ConvertProviderResultsToComandResult(new ExecutionContext(), providerResult, null, provider, true);
                      commandResults.Add(providerResult);
                    }
                    catch (Exception e)
                    {
                        // Generate an error analytic if the command execution fails for any reason.  Other code in this 
                        // function generates analytics for completing the command, but there are exceptions that can cause the command
                        // to fail from consumer cancellation.  Those types of failure will cause the open or save to fail
                        // gracefully in PendingTaskScheduler.  We send an error analytic here because this failure caused by
                        // a defect for example and we should count that as an error.  That will make our analytics show how
                        // often the Workspace Monitor is failing silently in this way
                        Logger?.Log(LogType.Error, null, new[]{ KeyValuePairUtils.CreateStringPair("RelativePaths", relativePaths.Select(i => i.Value))},
                            e, "Unexpected error in SyncGroupedFiles task for {RelativePath}", relativePaths.Count == 1 ? relativePaths.First().Value : "Multiple Items" );
                        // The exception is tagged on the trace but not marked as a span failure
                        // here, because it is rethrown and handled further up.
                        tScope.OpenTracer?.IgnoreAndTag(e);
                        stopwatch.Stop();
                        var analyticsEvent3 =
                            new OpenOrSaveAnalyticsDto(
                                new AnalyticsDto("Failure", relativePathFileNames.First(), provider.Name, featureFlags,
                                    externalApplication, stopwatch.Elapsed, e),
                                
                                relativePathFileNames.Count(), IsSave, operationId);
                        provider.Facilities.Analytics?.SendOpenOrSaveAnalytic(analyticsEvent3);
                        // Rethrowing sends the failure to Apply, which resets ProcessId before
                        // passing it on to the caller.
                        throw;
                        }
                    }
                }

                // If any of our commands resulted in a multiple relative paths conflict resolution, communicate that to the hooks
                // It would be cleaner if this logic was in the WorkspaceMonitorHooksService, but it's easier to do it here.
                List<RelativePath> relativePathsWithNonAddressableItems = new List<RelativePath>();
                // Null results are skipped. Only CoreSyncResult results add paths that could not
                // be addressed.
                foreach (var commandResult in commandResults)
                {
                    if (commandResult == null)
                        continue;

                    DesktopConnectorService.ConvertProviderResultsToComandResult(new ExecutionContext(), commandResult, null, provider, true);
                    var syncEditResult = commandResult as CoreSyncResult;

                    if (syncEditResult != null)
                    {
                        relativePathsWithNonAddressableItems.AddRange(syncEditResult.RelativePathsWithNonAddressableItems);
                    }
                }

                var result = new WorkspaceMonitorPendingTaskGroupedByProvider.SyncGroupedFilesResult(relativePathsWithNonAddressableItems);
                
                return result;
        }

    private bool ShouldSyncItem(CoreExecutionContext executionContext, ICoreProvider provider, CoreItem item)
        {
            // On save, an item whose local state the provider already has cached is skipped, since
            // there is nothing new to upload.
            if (IsSave &&
                provider.IsLocalStateCached(executionContext, item))
            {
                return false;
            }
            // Containers are never synced. On open an item must also be downloadable.
            return !item.IsContainer && (IsSave || item.IsDownloadable);
        }

        /// <summary>
        /// This only runs for saves. An open with a long path goes through unchecked.
        /// </summary>
        private void ThrowIfPathsTooLong(ICoreProvider provider, IEnumerable<string> relativePaths)
        {
            // Warn if saving with a path that is too long
            if (IsSave == false)
                return;

            var providerFullFilePaths = relativePaths.Select(rp => provider.GetFullPathInWorkspaceFromRelativePath(rp)).ToList();
            var pathTooLongFilePaths = providerFullFilePaths.Where(CoreProvider.IsPathTooLong).ToList();

            if (pathTooLongFilePaths.Count == 0)
            {
                return;
            }

            var message = ResourceUtil.GetPathTooLongMessage();

            // ErrorAllowAutoRetry is false because retrying the same path would fail the same way.
            // The message is generic and does not list the offending paths.
            throw new ExpectedProviderException(provider.Id, provider.Name, null, message) { ErrorAllowAutoRetry = false };
        }

        private static IntPtr GetParentWindowFromProcessId(int processId, long defaultWindowhandle)
        {
            IntPtr parentWindow = new IntPtr(defaultWindowhandle);

            // A negative id, such as -1 after a failed Apply, skips the lookup and returns the
            // default handle.
            if (processId >= 0)
            {
                // Only one running process can have a given id at a time, so SingleOrDefault finds
                // either that process or none.
                Process proc = Process.GetProcesses().SingleOrDefault(a => a.Id == processId);
                if (proc != null)
                {
                    var isExplorer = IsExplorerProcess(proc);
                    // Explorer is never used as the owner window. A null result means the process
                    // exited or cannot be queried, so it falls back to the default too.
                    if (isExplorer.HasValue && !isExplorer.Value)
                    {
                        // Process caches its properties. Refresh discards that cache so
                        // MainWindowHandle reflects the window that exists now.
                        proc.Refresh();

                        var processParentWindow = TryGetMainWindowHandle(proc);
                        if (processParentWindow.HasValue)
                        {
                            return processParentWindow.Value;
                        }
                    }
                }
            }

            return parentWindow;
        }

        private static bool? IsExplorerProcess(Process process)
        {
            try
            {
                return process.ProcessName.Equals("explorer", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex) when (ex is InvalidOperationException
                                       || ex is PlatformNotSupportedException
                                       || ex is NotSupportedException)
            {
                // If the process no longer exists, is not local, or remoting is not supported,
                // ProcessName throws. See the remarks of Process.ProcessName.
                return null;
            }
        }

        private static IntPtr? TryGetMainWindowHandle(Process process)
        {
            try
            {
                return process.MainWindowHandle;
            }
            catch (Exception ex) when (ex is InvalidOperationException
                                       || ex is NotSupportedException
                                       || ex is PlatformNotSupportedException)
            {
                // If the process no longer exists, is not local, or does not support windows, MainWindowHandle throws.
                // See the remarks of Process.MainWindowHandle.
                return null;
            }
        }

        #endregion

        #region Result Classes

        /// <summary>
        /// Holds the paths whose items could not be addressed, collected from all command results.
        /// The list is empty, never null, when none were found.
        /// </summary>
        internal class SyncGroupedFilesResult
        {
            public IEnumerable<RelativePath> _relativePathsWithNonAddressableItems;
            public IEnumerable<RelativePath> RelativePathsWithNonAddressableItems
            {
                get { return _relativePathsWithNonAddressableItems; }
            }
            public SyncGroupedFilesResult(IEnumerable<RelativePath> relativePathsWithNonAddressableItems)
            {
                _relativePathsWithNonAddressableItems = relativePathsWithNonAddressableItems;
            }
        }

        #endregion
    }
}
