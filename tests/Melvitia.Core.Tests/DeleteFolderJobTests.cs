using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.JobCommands;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class DeleteFolderJobTests
    {
        /// <summary>Records the calls made on the remote file system; every call completes at once.</summary>
        public class RecordingRemoteFileSystem : DispatchProxy
        {
            public List<(string Method, object[] Args)> Calls { get; } = new List<(string, object[])>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Calls.Add((targetMethod.Name, args));
                if (targetMethod.ReturnType == typeof(Task)) return Task.CompletedTask;
                if (targetMethod.ReturnType == typeof(string)) return "acc";
                return targetMethod.ReturnType.IsValueType ? Activator.CreateInstance(targetMethod.ReturnType) : null;
            }
        }

        [Fact]
        public async Task A_queued_delete_folder_job_deletes_the_remote_folder_and_completes()
        {
            var remote = DispatchProxy.Create<IRemoteFileSystem, RecordingRemoteFileSystem>();
            var recorder = (RecordingRemoteFileSystem)(object)remote;
            var hub = new SubscriptionFolder("acc", new FileSystemId("hub-1", "h"), new FileSystemName("Hub"), "Hub", false);
            var project = new SubscriptionFolder("acc", new FileSystemId("project-1", "p"), new FileSystemName("Project"), "Project", true, hub.Id);
            var subscription = new SubscriptionFactory().CreateInitialSubscription("acc", new ISubscriptionFolder[] { hub, project });
            var folderId = new FileSystemId("folder-7", "f");
            bool completed = false;

            var job = new DeleteFolderJob(folderId, new FolderPath(Path.Combine(Path.GetTempPath(), "Project", "Docs")), new SyncEngine.ObjectHash("hash-7"),
                remote, () => completed = true, null, Array.Empty<IJob>(), subscription);

            Assert.Equal("Delete folder Docs", job.GetTitle());
            var goToFolder = Assert.Single(job.GetOrderedCommands().OfType<GoToFolderJobCommand>());
            Assert.Equal("Go to folder", goToFolder.Title);

            job.Queue();
            job.PrepareToRun();
            await job.RunAsync(CancellationToken.None);

            var call = Assert.Single(recorder.Calls, c => c.Method == nameof(IRemoteFileSystem.DeleteFolderAsync));
            Assert.Equal(folderId, call.Args[1]);
            Assert.True(completed);
            Assert.IsType<JobState.Complete>(job.State);
        }
    }
}
