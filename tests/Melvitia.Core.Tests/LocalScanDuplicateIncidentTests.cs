using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Troubleshooting.LocalScan;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using SyncEngine.Scanning;
using Xunit;

namespace Melvitia.Core.Tests
{
    /// <summary>
    /// The local-scan troubleshooting list: a file the scan found twice under one id is listed as a
    /// duplicate.
    /// </summary>
    public sealed class LocalScanDuplicateIncidentTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "localscan-dup-" + Guid.NewGuid().ToString("N"));

        /// <summary>A gathered file at a path; the job processor's job set is empty; nothing else is called.</summary>
        public class Stand : DispatchProxy
        {
            public FilePath Path { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args) => targetMethod.Name switch
            {
                "get_FullPath" => Path,
                "GetJobSet" => Enumerable.Empty<IJob>(),
                _ => null,
            };
        }

        public void Dispose() => System.IO.Directory.Delete(_root, true);

        [Fact]
        public void A_duplicate_file_is_listed_as_duplicate()
        {
            System.IO.Directory.CreateDirectory(_root);
            var kept = DispatchProxy.Create<IWorkspaceGatheredFile, Stand>();
            var copy = DispatchProxy.Create<IWorkspaceGatheredFile, Stand>();
            ((Stand)(object)copy).Path = new FilePath(Path.Combine(_root, "plan (1).dwg"));
            var scan = new WorkspaceScanResult(new FolderPath(_root), new CompareWorkspaceResult(true, new FolderPath(_root), null, null, null,
                new List<CompareWorkspaceResult.PlaceholderOperation>(), new Dictionary<string, List<CompareWorkspaceResult.ObjectStatus>>(),
                new List<FileSystemPath>(), new List<FilePath>(), new List<FilePath>(),
                new List<FilePath>(), new List<DuplicateToRemove> { new DuplicateToRemove(kept, copy) }, null));

            using var category = new ScanTroubleshootingCategory(DispatchProxy.Create<IMountedDrive, Stand>(), scan,
                new FileSystemWatcherExFactory(), DispatchProxy.Create<IJobProcessor, Stand>());

            var incident = Assert.Single(category.ScanIncidents);
            Assert.Equal(LocalScanIncidentStatus.Duplicate, incident.Status);
            Assert.Equal(Path.Combine(_root, "plan (1).dwg"), (string)incident.FullPath);
        }
    }
}
