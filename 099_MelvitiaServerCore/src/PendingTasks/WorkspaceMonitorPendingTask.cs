namespace Melvitia.Server.Core.PendingTasks
{
  using Autodesk.Common.Logging;
  using Autodesk.Common.IO;
  using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
  using Melvitia.Common.Utilities;
  using Melvitia.Server.Core.Properties;
  using Melvitia.Server.Core.Providers;
  using Melvitia.Server.Core.Service;
  using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
  using Melvitia.Server.Core.WorkspaceMonitor;
  using Melvitia.Server.WorkspaceMonitor;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Runtime.Serialization;
  using Vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
  using RelativePath = Autodesk.Common.IO.RelativePath;
  using LogType = Autodesk.Common.Logging.LogType;
  using Item = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.Item;

  /// <summary>
  /// The pending task used for files sync from the Workspace Monitor.
  /// </summary>
  [DataContract]
  internal class WorkspaceMonitorPendingTask : PendingTask
  {
    /// <summary>
    /// A string providing information about the source of the task.
    /// </summary>
    public override string Source
    {
      get
      {
        return "Workspace Monitor";
      }
    }

    /// <summary>
    /// The pending task files with the workspace monitor type.
    /// </summary>
    internal void SetPendingTaskFiles(IEnumerable<FileEventInfo> fileEvents)
    {
      // Replaces the whole file list, so callers pass every file that should remain in the task.
      this.ResetPendingTaskFiles();
      foreach (var fileEventInfo in fileEvents)
      {
        var fileToAdd = new WorkspaceMonitorPendingTaskFile(fileEventInfo);
        this.PendingTaskFileCollection.Add(fileToAdd);
      }
    }

    /// <summary>
    /// Whether the file operation was an open or save.
    /// </summary>
    [DataMember]
    private bool IsSave { get; set; }

    /// <summary>
    /// Whether to send notifications after finishing file operations.
    /// </summary>
    public bool SendNotifications { get; set; }

    /// <summary>
    /// The list of pending task files with the workspace monitor type.
    /// </summary>
    private IEnumerable<WorkspaceMonitorPendingTaskFile> WorkspaceMonitorPendingTaskFiles
    {
      get
      {
        // Files of other types are dropped silently rather than causing a cast failure.
        return PendingTaskFiles.Select(ptf => ptf as WorkspaceMonitorPendingTaskFile).Where(ptf => ptf != null);
      }
    }

    /// <summary>
    /// Constructs a new instance of <see cref="WorkspaceMonitorPendingTask" />.
    /// </summary>
    public WorkspaceMonitorPendingTask(IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager, Guid dataSourceId,
        IEnumerable<FileEventInfo> fileEvents, bool isSave)
        : base(service, pendingTasksManager, dataSourceId)
    {
      this.Action = Resources.WorkspaceMonitorPendingTaskActionName;
      foreach (var fileEventInfo in fileEvents)
      {
        var fileToAdd = new WorkspaceMonitorPendingTaskFile(fileEventInfo);
        this.PendingTaskFileCollection.Add(fileToAdd);
      }
      // Queued to run immediately, with notifications off until a caller sets SendNotifications.
      this.RunImmediately = true;
      this.SendNotifications = false;
      this.IsSave = isSave;
    }

    private static string GetWorkspaceRootFromProvider(ICoreProvider provider)
    {
      return provider.Workspace.Root.Id;
    }

    private static RelativePath RelativePathFromFullPath(string workspaceRoot, string file)
    {
      return new RelativePath(Autodesk.Common.IO.Directory.RelativePathFromFullPath(workspaceRoot, file));
    }

    internal override bool Apply(IntPtr parentWindow)
    {
      // We can get multiple FileEventInfos at once from MelvitiaWM - we want to send fewer requests to servers
      // So the first thing we do here is group FileEventInfos by Datasource ID
      var providerFileEventInfoGroup = new Dictionary<Guid, Dictionary<RelativePath, FileEventInfo>>();
      var pendingTaskFilesNotInWorkspace = new List<FileEventInfo>();

      // One operation index, save or open, applies to every file in this task.
      var saveIndex = this.IsSave ? MelvitiaWorkspaceMonitor.ExternalEntryPointOperationIndex_SAVE : MelvitiaWorkspaceMonitor.ExternalEntryPointOperationIndex_OPEN;

      var previousProcessInfos = new Dictionary<Guid, CoreExecutionContext.ExternalApplicationInfo>();
      // Each event goes to one provider bucket, or to the not-in-workspace list when no provider
      // owns its path.
      foreach (var fileEventInfo in WorkspaceMonitorPendingTaskFiles.Select(f => f.FileEventInfo))
      {
        // can we find the provider by checking the workspace path of the provider with equals and drive letter matching?
        ICoreProvider provider = this.DesktopConnectorService.GetProviderByWorkspaceFullPath(fileEventInfo.FilePath);

        if (provider == null)
        {
          pendingTaskFilesNotInWorkspace.Add(fileEventInfo);
          continue;
        }

        // The bucket is created before the desktop.ini check, so a provider can end up with an
        // empty group and still get a grouped task.
        if (!providerFileEventInfoGroup.ContainsKey(provider.Id))
          providerFileEventInfoGroup[provider.Id] = new Dictionary<RelativePath, FileEventInfo>();

        var relativePath = RelativePathFromFullPath(GetWorkspaceRootFromProvider(provider), fileEventInfo.FilePath);

        if (IsDesktopIniFile(relativePath))
        {
          this.Logger?.Log(LogType.Information, "Skipping desktop.ini file sync requested by {ProcessName}", fileEventInfo.ProcessName);
          continue;
        }
        // Dictionary.Add throws on a duplicate relative path, so two events for the same file in
        // one batch make Apply fail with an exception.
        providerFileEventInfoGroup[provider.Id].Add(relativePath, fileEventInfo);

        // We really only care about being provided with process information that is not -1
        if (!previousProcessInfos.ContainsKey(provider.Id))
        {
          // Adding a new value to the dictionary
          var processName = this.DesktopConnectorService.GetProcessInformation(fileEventInfo.AdpProcessId);
          // The first event for a provider sets its application info from that event's process.
          var externalApplicationInfo = CoreExecutionContext.CreateExternalApplicationInfo(processName, MelvitiaWorkspaceMonitor.ExternalEntryPointAbbreviaton, MelvitiaWorkspaceMonitor.ExternalEntryPointVersionAbbreviaton, saveIndex);
          previousProcessInfos[provider.Id] = externalApplicationInfo;
        }
        else if (previousProcessInfos[provider.Id].ExternalApplicationId != fileEventInfo.AdpProcessId)
        {
          // Overwritting a previous value in the dictionary, so both tracking will continue to be accurate
          previousProcessInfos[provider.Id] = new CoreExecutionContext.ExternalApplicationInfo(MelvitiaWorkspaceMonitor.ExternalEntryPointAbbreviaton, MelvitiaWorkspaceMonitor.ExternalEntryPointVersionAbbreviaton, saveIndex);
        }
      }

      // This is only used for the old custom workflow.  It shouldn't interfere with other sync functionality.
      if (SendNotifications)
      {
        // Notifications are grouped per provider so each provider's created and updated events are
        // fired once.
        foreach (var providerId in providerFileEventInfoGroup.Keys)
        {
          if (!previousProcessInfos.TryGetValue(providerId, out var externalApplicationInfo))
            externalApplicationInfo = CoreExecutionContext.CreateExternalApplicationInfo(this.DesktopConnectorService.GetProcessInformation(-1), MelvitiaWorkspaceMonitor.ExternalEntryPointAbbreviaton, MelvitiaWorkspaceMonitor.ExternalEntryPointVersionAbbreviaton, saveIndex);

          var context = new CoreExecutionContext(parentWindowHandle: IntPtr.Zero, externalApplication: externalApplicationInfo, taskId: Guid.NewGuid());
          var paths = providerFileEventInfoGroup[providerId];
          var items = this.DesktopConnectorService.GetItemsByPaths(context, providerId, paths.Keys.Select(p => p.Value));
          var added = new List<Item>();
          var updated = new List<Item>();
          if (items != null)
          {
            foreach (var item in items)
            {
              var melvitiaItem = CoreItemCache.Get(item.Id.ToMelvitiaId()).Item;
              // An item whose cached provider item is null is reported as created; all others are
              // reported as updated.
              if (melvitiaItem.ProviderItem.IsNull)
                added.Add(item);
              else
                updated.Add(item);
            }
            this.SendNotificationsForApply(added, updated, providerId);
          }
        }
      }

      // We split whatever was associated with a provider into new GroupedByProxy tasks because
      // each ProviderId needs its own full custom command execution pipeline
      var newTasks = new List<WorkspaceMonitorPendingTaskGroupedByProvider>();

      foreach (var providerId in providerFileEventInfoGroup.Keys)
      {
        // Some operations generate IO events that don't have a process id associated with them - best guess effort is the first one we find
        var syncOriginPid = -1;
        var fileCollection = providerFileEventInfoGroup[providerId];
        // The group can be empty when every event was a desktop.ini file, and then the pid stays
        // -1.
        if (fileCollection.Any())
          syncOriginPid = fileCollection.First().Value.ProcessId;

        var fileValues = fileCollection.Values;

        // One event asking to suppress lock notifications is enough to suppress them for the whole
        // group.
        var shouldSuppressLockNotifications = fileValues.Any(fei => fei.SuppressLockNotifications);

        // Verify that we're dealing with a collection of "synthetic" FileEventInfos created from a shell sync command
        var suppressApplicationCallbacks = fileValues.All(fei => fei.SilentSync);
        var pendingTask = new WorkspaceMonitorPendingTaskGroupedByProvider(this.DesktopConnectorService, this.PendingTasksManager, providerId, fileCollection.Keys, this.IsSave, syncOriginPid, shouldSuppressLockNotifications, suppressApplicationCallbacks);

        // Create an execution context that will override the external Application ID for the synthetic operation
        if (!previousProcessInfos.TryGetValue(providerId, out var externalApplicationInfo))
          externalApplicationInfo = CoreExecutionContext.CreateExternalApplicationInfo(this.DesktopConnectorService.GetProcessInformation(-1), MelvitiaWorkspaceMonitor.ExternalEntryPointAbbreviaton, MelvitiaWorkspaceMonitor.ExternalEntryPointVersionAbbreviaton, saveIndex);

        var context = new CoreExecutionContext(parentWindowHandle: IntPtr.Zero, externalApplication: externalApplicationInfo, taskId: Guid.NewGuid());
        pendingTask.SharedExecutionContext = context;

        newTasks.Add(pendingTask);
      }

      // This task keeps only the files outside any workspace, so a rerun retries just those.
      this.SetPendingTaskFiles(pendingTaskFilesNotInWorkspace);

      foreach (var newTask in newTasks)
        this.PendingTasksManager.AddPendingTask(parentWindow, newTask);

      if (pendingTaskFilesNotInWorkspace.Count == 0)
      {        
        return true;
      }

      // When files remain unmatched, the task is hidden and reports failure so it stays pending
      // without being shown.
      this.Hidden = true;
      return false;
    }

    private void SendNotificationsForApply(IEnumerable<Item> added, IEnumerable<Item> updated, Guid providerId)
    {
      this.DesktopConnectorService.FireItemsCreatedEvent(added, providerId);

      this.DesktopConnectorService.FireItemsUpdatedEvent(updated, providerId);
    }

    internal static bool IsDesktopIniFile(RelativePath relativePath)
    {
      // Null or empty paths are not treated as desktop.ini.
      if (relativePath == null || string.IsNullOrEmpty(relativePath.Value))
        return false;

      // Do not do a case sensitive comparing in order to prevent issues on a case insensitive file system
      var fileName = System.IO.Path.GetFileName(relativePath.Value);
      return "desktop.ini".Equals(fileName, StringComparison.OrdinalIgnoreCase);
    }

    internal override IEnumerable<RelativePath> PotentialUploadFiles()
    {
      var originalPaths = WorkspaceMonitorPendingTaskFiles.Select(pt => pt.FileEventInfo.FilePath)
        .Select(fp => GetProviderRelativePathFromFullPath(fp)).Where(fp => fp != null);

      // Materialized so provider lookups run once, and files no longer inside a workspace are left
      // out.
      return originalPaths.ToList();
    }

    private RelativePath GetProviderRelativePathFromFullPath(string fullPath)
    {
      var provider = this.DesktopConnectorService.GetProviderByWorkspaceFullPath(fullPath);
      if (provider == null)
        return null;

      return RelativePathFromFullPath(GetWorkspaceRootFromProvider(provider), fullPath);
    }

    public override IDictionary<Vtip.Item, Func<Icon>> GetIconFuncsForItems(IntPtr parentWindowHandle, IEnumerable<Vtip.Item> items)
    {
      // Not needed for this pending task type
      return new Dictionary<Item, Func<Icon>>();
    }

    public override IDictionary<PendingTaskFile, Vtip.Item> GetItemsForPendingTasks(IntPtr parentWindowHandle)
    {
      // Not needed for this pending task type
      return new Dictionary<PendingTaskFile, Vtip.Item>();
    }

    public override IDictionary<Vtip.Item, string> GetLocalStateForItems(IntPtr parentWindowHandle, IEnumerable<Vtip.Item> items)
    {
      // Not needed for this pending task type
      return new Dictionary<Item, string>();
    }

    public override IReadOnlyDictionary<Vtip.Item, byte[]> GetThumbnailsForItems(IntPtr parentWindowHandle, IEnumerable<Vtip.Item> items)
    {
      // Not needed for this pending task type
      return System.Collections.Immutable.ImmutableDictionary<Item, byte[]>.Empty;
    }

    public override bool OpenFolderForFile(PendingTaskFile file)
    {
      if (file is WorkspaceMonitorPendingTaskFile workspaceMonitorPendingTaskFile && workspaceMonitorPendingTaskFile.FileEventInfo != null)
      {
        var fullPath = workspaceMonitorPendingTaskFile.FileEventInfo.FilePath;
        // The directory is quoted so paths with spaces reach Explorer as one argument.
        System.Diagnostics.Process.Start("explorer.exe", "\"" + System.IO.Path.GetDirectoryName(fullPath) + "\"");
      }
      // Returns true even when the file has no event information and nothing was opened.
      return true;
    }
  }
}
