using System.Threading;
using System.Threading.Tasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Utils;
using Xunit;

namespace Melvitia.Server.Core.Tests
{
    public class TaskUtilitiesTests
    {
        [Fact]
        public void AWorkTaskEndedByCancellationGivesTheCancellationResult()
        {
            using var monitor = new CoreProvider.CoreProgressMonitor(new CoreExecutionContext(), null);
            var cancelledWork = Task.FromCanceled<string>(new CancellationToken(true));

            Assert.Equal("cancelled", TaskUtilities.WaitForTaskCompletionOrCancellation(cancelledWork, monitor, "cancelled"));
        }
    }
}
