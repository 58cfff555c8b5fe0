using System;
using System.AddIn.Hosting;
using Melvitia.AddIns.Host.Maf;
using Melvitia.AddIns.Host.Maf.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Xunit;

namespace Melvitia.AddIns.Host.Maf.Tests
{
    public class AddInUtilsTests
    {
        [Fact]
        public void CreateAddInProcessWithRetryStart_RetriesFailedStartsUntilTheProcessRuns()
        {
            var process = new FakeProcess(failingStarts: 2);
            var utils = new AddInUtils(new FakeFactory(process), new Settings(TimeSpan.FromSeconds(7), retries: 2));

            var started = utils.CreateAddInProcessWithRetryStart();

            Assert.Same(process, started);
            Assert.Equal(3, process.StartCalls);
            Assert.Equal(TimeSpan.FromSeconds(7), process.StartupTimeout);
        }

        [Fact]
        public void CreateAddInProcessWithRetryStart_GivesTheLastStartFailureAfterTheRetries()
        {
            var process = new FakeProcess(failingStarts: 10);
            var utils = new AddInUtils(new FakeFactory(process), new Settings(null, retries: 1));

            var ex = Assert.Throws<AddInException>(() => utils.CreateAddInProcessWithRetryStart());

            Assert.Equal("start failed 2", ex.Message);
            Assert.Equal(2, process.StartCalls);
            Assert.Equal(TimeSpan.FromSeconds(99), process.StartupTimeout);
        }

        private sealed class FakeFactory : IAddInFactory
        {
            private readonly IAddInProcess _process;

            public FakeFactory(IAddInProcess process) => _process = process;

            public IAddInProcess CreateAddInProcess(Platform platform) => _process;
        }

        private sealed class Settings : IAddInUtilsSettings
        {
            public Settings(TimeSpan? timeout, int retries)
            {
                AddInStartupTimeout = timeout;
                AddInStartupRetries = retries;
            }

            public Platform AddInPlatform => Platform.X64;

            public TimeSpan? AddInStartupTimeout { get; }

            public int AddInStartupRetries { get; }
        }

        private sealed class FakeProcess : IAddInProcess
        {
            private readonly int _failingStarts;

            public FakeProcess(int failingStarts) => _failingStarts = failingStarts;

            public int StartCalls { get; private set; }

            public AddInProcess AddInProcess => null;

            public int ProcessId { get; private set; } = -1;

            public TimeSpan StartupTimeout { get; set; } = TimeSpan.FromSeconds(99);

            public bool Start()
            {
                StartCalls++;
                if (StartCalls <= _failingStarts)
                {
                    throw new AddInException("start failed " + StartCalls);
                }

                ProcessId = 4242;
                return true;
            }

            public bool Shutdown() => true;
        }
    }
}
