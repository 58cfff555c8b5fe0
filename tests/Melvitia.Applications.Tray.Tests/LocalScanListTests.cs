using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Dialogs.Troubleshooting.LocalScan;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting.LocalScan;
using Melvitia.VirtualFileSystem.Contracts;
using SyncEngine.Scanning;
using Xunit;
using Resources = Melvitia.Applications.Tray.Properties.Resources;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>The troubleshooting dialog's local-scan list, over the engine's own scan category.</summary>
public sealed class LocalScanListTests
{
    /// <summary>Answers each property or call from a table, else with the default value.</summary>
    public class Table : DispatchProxy
    {
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            var name = targetMethod.Name.StartsWith("get_", StringComparison.Ordinal) ? targetMethod.Name.Substring(4) : targetMethod.Name;
            if (Values.TryGetValue(name, out var value)) return value;
            if (targetMethod.ReturnType == typeof(IFileSystemWatcherEx)) return DispatchProxy.Create<IFileSystemWatcherEx, Table>();
            return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }
    }

    private static T Create<T>(params (string Name, object Value)[] values)
    {
        var proxy = DispatchProxy.Create<T, Table>();
        foreach (var (name, value) in values) ((Table)(object)proxy).Values[name] = value;
        return proxy;
    }

    [Fact]
    public void The_list_shows_an_item_with_a_job_as_queued_and_one_whose_job_conflicts_as_a_conflict()
    {
        var root = Path.Combine(Path.GetTempPath(), "Project");
        FilePath File(string name) => new FilePath(Path.Combine(root, name));
        var scan = new WorkspaceScanResult(new FolderPath(root), new CompareWorkspaceResult(true, new FolderPath(root), null, null, null,
            new List<CompareWorkspaceResult.PlaceholderOperation>(), new Dictionary<string, List<CompareWorkspaceResult.ObjectStatus>>(),
            new List<FileSystemPath>(), new List<FilePath> { File("queued.ipt"), File("conflict.ipt") }, new List<FilePath>(),
            new List<FilePath>(), new List<DuplicateToRemove>(), null));
        var conflict = new JobFailureDetails(JobFamily.Sync, Guid.NewGuid(), null, "Changed on both sides", null, RetryOption.RetryAllowed,
            TimeSpan.Zero, DateTime.Now, false, isConflict: true);
        var jobs = Create<IJobProcessor>((nameof(IJobProcessor.GetJobSet), new[]
        {
            Create<IJob>((nameof(IJob.Path), (FileSystemPath)File("queued.ipt")), (nameof(IJob.State), new JobState.Queued())),
            Create<IJob>((nameof(IJob.Path), (FileSystemPath)File("conflict.ipt")), (nameof(IJob.State), new JobState.Error(conflict))),
        }));
        var category = new ScanTroubleshootingCategoryFactory(Create<IFileSystemWatcherExFactory>(), jobs).Create(Create<IMountedDrive>(), scan);

        using var list = new TroubleshootingDialogViewModelLocalScan(Create<ISubscription>(), category, Create<ICommand>(), _ => { });

        var rows = list.LocalScanIncidents.ToDictionary(i => Path.GetFileName(i.FullPath.Value), i => i.Status);
        Assert.Equal(Resources.TroubleshootingScanStatusQueued, rows["queued.ipt"]);
        Assert.Equal(Resources.TroubleshootingScanStatusConflict, rows["conflict.ipt"]);
    }
}
