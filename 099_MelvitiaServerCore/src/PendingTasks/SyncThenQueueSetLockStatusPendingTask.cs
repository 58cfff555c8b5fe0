using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using RelativePath = Autodesk.Common.IO.RelativePath;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;

namespace Melvitia.Server.Core.PendingTasks
{

  /// <summary>
  /// A pending task that syncs a file in the workspace with the data source before
  /// queuing a <see cref="SetLockStatusPendingTask"/> for the same file.
  /// </summary>
  [DataContract]
  internal class SyncThenQueueSetLockStatusPendingTask : PendingTask
  {
    /// <summary>
    /// Serialized with the task so a restored task still knows whether to queue a lock or an unlock
    /// after the sync.
    /// </summary>
    [DataMember]
    private readonly bool _shouldBeLocked;
    internal override bool Apply(IntPtr parentWindow)
    {
      var resultContext = new ExecutionContext(parentWindow);

      // Only the first file is used; the constructor adds exactly one, so any others in the
      // collection are ignored.
      var pendingTaskFile = PendingTaskFileCollection.FirstOrDefault();
      if (pendingTaskFile == null)
      {
        this.ErrorMessage = Resources.PendingTaskHasNoFiles;
        return false;
      }

      var externalApplicationInfo = this.SharedExecutionContext?.ExternalApplication;
      var executionContext = new CoreExecutionContext(parentWindow, this.TaskId, this.SharedExecutionContext, externalApplicationInfo, null);

      var provider = this.GetProviderById();

      var filePath = pendingTaskFile.RelativePath.Value;
      // The item is looked up again by path at apply time rather than reusing the constructor's
      // item, so a file deleted since queuing fails here with a message.
      var itemDict = provider.GetItemsByPaths(executionContext, new[] { filePath });
      var item = itemDict.Values.FirstOrDefault();
      if (item == null)
      {
        this.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.FileDoesNotExist, filePath);
        return false;
      }

      // Progress UI is enabled only when a real parent window handle was supplied.
      var cmdContext = new CoreCommandContext(new[] { item }, null, parentWindow, provider.Workspace.Root.Id, parentWindow != IntPtr.Zero, false)
      {
        ProgressStyle = ProgressStyle.OnDemand
      };

      var syncCommandId = "Platform.Sync";
      executionContext.CommandId = syncCommandId;
      // The cast assumes the sync command returns a CoreSyncResult; any other result type throws
      // an invalid cast exception here.
      var syncResult = (CoreSyncResult)provider.ExecuteCommand(executionContext, syncCommandId, cmdContext);

      // Provider results are converted into a separate context built from the parent window, apart
      // from the execution context used for the command.
      DesktopConnectorService.ConvertProviderResultsToComandResult(resultContext, syncResult, null, provider, true);

      // If sync was performend succesfully, add a new pending task to set the lock status of the file
      if (syncResult.Status == 0)
      {
        // The lock task is queued only after a zero sync status, so a failed sync never changes
        // the lock state and this task reports failure instead.
        var setLockStatusPendingTask = new SetLockStatusPendingTask(this.SharedExecutionContext, this.DesktopConnectorService, this.PendingTasksManager,
            this.DataSourceId, item, _shouldBeLocked);
        this.PendingTasksManager.AddPendingTask(parentWindow, setLockStatusPendingTask);
        return true;
      }
      else
      {
        return false;
      }
    }

    internal override IEnumerable<RelativePath> PotentialUploadFiles()
    {
      return PendingTaskFiles.Select(x => x.RelativePath);
    }

    /// <summary>
    /// Constructs a new instance of <see cref="SyncThenQueueSetLockStatusPendingTask"/>.
    /// </summary>
    /// <param name="context">The <see cref="CoreExecutionContext"/>.</param>
    /// <param name="service">The service that circular refernces this pending task manager.</param>
    /// <param name="pendingTasksManager">The pending task manager used by the service to track registered tasks.</param>
    /// <param name="dataSourceId">The ID of the data source.</param>
    /// <param name="targetItem">The <see cref="CoreItem"/> to sync.</param>
    /// <param name="shouldBeLocked">Whether the file should be locked or unlocked after performing the sync.</param>
    public SyncThenQueueSetLockStatusPendingTask(CoreExecutionContext context, IDesktopConnectorServiceInternal service,
        IPendingTasksManagerInternal pendingTasksManager, Guid dataSourceId, CoreItem targetItem, bool shouldBeLocked)
        : base(service, pendingTasksManager, dataSourceId)
    {
      Check.IsNotNull(service, nameof(service));
      Check.IsNotNull(pendingTasksManager, nameof(pendingTasksManager));
      // An empty data source ID is rejected along with null arguments; the context argument may be
      // null.
      Check.IsNotEqual(dataSourceId, Guid.Empty, nameof(dataSourceId));
      Check.IsNotNull(targetItem, nameof(targetItem));
      this.SharedExecutionContext = context;
      _shouldBeLocked = shouldBeLocked;

      // The displayed action name follows the requested lock state.
      Action = shouldBeLocked ? Resources.SyncThenQueueLockPendingTaskName : Resources.SyncThenQueueUnlockPendingTaskName;

      this.PendingTaskFileCollection.Add(new PendingTaskFile(service, targetItem));
    }
  }
}
