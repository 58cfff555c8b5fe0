using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting.LocalScan;
using Melvitia.Core.Troubleshooting.LocalScan.Reporting;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using SyncEngine.Scanning;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class ScanTroubleshootingAnalyticsReporterTests
    {
        /// <summary>Records the analytics events sent; any other call returns null.</summary>
        public class Recorder : DispatchProxy
        {
            public List<AnalyticsEvent> Events { get; } = new List<AnalyticsEvent>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (args.Length > 0 && args[0] is AnalyticsEvent e) Events.Add(e);
                return null;
            }
        }

        private sealed class Scans : IScanTroubleshootingReporter
        {
            public event EventHandler<ScanIncidentsCalculatedEventArgs> ScanIncidentsComputed;
            public event EventHandler<DuplicateIdsEncounteredEventArgs> DuplicateIdsEncountered { add { } remove { } }

            public void Computed(IEnumerable<IScanTroubleshootingIncident> incidents) =>
                ScanIncidentsComputed?.Invoke(this, new ScanIncidentsCalculatedEventArgs(DispatchProxy.Create<ISubscription, Recorder>(), incidents));
        }

        [Fact]
        public void A_scans_incidents_are_counted_under_their_operations_metric()
        {
            var root = Path.Combine(Path.GetTempPath(), "Project");
            FilePath File(string name) => new FilePath(Path.Combine(root, name));
            var scan = new WorkspaceScanResult(new FolderPath(root), new CompareWorkspaceResult(true, new FolderPath(root), null, null, null,
                new List<CompareWorkspaceResult.PlaceholderOperation>(), new Dictionary<string, List<CompareWorkspaceResult.ObjectStatus>>(),
                new List<FileSystemPath>(), new List<FilePath> { File("a.ipt") }, new List<FilePath> { File("b.ipt"), File("c.ipt") },
                new List<FilePath>(), new List<DuplicateToRemove>(), null));
            var analytics = DispatchProxy.Create<IAnalytics, Recorder>();
            var scans = new Scans();
            using var reporter = new ScanTroubleshootingAnalyticsReporter(scans, analytics);

            scans.Computed(scan.AllWorkspaceScanIssues().Select(e => new ScanTroubleshootingIncident(e.Path, LocalScanIncidentStatus.ActionNeeded, e.OperationType)).ToList());

            var row = ((Recorder)(object)analytics).Events.Single(e => e.CustomDimensions[AnalyticsCustomDimensions.CustomDimension10] == "ActionNeeded");
            Assert.Equal(3, row.Value);
            Assert.Equal(3, row.CustomMetrics[AnalyticsCustomMetrics.Metric23]);
            Assert.Equal(0, row.CustomMetrics[AnalyticsCustomMetrics.Metric15]);
        }
    }
}
