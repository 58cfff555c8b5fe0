using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using MediatR;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Exceptions;
using Melvitia.Core.JobErrorManager;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Microsoft.Extensions.Options;
using Xunit;

namespace Melvitia.Core.Tests
{
    /// <summary>The job processor's failure handling: which failed jobs offer a retry, and when.</summary>
    public sealed class FailedJobRetryTests
    {
        private static DeleteFolderJob FailingJob(string name, ISubscription subscription, Exception failure) =>
            new DeleteFolderJob(new FileSystemId(name, "f"), new FolderPath(Path.Combine(Path.GetTempPath(), "Project", name)), new SyncEngine.ObjectHash(name),
                AnsweringStandIn.Create<IRemoteFileSystem>((nameof(IRemoteFileSystem.DeleteFolderAsync), _ => throw failure)), () => { }, null, Array.Empty<IJob>(), subscription);

        [Fact]
        public async Task A_cancelled_job_retries_automatically_an_expected_failure_at_the_normal_interval_and_a_fatal_one_offers_no_retry()
        {
            var hub = new SubscriptionFolder("acc", new FileSystemId("hub-1", "h"), new FileSystemName("Hub"), "Hub", false);
            var project = new SubscriptionFolder("acc", new FileSystemId("project-1", "p"), new FileSystemName("Project"), "Project", true, hub.Id);
            var subscription = new SubscriptionFactory().CreateInitialSubscription("acc", new ISubscriptionFolder[] { hub, project });
            var cancelled = FailingJob("cancelled", subscription, new OperationCanceledException());
            var expected = FailingJob("expected", subscription, new ExpectedException("Server busy", RetryOption.AutoRetry, RetryInterval.Default, null));
            var fatal = FailingJob("fatal", subscription, new UnableToAcquireDatabaseLockException("locked"));
            var options = new JobProcessorOptions();
            var processor = new JobProcessor.JobProcessor(Options.Create(options),
                AnsweringStandIn.Create<IJobErrorManager>((nameof(IJobErrorManager.AddOrUpdateError), _ => true)), AnsweringStandIn.Create<IJobHistorian>(),
                new JobProcessorController(Array.Empty<IJobProcessorControllerParticipant>()),
                AnsweringStandIn.Create<IJobProcessorSettings>(("get_JobParallelism", _ => (int?)1)),
                AnsweringStandIn.Create<IJobSorter>((nameof(IJobSorter.OrderJobs), a => a[0])), NoOpLogger.Instance, AnsweringStandIn.Create<IMediator>());
            var ended = new List<IJob>();
            var allEnded = new TaskCompletionSource<bool>();
            processor.JobEnded += (s, e) => { lock (ended) { ended.Add(e.Job); if (ended.Count == 3) allEnded.TrySetResult(true); } };

            using (var setter = await processor.AcquireJobSetterAsync())
            {
                setter.SetJobs(new IJob[] { cancelled, expected, fatal }, new DriveJobFamily(JobFamily.Sync, "acc"));
            }
            Assert.Same(allEnded.Task, await Task.WhenAny(allEnded.Task, Task.Delay(TimeSpan.FromSeconds(10))));

            var cancelledFailure = Assert.IsType<JobState.Error>(cancelled.State).Details;
            Assert.Equal(cancelledFailure.CreationDateTime + options.NormalAutoRetryDuration, cancelledFailure.AutoRetryDateTime);
            var expectedFailure = Assert.IsType<JobState.Error>(expected.State).Details;
            Assert.Equal(expectedFailure.CreationDateTime + options.NormalAutoRetryDuration, expectedFailure.AutoRetryDateTime);
            // The home screen shows its retry button unless a failure's option is NoRetryOption.
            Assert.Equal(RetryOption.NoRetryOption, Assert.IsType<JobState.Fatal>(fatal.State).Details.RetryOption);
        }
    }
}
