using System;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using MediatR;
using Melvitia.Applications.Tray.Tests;
using Melvitia.Core.JobErrorManager;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.JobProcessor;
using Microsoft.Extensions.Options;
using Xunit;

namespace Melvitia.Core.Tests
{
    /// <summary>Stopping the job processor.</summary>
    public sealed class JobProcessorStopTests
    {
        [Fact]
        public async Task Stopping_without_cancelling_the_current_jobs_ends()
        {
            var processor = new JobProcessor.JobProcessor(Options.Create(new JobProcessorOptions()),
                AnsweringStandIn.Create<IJobErrorManager>(), AnsweringStandIn.Create<IJobHistorian>(),
                new JobProcessorController(Array.Empty<IJobProcessorControllerParticipant>()),
                AnsweringStandIn.Create<IJobProcessorSettings>(), AnsweringStandIn.Create<IJobSorter>(),
                NoOpLogger.Instance, AnsweringStandIn.Create<IMediator>());

            var stop = processor.StopRunningJobs(cancelCurrent: false);

            Assert.Same(stop, await Task.WhenAny(stop, Task.Delay(TimeSpan.FromSeconds(10))));
        }
    }
}
