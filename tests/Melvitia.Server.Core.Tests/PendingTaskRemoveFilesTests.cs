using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Xunit;

namespace Melvitia.Server.Core.Tests
{
    public class PendingTaskRemoveFilesTests
    {
        [Fact]
        public void RemovedFilesLeaveTheTaskAndTheChangeIsSaved()
        {
            var manager = new CountingManager();
            var task = new FileListTask(manager, "a.dwg", "b.dwg", "c.dwg");
            var changed = new List<string>();
            task.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            var files = task.PendingTaskFiles.ToList();

            task.RemoveFiles(new[] { files[0], files[2] });

            Assert.Equal(new[] { "b.dwg" }, task.PendingTaskFiles.Select(f => f.FileName));
            Assert.Equal(1, manager.Saves);
            Assert.Contains(nameof(PendingTask.PendingTaskFiles), changed);
        }

        [Fact]
        public void FilesNotInTheTaskChangeNothing()
        {
            var manager = new CountingManager();
            var task = new FileListTask(manager, "a.dwg");
            var stranger = new FileListTask(manager, "a.dwg").PendingTaskFiles.Single();

            task.RemoveFiles(new[] { stranger });

            Assert.Single(task.PendingTaskFiles);
        }

        private sealed class FileListTask : PendingTask
        {
            public FileListTask(IPendingTasksManagerInternal manager, params string[] paths)
            {
                PendingTasksManager = manager;
                PendingTaskFiles = paths.Select(p => new PendingTaskFile(null, new RelativePath(p))).ToList();
            }

            internal override IEnumerable<RelativePath> PotentialUploadFiles() => Enumerable.Empty<RelativePath>();

            internal override bool Apply(IntPtr parentWindow) => true;
        }

        private sealed class CountingManager : IPendingTasksManagerInternal
        {
            public int Saves { get; private set; }

            public void SaveState() => Saves++;

            public event EventHandler<PendingTasksEventArgs> PendingTaskAdded { add { } remove { } }
            public event EventHandler<PendingTasksEventArgs> PendingTaskRemoved { add { } remove { } }
            public bool HasTasksPriorToInitialization => false;
            public IFacilities Facilities => throw new NotSupportedException();
            public IEnumerable<PendingTask> AllPendingTasks() => throw new NotSupportedException();
            public void RemovePendingTasks(IEnumerable<PendingTask> tasks) => throw new NotSupportedException();
            public void ApplyPendingTasks(IntPtr windowHandle, IEnumerable<PendingTask> tasks) => throw new NotSupportedException();
            public void ApplyAutoPendingTasks(IntPtr windowHandle) => throw new NotSupportedException();
            public void Initialize(IDesktopConnectorServiceInternal service, IFacilities facilities) => throw new NotSupportedException();
            public void AddPendingTask(IntPtr windowHandle, PendingTask task) => throw new NotSupportedException();
            public void AddFailedTask(PendingTask task) => throw new NotSupportedException();
            public void RemovePendingTask(PendingTask task) => throw new NotSupportedException();
            public void TaskHiddenUpdated(PendingTask task) => throw new NotSupportedException();
            public HashSet<RelativePath> PotentialUploadListByProvider(Guid providerId, Guid currentlyRunningTaskId) => throw new NotSupportedException();
            public HashSet<RelativePath> PotentialUploadListFromLockingTasks() => throw new NotSupportedException();
        }
    }
}
